/*
 * Keeps a bounded undo/redo history of XML snapshots of the document, taken and restored through
 * an FcmxFile that Init binds to the owner. mHistories is a fixed array of maxCount+1 slots, and
 * mIndex is the next slot to write: a push stores at mIndex and clears every slot above it, while
 * Undo and Redo move mIndex and restore the snapshot there through Load. Prohibit and Unprohibit
 * nest through a counter that blocks PushDo; when the outermost level is released, they push the
 * state saved when prohibiting began, and Cancel restores that state instead. A stored push, a
 * load and Clear each end in CallChanged, which raises Changed and sends a message.
 */
using ScanCanvas.Fcmx;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using System.Xml.Linq;

namespace ScanCanvas.History {
    /// <summary>
    /// 操作履歴の機能提供(ルートのみ)
    /// </summary>
    public class HistoryManager : ManagerBase, IHistoryManager {
        #region Member
        /// <summary>
        /// Fcmx(入出力)
        /// </summary>
        private FcmxFile mFcmx;
        /// <summary>
        /// FcmX(履歴格納用)
        /// </summary>
        private XElement[] mHistories;
        /// <summary>
        /// 現在位置
        /// </summary>
        private int mIndex;
        /// <summary>
        /// 最大個数
        /// </summary>
        private int mMaxCount;
        /// <summary>
        /// 最大index
        /// </summary>
        private int mHighIndex;
        /// <summary>
        /// 履歴戻し中か？
        /// </summary>
        private bool mProcessingLoad;
        /// <summary>
        /// 履歴禁止用カウンタ
        /// </summary>
        private int mProhibit;
        /// <summary>
        /// 履歴禁止前のデータのバックアップ
        /// </summary>
        private XElement mProhibitsFcmx;
        #endregion

