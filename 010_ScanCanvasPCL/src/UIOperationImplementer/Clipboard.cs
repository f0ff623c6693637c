/*
 * Keeps hidden clones of the selected canvas objects and pastes fresh, visible clones of them as
 * often as asked, each paste shifted further than the last. Copy fills the stored list in canvas
 * order and records the selection angle. Paste clones each stored object into the current edit
 * group or selected layer, selects the new objects and rotates the selection group with that
 * recorded angle. Duplicate does the same in one step straight from the selection, without
 * touching the stored list or the paste counter. History recording is suspended around the cloning
 * in all three.
 */
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Group;
using ScanCanvas.Messages;
using ScanCanvas.Structures;

namespace ScanCanvas.UIOperationImplementer
{
    /// <summary>
    /// system drawingのClipboardクラスを拡張したもの。(変数名mClipboard)<br />
    /// 拡張することで可能となること:<br />
    /// 配置済みの内容を何度もペースト可能<br />
    /// ペースト結果は実体を持った結果[IFreeForm,IGroup]<br />
    /// <br />
    /// 以下を参考に拡張したため、System.Windows.FoundationのClipboardクラスと似たインターフェースとなった。<br />
    /// http://msdn.microsoft.com/ja-jp/library/system.windows.clipboard_members(v=vs.110).aspx
    /// </summary>
    public class Clipboard
    {
        /// <summary>
        /// コピー対象のオブジェクト
        /// </summary>
        IManager mManager;

        /// <summary>
        /// コピー対象のオブジェクト
        /// </summary>
        List<IScanCanvasObject> mObjects;

        /// <summary>
        /// 現在行っているペースト回数
        /// </summary>
        int mPasteCount;

        /// <summary>
        /// 現在の選択角度
        /// </summary>
        double mAngle;

        /// <summary>
        /// True when nothing is stored. Cut keeps its copies after erasing, so it leaves this false
        /// unless the selection was empty.
        /// </summary>
        public bool IsEmpty => mObjects.Count == 0;

        /// <summary>
        /// コピー済みのオブジェクト
        /// </summary>
        public List<IScanCanvasObject> CopiedObjects => mObjects;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">操作対象のIManager</param>
        public Clipboard(IManager manager)
        {
            mManager = manager;
            // The list starts empty, so IsEmpty and Paste work before any Copy.
            mObjects = new List<IScanCanvasObject>();
        }

        /// <summary>
        /// クリップボードに変更があったことを送信する
        /// </summary>
        private void SendChangedMessage()
        {
            // Sent after a completed Copy and after every Clear, even when Clear had nothing to
            // remove.
            mManager.MessageCenter.Send(new ClipboardMessage_Changed());
        }

        /// <summary>
        /// カット処理　コピー後に消去
        /// </summary>
        public void Cut()
        {
            // Copy must run first because Erase removes the selected objects that Copy clones.
            Copy();
            Erase();
        }

        /// <summary>
        /// 複製する
        /// </summary>
        public void Duplicate()
        {
            // Uses a fixed offset of 800 sc units on both axes. Paste() instead grows its offset
            // with each repeat.
            Duplicate(800.0, 800.0);
        }

        /// <summary>
        /// 選択したオブジェクトを消去
        /// </summary>
        public void Erase()
        {
            mManager.SCObjectImpl.Remove();
        }

