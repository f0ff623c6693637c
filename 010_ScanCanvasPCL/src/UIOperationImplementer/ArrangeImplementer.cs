/*
 * Relays the shared arrange manager's progress and completion events to this object's own
 * subscribers, with this object as the sender, and keeps the result list that arrives with the
 * last completion. A caller can then deploy one of those results into a target manager by index.
 * Arrange only starts the computation. Deploy does nothing until ExecuteDone has stored results,
 * and after Clear it does nothing again.
 */
using System.Collections.Generic;
using ScanCanvas.Structures;

namespace ScanCanvas.UIOperationImplementer
{
    /// <summary>
    /// IManager の配置機能を利用する実装をまとめたもの。
    /// </summary>
    public class ArrangeImplementer
    {
        // 直前の配置結果
        private IList<IMat> mMats;

        /// <summary>
        /// Arrangeコマンドによる配置関連の計算の進捗コールバック
        /// </summary>
        public event ArrangeProgressEventHandler Progress;
        
        /// <summary>
        /// Arrangeコマンドによる配置関連の計算が終了したときのコールバック
        /// </summary>
        public event ArrangeExecuteDoneEventHandler ExecuteDone;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ArrangeImplementer()
        {
            // Every instance subscribes to the same shared manager, so it sees progress and
            // completion from every Execute call on that manager, not only from its own Arrange
            // calls.
            Global.ArrangeManager.Progress += ArrangeManager_Progress;
            Global.ArrangeManager.ExecuteDone += ArrangeManager_ExecuteDone;
        }

        private void ArrangeManager_Progress(object sender, ArrangeProgressEventArgs e)
        {
            Progress?.Invoke(this, e);
        }

        private void ArrangeManager_ExecuteDone(object sender, ArrangeExecuteDoneEventArgs e)
        {
            // The results are stored before the event is forwarded, so an ExecuteDone handler can
            // already call Deploy with an index into them.
            mMats = e.Mats;

            ExecuteDone?.Invoke(this, e);
        }

        /// <summary>
        /// IManager の配置機能を利用した配置を行う。
        /// </summary>
        /// <param name="src">配置したいデータが入っているIManager</param>
        /// <param name="matBounds">配置する領域</param>
        public void Arrange(IManager src, Rect matBounds)
        {
            Global.ArrangeManager.Execute(src, matBounds);
        }

        /// <summary>
        /// IManager の配置機能を利用した配置を行う。
        /// </summary>
        /// <param name="no">Arrangeコマンドで計算された結果のインデックス</param>
        /// <param name="dest">移し替え先のIManager</param>
        public void Deploy(int no, IManager dest)
        {
            // When there are no stored results or the index is out of range, the call is ignored.
            // For example, with 3 results, no = 3 or no = -1 does nothing.
            if (mMats !=null && no > -1 && no < mMats.Count)
            {
                mMats[no].Deploy(dest);
            }
        }

        /// <summary>
        /// Arrangeコマンドで計算された結果を全て破棄する。
        /// </summary>
        public void Clear()
        {
            if (mMats != null)
            {
                mMats.Clear();
            }
            mMats = null;
        }
    }
}
