namespace ScanCanvas.Messages {

    /// <summary>
    /// ベース
    /// </summary>
    public class ZIndexSolverMessage_Base : SCMessageNotify {
        ///<summary>
        /// constructor
        ///</summary>
        ///<param name="id"></param>
        protected ZIndexSolverMessage_Base( int id )
            : base( id, 0, MessageType.Normal ) {
        }
    }
    /// <summary>
    /// Zオーダー再構築メッセージ
    /// </summary>
    public class ZIndexSolverMessage_Sorted : ZIndexSolverMessage_Base {
        /// <summary>
        /// constructor
        /// </summary>
        public ZIndexSolverMessage_Sorted()
            : base( 700 ) {
        }
    }
}
