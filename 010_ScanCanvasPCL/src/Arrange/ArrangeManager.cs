/*
 * Spreads every object on the canvas layers across one or more mats and arranges them on a
 * background task. Execute stores the manager and mat bounds. Inside the task, ListUp walks all
 * layers and hands each loose free form or asset group to ExecuteSub. ExecuteSub files it into a
 * mat chosen by its SCObjectProps (asset flag, cut flag, colours) through GetMat and CreateMat.
 * Each mat is then arranged; forms that do not fit move to a fresh mat with the same props, which
 * is arranged in turn. Progress and completion events are raised through the UI thread.
 */
using System;
using System.Collections.Generic;
using ScanCanvas.Figure;
using ScanCanvas.Group;
using ScanCanvas.Misc;
using ScanCanvas.Structures;
namespace ScanCanvas.Arrange
{
    public class ArrangeManager : ManagerBase, IArrangeManager
    {
        /// <summary>
        /// Set to false when Execute starts, and to true only after every mat, overflow mats
        /// included, has been arranged, just before ExecuteDone is posted.
        /// </summary>
        public bool MatsIsAvailable { get; private set; }

        public IList<IMat> Mats { get; private set; }

        private IManager mManager;
        private Rect mMatBounds;
        private TaskHelper mExecuteTask;
        private int mTotal;
        private int mProcessed;
        /// <summary>
        /// Groups mats by props, and GetMat always fills the last mat of a group. Keys are found by
        /// a linear Equals scan, so a group is matched by Equals alone.
        /// </summary>
        private Dictionary<SCObjectProps, IList<Mat>> mMatDic;
        /// <summary>
        /// Asset number passed to Mat.Add. It is reset to 0 per run and incremented before use, so
        /// the first asset gets 1; loose forms use -1 instead.
        /// </summary>
        private int mAssetNo;
        /// <summary>
        /// Forms already filed in this run. ExecuteSub skips a loose form found here, so a form
        /// already taken in with an asset group is not filed again.
        /// </summary>
        private List<IFreeForm> mForms;

        public event ArrangeProgressEventHandler Progress;
        public event ArrangeExecuteDoneEventHandler ExecuteDone;

        /// <summary>コンストラクタ</summary>
        public ArrangeManager()
        {
            mExecuteTask = new TaskHelper();
        }

        /// <summary>
        /// The update and the Progress handlers run through CallInUIThread. The count is clamped to
        /// mTotal: with mTotal 11 and mProcessed 10, a delta of 3 reports 11.
        /// </summary>
        private void CallProgress(int delta = 1)
        {
            mExecuteTask.CallInUIThread(() =>
            {
                mProcessed += delta;
                if (mProcessed > mTotal)
                {
                    mProcessed = mTotal;
                }
                Progress?.Invoke(this, new ArrangeProgressEventArgs(mTotal, mProcessed));
            });
        }


        private delegate void ListUpCallback(IScanCanvasObject obj, bool isAsset);
        /// <summary>
        /// Calls sub once per loose free form (isAsset false) and once per asset group (isAsset
        /// true). The total is 1 plus twice each layer's item count, so layers with 3 and 2 items
        /// give 11. The final CallProgress(1) covers the extra 1.
        /// </summary>
        private void ListUp(ListUpCallback sub)
        {
            mTotal = 1;
            foreach (var lay in mManager.LayerManager.Layers.Items)
            {
                mTotal += lay.Items.Count * 2;
            }
            mProcessed = 0;
            CallProgress(0);
            var assets = new List<IGroup>();
            foreach (var lay in mManager.LayerManager.Layers.Items)
            {
                var list = new List<IScanCanvasObject>();
                list.Clear();
                foreach (var it in lay.Items.Items)
                {
                    list.Add(it);
                }
                foreach (var it in list)
                {
                    // A non-group is passed on as a loose form, and a top-level asset is recorded
                    // and passed on whole. Any other group is walked to find nested assets and
                    // forms.
                    var it_g = it.AsGroup();
                    if (it_g == null)
                    {
                        sub.Invoke(it, false);
                    }
                    else if (it_g.IsAsset)
                    {
                        assets.Add(it_g);
                        sub.Invoke(it_g, true);
                    }
                    else
                    {
                        GroupManager.CheckNestedObject(it_g, (g, f) =>
                        {
                            if (g != null && g.IsAsset)
                            {
                                var exists = false;
                                if (assets.Count < 1)
                                {
                                    assets.Add(g);
                                    sub.Invoke(g, true);
                                }
                                else
                                {
                                    // A nested asset already found inside a recorded asset is not
                                    // reported again. The inner walk returns false to stop once g
                                    // turns up.
                                    foreach (var ass in assets)
                                    {
                                        GroupManager.CheckNestedObject(ass, (tg, tf) =>
                                        {
                                            if (tg == g)
                                            {
                                                exists = true;
                                                return false;
                                            }
                                            return true;
                                        });
                                        if (exists)
                                        {
                                            break;
                                        }
                                    }
                                    if (!exists)
                                    {
                                        assets.Add(g);
                                        sub.Invoke(g, true);
                                    }
                                }
                            }
                            if (f != null)
                            {
                                sub.Invoke(f, false);
                            }
                            return true;
                        });
                    }
                }
            }
            CallProgress(1);
        }