        /// <summary>
        ///  コピー処理
        /// </summary>
        public void Copy()
        {
            // An empty selection returns before history or the stored copies are touched, so the
            // previous clipboard contents stay.
            if (mManager.SelectionManager.Items.Count == 0)
            {
                return;
            }

            // History stays suspended for the whole copy. The finally block restores it even if
            // cloning throws.
            mManager.HistoryManager.Prohibit(true);

            try
            {
                // 選択状態の最適化
                mManager.SelectionImpl.CheckSpecialGroup();

                // コピー前の角度を退避
                mAngle = GetSelectionAngle();

                // コピー済みオブジェクトを破棄
                if (mManager.SelectionManager.Items.Count > 0)
                {
                    // Clear removes the old copies from the selection manager and empties the
                    // list, so a new copy replaces the old one instead of appending to it.
                    this.Clear();
                }

                // つかめるすべてのオブジェクトのうち、選択対象のオブジェクトを抽出
                var copyTargets = mManager.SelectionManager.Items.ToList();
                // つかめるすべてのオブジェクトの中で、順番になるように
                // 並び替える
                copyTargets.Sort((l, r) =>
                {
                    // Each comparison walks all canvas objects and records the first position at
                    // which l and r appear. Rhinestone free forms are skipped and do not advance
                    // the count. An object that is never met keeps -1 and sorts first. Each
                    // comparison walks the whole canvas, so the cost grows with selection size
                    // times object count.
                    int lIndex = -1;
                    int rIndex = -1;
                    int index = 0;
                    mManager.GetAllObjects(obj =>
                    {
                        if (obj is Rhinestone.RhinestoneFreeForm)
                        {
                            // ラインストーン配置の元データはGtグループに入っているが、それは不可視
                            // なのでつかめなくて良い。
                            return;
                        }

                        if (ReferenceEquals(obj, l) && lIndex < 0)
                        {
                            lIndex = index;
                        }

                        if (ReferenceEquals(obj, r) && rIndex < 0)
                        {
                            rIndex = index;
                        }

                        index++;
                    });
                    // For example, if l is met at position 5 and r at position 2, the result 3
                    // places r before l.
                    return lIndex - rIndex;
                });

                // コピー対象のオブジェクトを複製して mObjects へマップ
                mManager.MessageCenter.Enabled = false;
                try
                {
                    using (mManager.SelectionManager.StopUpdating())
                    {
                        foreach (var src in copyTargets)
                        {
                            // Stored clones are hidden so they do not show on the canvas while
                            // waiting. CloneTo makes each pasted clone visible again.
                            var cp = src.Clone(mManager, false);
                            cp.Name = src.Name;
                            cp.Visible = false; // 非表示にする

                            mObjects.Add(cp); // 複製したオブジェクトをマップ
                        }
                    }
                }
                finally
                {
                    // Re-enabled in finally, so a clone that throws does not leave messaging
                    // switched off.
                    mManager.MessageCenter.Enabled = true;
                }

                // mObjectsの後ろの方がtopだったらtopの重なり順になるようにソートしておく
                if (mManager.TopIsFirst)
                {
                    // Paste inserts each new object at index 0, so the order stored here comes out
                    // reversed again in the pasted list.
                    mObjects.Reverse();
                }
            }
            finally
            {
                mManager.HistoryManager.Unprohibit(false);
            }
            // The counter is reset, so the next Paste() starts again at an offset of 800.
            mPasteCount = 0;
            SendChangedMessage();
        }

        /// <summary>
        /// With one selected object, its own angle is used. With several, the selection group's
        /// angle is used, and when there is no group the result is 0.
        /// </summary>
        private double GetSelectionAngle()
        {
            if (mManager.SelectionManager.Items.Count == 1)
            {
                return mManager.SelectionManager.Items.First().Angle;
            }

            // ゴリ押し
            // 角度の対象を両端～ではなく、一番上位の集まりから引っ張ってくる
            ISelectionGroup selectionGroup = mManager.SelectionManager.SelectionGroup;
            if (selectionGroup != null)
            {
                return selectionGroup.Angle;
            }

            return 0;
        }

        private void RotateSelectionGroup(double angle)
        {
            // Does nothing when there is no selection group. After the group is rotated, the
            // selection manager is updated.
            ISelectionGroup selectionGroup = mManager.SelectionManager.SelectionGroup;
            if (selectionGroup != null)
            {
                selectionGroup.Rotate(angle);
                mManager.SelectionManager.Update();
            }
        }

        /// <summary>
        /// ペーストする
        /// </summary>
        public void Paste()
        {
            // The offset grows with each paste since the last Copy. The first paste moves by 800,
            // the second by 1600 and the third by 2400 on both axes, so repeated pastes do not
            // land on the same spot.
            Paste(800 * (mPasteCount + 1), 800 * (mPasteCount + 1));
        }

