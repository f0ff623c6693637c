 
namespace ScanCanvas.Messages {
    /// <summary>
    /// ツールメッセージベース
    /// </summary>
    public class ToolMessage_Base : SCMessageNoResult<IToolBase> {
        private IToolBase mTool;
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="tool"></param>
        protected ToolMessage_Base( int id, IToolBase tool )
            : base( id, tool, SCMessageBase.MessageType.Normal ) {
            // The tool is kept here so ParamToString can read its name.
            mTool = tool;
        }

        /// <summary>
        /// 文字列表現の作成
        /// </summary>
        /// <returns></returns>
        protected override string ParamToString() {
            // Building the string dereferences the tool, so a null tool only fails when the
            // message is converted to text.
            return "Tool." + mTool.Name;
        }
    }
    /// <summary>
    /// ツール変更メッセージ
    /// </summary>
    public class ToolMessage_Changed : ToolMessage_Base {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="tool"></param>
        public ToolMessage_Changed( IToolBase tool )
            : base( 1200, tool ) {
        }
    }
}
