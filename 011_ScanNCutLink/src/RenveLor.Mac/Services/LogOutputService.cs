using CYROVIA;
using RenveLor.Core.Services;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// Mac用ログ出力クラス
	/// </summary>
	public class LogOutputService : ILogOutputService
    {
        /// <summary>
        /// ログ出力先を初期化する
        /// </summary>
        /// <param name="outputFlag">出力先</param>
        public void Initialize(UInt32 outputFlag)
        {
            CustomLogOutput.Initialize();
            LogOutput.GetInstance().OutputFlag = outputFlag;
        }

        /// <summary>
        /// ログ出力を非同期に行う
        /// </summary>
        /// <param name="logEvent">ログ出力を行うイベント</param>
        /// <param name="message">ログメッセージ</param>
        /// <param name="type">ログ種別</param>
        /// <param name="objects">ログに出力するオブジェクト</param>
        /// <param name="category">カテゴリ</param>
        /// <param name="action">アクション</param>
        /// <param name="label">ラベル</param>
        /// <param name="mainValue">封入する数値値</param>
        /// <param name="subValue">封入する数値値</param>
        /// <param name="callerFilePath">呼び出し元のクラスのフルパス</param>
        /// <param name="callerMethod">呼び出し元の関数名</param>
        /// <param name="callerLineNumber">呼び出し元の行番号</param>
        public async Task WriteAsync(LogOutput.Event logEvent, string message, UInt32 type,
           object[] objects = null, string category = "", string action = "", string label = "", int mainValue = 0, int subValue = 0,
           [CallerFilePath] string callerFilePath = "", [CallerMemberName] string callerMethod = "", [CallerLineNumber] int callerLineNumber = 0)
        {
            await LogOutput.GetInstance().WriteAsync(
                logEvent, message, type, objects, category, action, label, mainValue, subValue,
                callerFilePath, callerMethod, callerLineNumber);
        }
    }
}
