using ScanCanvas.Messages;
using ScanCanvas.Structures;

namespace ScanCanvas.Group {
    /// <summary>
    /// 素材格納アイテムを格納する
    /// </summary>
    public class Asset : BaseGroup {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        /// <param name="needMessage"></param>
        public Asset( IGroupManager owner, string name, bool needMessage )
            : base( owner, name, true, needMessage ) {
        }
    }
}