        /// <summary>
        /// 指定した移動量でペーストする
        /// </summary>
        public void Paste(
            double dx,
            double dy)
        {
            // With nothing stored, the method returns without changing the paste counter.
            if (mObjects.Count < 1)
            {
                return;
            }

            if (mManager.CanvasManager.CanvasTop.Dragging)
            {
                // A drag in progress on the top canvas is ended before anything is pasted.
                mManager.CanvasManager.CanvasTop.EndDrag();
            }

            // 選択状態の最適化
            mManager.SelectionImpl.CheckSpecialGroup();

            var newObjects = new List<IScanCanvasObject>();

            IScanCanvasObject firstSelectedFreeFormOrGroup = null;
            var useFirstSelectedFreeFormOrGroup = false;

            // 今、編集モード中のグループ内に挿入する
            IBaseSCObjectContainer editModeGroup = (IBaseSCObjectContainer)mManager.EditModeManager.EditMode.Group ?? mManager.LayerManager.Selected;

            mManager.MessageCenter.Enabled = false;
            try
            {
                mManager.HistoryManager.Prohibit(true);

                try
                {
                    // The first item of the target container is recorded only when TopIsFirst is
                    // set and the container is not empty. It is passed on with each add message
                    // below.
                    if (mManager.TopIsFirst && editModeGroup != null && editModeGroup.Items.Count > 0)
                    {
                        firstSelectedFreeFormOrGroup = editModeGroup.Items[0];
                    }

                    // Z-index updates are batched between BeginUpdate and EndUpdate. Sort then
                    // runs once to order all new objects together.
                    ZIndexSolver.BeginUpdate();
                    try
                    {
                        using (mManager.SelectionManager.StopUpdating())
                        {
                            // 複製したら IManager の一意IDまでコピーされるので、
                            // 関係性の解消として Clone を呼び出す。
                            foreach (var copy in mObjects)
                            {
                                // CloneTo also adds the clone to the canvas, so only the frame
                                // event and the bookkeeping are left to do here.
                                var p = CloneTo(
                                    mManager,
                                    dx,
                                    dy,
                                    copy);

                                mManager.SCObjectImpl.SetFrameEvent(p);
                                // Inserting at 0 lists the clones in the reverse of mObjects
                                // order.
                                newObjects.Insert(0, p);
                            }
                        }
                    }
                    finally
                    {
                        ZIndexSolver.EndUpdate();
                    }

                    ZIndexSolver.Sort(mManager);
                }
                finally
                {
                    mManager.HistoryManager.Unprohibit(true);
                }
            }
            finally
            {
                mManager.MessageCenter.Enabled = true;
            }

            foreach (var newObject in newObjects)
            {
                // Add messages are sent after MessageCenter is enabled again, one per new object,
                // into the same container chosen above.
                SCObjectContainerUtils.FastSendAddMessage(mManager, editModeGroup, newObject, firstSelectedFreeFormOrGroup, useFirstSelectedFreeFormOrGroup);
            }

            // The pasted clones become the selection. The group is then rotated with the angle
            // recorded at Copy time.
            mManager.SelectionImpl.Selects(newObjects);
            RotateSelectionGroup(mAngle);

            // Counts every paste that has something to paste, including those with explicit
            // offsets, so a later Paste() moves further.
            mPasteCount++;
        }

        /// <summary>
        /// 指定した座標を基点に貼り付ける
        /// </summary>
        /// <param name="x">貼り付け先transX</param>
        /// <param name="y">貼り付け先transY</param>
        /// <param name="unit">単位はmm,inch</param>
        public void Paste(double x, double y, Geometry.UnitConverter.Unit unit)
        {
            // Finds the smallest X and Y over the stored copies' rotated-bound top-left corners,
            // converts the target point to sc units and pastes by the difference.
            if (mObjects.Count == 0)
            {
                return;
            }

            // コピーしたオブジェクトのバウンディングの左上に移動
            var beforeMinPoint = mObjects.Select(obj => obj.ObjFrame.RotatedBounds.Rect.TopLeft).Aggregate(new DoublePoint(double.MaxValue, double.MaxValue),
                (acc, succ) => new DoublePoint(System.Math.Min(acc.X, succ.X), System.Math.Min(acc.Y, succ.Y)));

            // 移動先
            var afterPoint = new DoublePoint(Geometry.UnitConverter.ToSC(x, unit), Geometry.UnitConverter.ToSC(y, unit));

            // 移動量を計算
            var move = new DoublePoint(afterPoint.X - beforeMinPoint.X, afterPoint.Y - beforeMinPoint.Y);
            // For example, corners at (10,40) and (30,20) give a minimum of (10,20). A target of
            // (100,100) in sc then moves everything by (90,80).
            Paste(move.X, move.Y);
        }

        /// <summary>
        /// ペースト配列をクリアする
        /// </summary>
        public void Clear()
        {
            // Each stored copy is removed from the selection manager before the list is emptied.
            foreach (var v in mObjects)
            {
                mManager.SelectionManager.RemoveObject(v);
            }

            mObjects.Clear();
            SendChangedMessage();
        }
        /// <summary>
        /// 指定したobjの位置からx,y移動したclone objを返す
        /// </summary>
        /// <param name="manager">Cloneしたオブジェクトを挿入するIManager</param>
        /// <param name="x">移動するx</param>
        /// <param name="y">移動するy</param>
        /// <param name="obj">対象のオブジェクト</param>
        public static IScanCanvasObject AbsCloneTo(
            IManager manager,
            double x,
            double y,
            IScanCanvasObject obj)
        {
            // A missing object or frame yields null instead of a clone.
            if (obj == null || obj.ObjFrame == null)
            {
                return null;
            }

            // Turns the absolute target into an offset from the rotated-bound top-left corner, so
            // the clone's corner lands on (x, y). For example, a corner at (5,5) and a target of
            // (20,10) give an offset of (15,5).
            var pos = obj.ObjFrame.RotatedBounds.Rect.TopLeft;
            return CloneTo(manager, x - pos.X, y - pos.Y, obj);
        }