        /// <summary>
        /// Appends the new mat to Mats and to the group with equal props, starting a group if none
        /// matches. It also hooks ProcessedForm so placed forms advance progress. The new mat
        /// becomes the one GetMat returns for these props.
        /// </summary>
        private Mat CreateMat(SCObjectProps props)
        {
            var mat = new Mat(mManager, mMatBounds, props, mExecuteTask);
            Mats.Add(mat);
            IList<Mat> mroot = null;
            foreach (var itProps in mMatDic.Keys)
            {
                if (itProps.Equals(props))
                {
                    mroot = mMatDic[itProps];
                    break;
                }
            }
            if (mroot == null)
            {
                mroot = new List<Mat>();
                mMatDic[props] = mroot;
            }
            mroot.Add(mat);
            mat.ProcessedForm += Mat_ProcessedForm;
            return mat;
        }

        private void Mat_ProcessedForm(object sender, ArrangeProcessedFormEventArgs e)
        {
            CallProgress(e.Count);
        }

        /// <summary>
        /// Returns the newest mat whose props equal (isAsset, isCut, colors) and creates one if
        /// none match. Two cut forms with the same fill colour share a mat, while a third with
        /// another colour gets its own.
        /// </summary>
        private Mat GetMat(Rect bounds, bool isAsset, bool isCut, params Int64[] colors)
        {
            foreach (var itProps in mMatDic.Keys)
            {
                if (itProps.Equals(isAsset, isCut, colors))
                {
                    var list = mMatDic[itProps];
                    return list[list.Count - 1];
                }
            }
            return CreateMat(new SCObjectProps(isAsset, isCut, colors));
        }

        private bool GetIsCut(IFreeForm f)
        {
            return f.LineProp.CutDraw != LineProperty.CutDrawType.Draw;
        }

        private Rect GetFormBounds(IFreeForm f)
        {
            return f.ObjFrame.RotatedBounds.Rect;
        }

        private Rect CalcFormBoundsToZero(IFreeForm f, double dx = 0, double dy = 0)
        {
            var bounds = GetFormBounds(f);
            var movedBounds = bounds.Move(dx, dy);
            return movedBounds.Move(movedBounds.Width / 2, movedBounds.Height / 2);
        }

        private void ExecuteSub(IScanCanvasObject obj, bool isAsset)
        {
            // A loose form is keyed by its own cut flag and fill colour. Progress advances only
            // when Mat.Add returns true, but the form is recorded in mForms either way.
            if (!isAsset)
            {
                var form = obj.AsFreeForm();
                if (mForms.IndexOf(form) < 0)
                {
                    var bounds = CalcFormBoundsToZero(form);
                    var mat = GetMat(bounds, false, GetIsCut(form), form.FillColor);
                    if (mat.Add(form, -1, obj.Name, obj.Angle))
                    {
                        CallProgress();
                    }
                    mForms.Add(form);
                }
            }
            else
            {
                // For an asset the key comes from the whole group: colours are taken only from cut
                // forms, and bounds are the union of all form bounds starting from Rect.Empty().
                // The mat is a cut mat if any form is cut, and all forms share one asset number.
                var colors = new List<Int64>();
                var bounds = Rect.Empty();
                var forms = new List<IFreeForm>();
                var isDraw = true;
                GroupManager.CheckNestedObject(obj.AsGroup(), (g, f) =>
                {
                    if (f != null)
                    {
                        forms.Add(f);
                        if (GetIsCut(f))
                        {
                            colors.Add(f.FillColor);
                        }
                        bounds = Rect.Union(bounds, GetFormBounds(f));
                        if (GetIsCut(f))
                        {
                            isDraw = false;
                        }
                    }
                    return true;
                });
                var mat = GetMat(bounds, true, !isDraw, colors.ToArray());
                mAssetNo++;
                foreach (var f in forms)
                {
                    mat.Add(f, mAssetNo, obj.Name, obj.Angle);
                    mForms.Add(f);
                }
            }
        }

        /// <summary>
        /// Null or empty mats are skipped. If Arrange reports failures, the failed forms move to a
        /// new mat with the same props, which CreateMat also appends to Mats, and arranging repeats
        /// on that mat.
        /// </summary>
        private void ExecuteArrange(IMat mat)
        {
            if (mat == null || mat.Objects.Count < 1)
            {
                return;
            }
            if (!mat.Arrange())
            {
                var newMat = CreateMat(mat.Props);
                foreach (var info in mat.Faileds)
                {
                    info.AddTo(newMat);
                }
                ExecuteArrange(newMat);
            }
        }


        #region IArrangeManager メンバ
        public void Execute(IManager manager, Rect matBounds)
        {
            mManager = manager;
            mMatBounds = matBounds;
            MatsIsAvailable = false;
            mForms = new List<IFreeForm>();
            mMatDic = new Dictionary<SCObjectProps, IList<Mat>>();
            mExecuteTask.Execute(() =>
            {
                Mats = new List<IMat>();
                mAssetNo = 0;
                ListUp((obj, isAsset) =>
                {
                    ExecuteSub(obj, isAsset);
                });
                // Mats is copied because CreateMat adds overflow mats to it during the loop, and
                // changing a List<T> while enumerating it throws. The overflow mats are arranged
                // by the recursion instead.
                var matsTmp = new List<IMat>();
                matsTmp.AddRange(Mats);
                foreach (var mat in matsTmp)
                {
                    ExecuteArrange(mat);
                }
                MatsIsAvailable = true;
                mExecuteTask.CallInUIThread(() =>
                {
                    ExecuteDone?.Invoke(this, new ArrangeExecuteDoneEventArgs(Mats));
                });
                return false;
            }, 100);
        }

        #endregion
    }
}
