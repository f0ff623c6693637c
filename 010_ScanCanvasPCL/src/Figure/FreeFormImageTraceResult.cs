using System.Collections.Generic;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// <see cref="MarkTrace.Execute"/>の実行結果を取得するクラス
    /// </summary>
    public class FreeFormImageTraceResult
    {
        /// <summary>
        /// <see cref="MarkTrace.Execute"/>の処理が成功したかどうかを返す値を取得します。
        /// </summary>
        public bool Success { get; }

        /// <summary>
        /// エラー時にエラーの種類を示すFreeFormImageTraceErrorを取得します。
        /// </summary>
        public FreeFormImageTraceError Error { get; }

        /// <summary>
        /// <see cref="MarkTrace.Execute"/>が処理を行った後、消えたFreeFormを返す値を取得します。
        /// </summary>
        public IEnumerable<IFreeForm> Source { get; }

        /// <summary>
        /// <see cref="MarkTrace.Execute"/>が処理を行った後、新たに構築されたFreeFormを返す値を取得します。
        /// </summary>
        public IEnumerable<IFreeForm> Target { get; }

        /// <summary>
        /// <see cref="MarkTrace.Execute"/>の処理が成功したことをインスタンスの初期化時に設定し、
        /// <paramref name="source"/>と<paramref name="target"/>を設定した新しいインスタンスを初期化します。
        /// </summary>
        public FreeFormImageTraceResult(IEnumerable<IFreeForm> source, IEnumerable<IFreeForm> target)
            : this(true, FreeFormImageTraceError.None)
        {
            this.Source = source;
            this.Target = target;
        }

        /// <summary>
        /// <see cref="MarkTrace.Execute"/>の処理が失敗したことをインスタンスの初期化時に設定し、
        /// <paramref name="error"/>を設定した新しいインスタンスを初期化します。
        /// </summary>
        public FreeFormImageTraceResult(FreeFormImageTraceError error)
            : this(false, error)
        {
        }

        /// <summary>
        /// <see cref="MarkTrace.Execute"/>の処理が成功したかどうかを設定し、
        /// <paramref name="error"/>を設定した新しいインスタンスを初期化します。
        /// </summary>
        private FreeFormImageTraceResult(bool success, FreeFormImageTraceError error)
        {
            this.Success = success;
            this.Error = error;
        }
    }
}
