using System;

namespace RenveLor.Core.Services
{
    /// <summary>
    /// 集約するアクセス解析のメソッド
    /// </summary>
    public interface IGoogleAnalyticsService
    {
        /// <summary>画面遷移タイプのタグの初期化
        /// 画面遷移系にのみ反応するタグ
        /// https://developers.google.com/analytics/devguides/collection/android/v4/screens#activity-screen
        /// </summary>
        /// <param name="view">ページ名を想定しているメソッド</param>
        void TrackView(string view);


        /// <summary>
        /// クリック以外の動作解析時に使用する際のメソッド
        /// </summary>
        /// <param name="category"> イベントの分類</param>
        /// <param name="action"> 起こしたアクション (= ボタンの名前)</param>
        /// <param name="label"> 成否情報など記録 (= １か０が分かればよい)</param>
        /// <param name="value"> 使用回数など数字により与えられる推定値</param>
        void TrackEvent(string category, string action, string label = null, int value = 1);


        /// <summary>
        /// エラーログの取得
        /// </summary>
        /// <param name="description">例外の説明　呼び出しメソッド名 + 例外メッセージ 例：：　Class.Method() PlatformService:::Exception</param>
        /// <param name="isFatal">そのエラーが原因でアプリがおかしく動作すること</param>
        void TrackException(string description, bool isFatal=false);
    }
}