        #region Property
        /// <summary>
        /// 格納できる履歴の数を取得する
        /// </summary>
        public int MaxCount {
            get {
                // The constructor stores one slot more than requested, and subtracting it here
                // gives back the caller's maxCount. The spare slot holds the current state that
                // Undo pushes before stepping back.
                return ( mMaxCount - 1 );
            }
        }
        /// <summary>
        /// Undo可能か？
        /// </summary>
        public bool CanUndo {
            get {
                return mIndex > 0;
            }
        }
        /// <summary>
        /// Redo可能か？
        /// </summary>
        public bool CanRedo {
            get {
                // Redo needs the slots at mIndex and mIndex+1 both filled, and mIndex below
                // mHighIndex so that mIndex+1 stays inside the array. Example with maxCount 3 (4
                // slots, mHighIndex 3): at mIndex 2 with slots 2 and 3 filled, Redo is possible;
                // at mIndex 3 it is not.
                return mIndex < mHighIndex && GetCurrent() != null && GetCurrent( 1 ) != null;
            }
        }
        /// <summary>
        /// undo/redo操作で現在位置を維持させる必要があるか
        /// </summary>
        public bool NeedSelection {
            get {
                return false;
            }
        }
        /// <summary>
        /// 履歴が空か？
        /// </summary>
        public bool IsEmpty {
            get {
                // A length of 0 occurs only when the constructor got -1. Otherwise the history is
                // empty when nothing is stored at slot 0, which is the state Clear leaves behind.
                return mHistories.Length == 0 || mIndex == 0 && mHistories[0] == null;
            }
        }
        #endregion
        #region Event
        /// <summary>
        /// Fcmxが変更された時に呼び出される
        /// </summary>
        public event HistoryChangedEventHandler Changed;
        #endregion
        #region Alphabetical
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="maxCount"></param>
        public HistoryManager( int maxCount ) {
            // Example: maxCount 3 gives a 4-slot array with mHighIndex 3, the last valid slot.
            // Clear must follow so that mHistories exists before any property reads it, and
            // because mFcmx is still null, its CallChanged sends nothing.
            this.mMaxCount = maxCount + 1;
            this.mHighIndex = mMaxCount - 1;
            Clear();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public override void Init() {
            // PushDo, Load, Cancel and an outermost Prohibit with saveContext all go through
            // mFcmx, so Init has to run before any of them.
            mFcmx = new FcmxFile( Owner );
        }
        /// <summary>
        /// 変更を通知する
        /// </summary>
        private void CallChanged() {
            // Suppresses notifications before Init, including the one from the Clear call in the
            // constructor.
            if( mFcmx == null ) {
                return;
            }
            Changed?.Invoke( this, new HistoryChangedEventArgs() );
            Owner?.MessageCenter.Send( new HistoryMessage_Changed() );
        }
        /// <summary>
        /// 実体：メモリストア
        /// </summary>
        /// <param name="fcmx"></param>
        private void InnerPushDo( XElement fcmx ) {
            // Pushes that arrive while Load is restoring a snapshot are dropped, so restoring does
            // not record itself. A null snapshot, as left by Prohibit without saveContext, is
            // dropped too.
            if( mProcessingLoad || fcmx == null ) {
                return;
            }
            // mIndex exceeds mHighIndex only when it equals mMaxCount, that is, when every slot is
            // used. The oldest snapshot is then dropped by shifting all slots down one. Example
            // with 4 slots: a fifth push moves slots 1..3 to 0..2, stores the new snapshot at 3
            // and leaves mIndex at 4.
            if( mIndex > mHighIndex ) {
                // 古い履歴の場合、履歴配列を１つ詰める
                for( int i = 1; i < this.mMaxCount; i++ ) {
                    mHistories[i - 1] = mHistories[i];
                }
                mIndex = mHighIndex;
            }
            mHistories[mIndex++] = fcmx;
            // Clearing the slots above the new entry discards the redo chain once a new snapshot
            // is stored.
            for( int i = mIndex; i < this.mMaxCount; i++ ) {
                mHistories[i] = null;
            }
            CallChanged();
        }
        /// <summary>
        /// 現在の状態をメモリに格納する
        /// </summary>
        public void PushDo() {
            // While prohibited no snapshot is taken; Unprohibit pushes the state saved at the
            // start instead.
            if( mProhibit > 0 ) {
                return;
            }
            InnerPushDo( mFcmx.ToXml() );
        }
        /// <summary>
        /// ベースから指定された位置の履歴情報を掴む
        /// </summary>
        /// <param name="delta"></param>
        /// <returns></returns>
        private XElement GetCurrent( int delta = 0 ) {
            int idx = mIndex + delta;
            // An out-of-range position yields null instead of throwing, so CanRedo and Undo can
            // probe past either end. After the array fills, mIndex equals mMaxCount and reads as
            // null.
            if( idx > -1 && idx < mMaxCount ) {
                return mHistories[idx];
            }
            return null;
        }
        /// <summary>
        /// 指定先の履歴情報をロードする
        /// </summary>
        /// <param name="delta"></param>
        private void Load( int delta ) {
            // The flag is set for the whole restore and reset in finally even if restoring throws,
            // so pushes triggered by FromXml are ignored.
            mProcessingLoad = true;
            try {
                mIndex += delta;
                XElement lFcmx = GetCurrent();
                if( lFcmx != null ) {
                    // Zoom scale, align-mark visibility, canvas type and the current full size are
                    // read before FromXml and reapplied afterwards. Undo and redo therefore
                    // replace the document content but keep these view settings as they were
                    // before the load.
                    double lScale = Owner.CanvasManager.Scale;
                    bool lVisible = Owner.CanvasManager.AlignMarkVisible;
                    var canvasType = this.Owner.CanvasManager.Type;
                    var size = this.Owner.CanvasManager.CanvasBack.CurrentSizeInfo.AllSizeSC;
                    mFcmx.FromXml( lFcmx, false );
                    // キャンバスサイズを作り直す
                    if( canvasType == CanvasMatType.RollFeederP || canvasType == CanvasMatType.RollFeederL || canvasType == CanvasMatType.Free ) {
                        this.Owner.CanvasManager.SetCanvasTypeFreeSize( canvasType, size.W, size.H, Geometry.UnitConverter.Unit.sc );
                    } else {
                        this.Owner.CanvasManager.SetCanvasType( canvasType );
                    }

                    Owner.CanvasManager.Scale = lScale;
                    Owner.CanvasManager.AlignMarkVisible = lVisible;
                }
                // The selection state is refreshed and Changed is raised even when the target slot
                // was empty.
                Owner.SelectionManager.UpdateSelectionState();
                CallChanged();
            } finally {
                mProcessingLoad = false;
            }
        }
        /// <summary>
        /// 操作をやり直す
        /// </summary>
        public void Redo() {
            if( !CanRedo ) {
                return;
            }
            // The begin and end messages bracket the whole Load, including the Changed
            // notification it sends.
            Owner.MessageCenter.Send( new HistoryMessage_BeginRedo() );
            Load( 1 );
            Owner.MessageCenter.Send( new HistoryMessage_EndRedo() );
        }
        /// <summary>
        /// 操作を元に戻す
        /// </summary>
        public void Undo() {
            if( !CanUndo ) {
                return;
            }
            // An empty slot at mIndex means the current state was never stored, so it is pushed
            // first to give Redo a target, and then mIndex is stepped back. Example: after pushes
            // into slots 0 and 1 (mIndex 2), Undo stores the current state in slot 2, returns
            // mIndex to 2, and Load(-1) restores slot 1.
            if( GetCurrent() == null ) {
                PushDo();
                mIndex--;
            }
            Owner.MessageCenter.Send( new HistoryMessage_BeginUndo() );
            Load( -1 );
            Owner.MessageCenter.Send( new HistoryMessage_EndUndo() );
        }
        /// <summary>
        /// 履歴を止める
        /// </summary>
        /// <param name="saveContext"></param>
        public void Prohibit( bool saveContext = true ) {
            // Only the outermost call saves a snapshot; nested calls only deepen the counter.
            if( mProhibit == 0 ) {
                if( saveContext ) {
                    mProhibitsFcmx = mFcmx.ToXml();
                }
            }
            mProhibit++;
        }

        /// <summary>
        /// 履歴を動かす
        /// </summary>
        /// <param name="needPush"></param>
        public void Unprohibit( bool needPush = true ) {
            // The counter is clamped at zero, so an unmatched Unprohibit still runs the release
            // branch, where the null snapshot is ignored.
            mProhibit--;
            if( mProhibit < 0 ) {
                mProhibit = 0;
            }
            if( mProhibit == 0 ) {
                if( needPush ) {
                    // What gets pushed is the state from when prohibiting began, not the current
                    // state.
                    InnerPushDo( mProhibitsFcmx );
                }
                mProhibitsFcmx = null;
            }
        }
        /// <summary>
        /// 履歴を破棄する
        /// </summary>
        public void Clear() {
            // Replaces the array with a fresh one of the same size; mMaxCount and mHighIndex keep
            // the values set by the constructor.
            mHistories = new XElement[mMaxCount];
            mIndex = 0;
            mProhibit = 0;
            mProhibitsFcmx = null;
            CallChanged();
        }
        /// <summary>
        /// 禁止開始時点に理戻す
        /// </summary>
        public void Cancel() {
            // Restores the state saved by the outermost Prohibit and ends prohibiting at once,
            // whatever the nesting depth. The history array, mIndex and Changed are left
            // untouched.
            mFcmx.FromXml( mProhibitsFcmx, false );
            mProhibit = 0;
            mProhibitsFcmx = null;
        }
        #endregion
    }
}