        /// <summary>
        /// Clones obj into manager, moves the clone by (dx, dy) in sc units, makes it visible and
        /// adds it to the canvas. A free form is added at the center of its moved rotated bounds,
        /// passing the edit mode group. Anything else is added as a group to the edit mode group
        /// or, when there is none, to the selected layer.
        /// </summary>
        public static IScanCanvasObject CloneTo(IManager manager, double dx, double dy, IScanCanvasObject obj)
        {
            var p = obj.Clone(manager, true);
            p.Name = obj.Name;
            p.MoveBy(dx, dy, Geometry.UnitConverter.Unit.sc);
            p.Visible = true;

            // 中心に合わせる
            var cx = p.ObjFrame.RotatedBounds.CenterX;
            // The center is read after MoveBy, so the moved position is what gets handed to
            // AddFreeFormToCanvas.
            var cy = p.ObjFrame.RotatedBounds.CenterY;

            var ff = p.AsFreeForm();

            IBaseSCObjectContainer parent = (IBaseSCObjectContainer)manager.EditModeManager.EditMode.Group ?? manager.LayerManager.Selected;
            if (ff == null)
            {
                manager.SCObjectImpl.AddGroupToCanvas(parent, p.AsGroup());
            }
            else
            {
                manager.SCObjectImpl.AddFreeFormToCanvas(ff, cx, cy, Geometry.UnitConverter.Unit.sc
                    ,/* Groupの編集モード中かも知れないので、manager.EditModeManager.EditMode.Groupを渡す*/ manager.EditModeManager.EditMode.Group, false, true, false);
            }

            return p;
        }

        /// <summary>
        /// 複製: Copy->Pasteと同等の処理
        /// </summary>
        /// <param name="dx">貼り付け先transX</param>
        /// <param name="dy">貼り付け先transY</param>
        public void Duplicate(double dx, double dy)
        {
            // History stays suspended for the whole duplicate, including selection and rotation.
            // Nothing is stored in the clipboard list.
            mManager.HistoryManager.Prohibit(true);

            try
            {
                // 選択状態の最適化
                mManager.SelectionImpl.CheckSpecialGroup();

                // コピー前の角度を退避
                var angle = GetSelectionAngle();

                // 選択状態にあるオブジェクトを複製
                var cs = mManager.SelectionManager.Items.ToList();

                // つかめるすべてのオブジェクトの中で、順番になるように
                // 並び替える
                cs.Sort((l, r) =>
                {
                    // Same ordering as in Copy, except that every object, rhinestone free forms
                    // included, advances the position count.
                    int lIndex = -1;
                    int rIndex = -1;
                    int index = 0;
                    mManager.GetAllObjects(obj =>
                    {
                        if (ReferenceEquals(obj, l) && lIndex < 0)
                        {
                            lIndex = index;
                        }
                        if (ReferenceEquals(obj, r) && rIndex < 0)
                        {
                            rIndex = index;
                        }
                        index++;
                    });
                    return lIndex - rIndex;
                });

                //csの後ろの方がtopだったらtopの重なり順になるようにソートしておく
                if (mManager.TopIsFirst)
                {
                    // New objects are appended below, so newObjects keeps this order.
                    cs.Reverse();
                }

                var newObjects = new List<IScanCanvasObject>();

                ZIndexSolver.BeginUpdate();

                try
                {
                    using (mManager.SelectionManager.StopUpdating())
                    {
                        foreach (var c in cs)
                        {
                            var p = CloneTo(mManager, dx, dy, c);
                            newObjects.Add(p);
                        }
                    }
                }
                finally
                {
                    ZIndexSolver.EndUpdate();
                }

                ZIndexSolver.Sort(mManager);
                mManager.SelectionImpl.Selects(newObjects);

                // An angle of exactly 0 skips the rotation, while Paste rotates every time there
                // is a selection group.
                if (angle != 0)
                {
                    RotateSelectionGroup(angle);
                }
            }
            finally
            {
                mManager.HistoryManager.Unprohibit(true);
            }
        }
    }
}
