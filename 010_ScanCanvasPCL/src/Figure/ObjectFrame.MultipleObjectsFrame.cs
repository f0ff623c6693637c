/*
 * Computes and caches the bounding rectangle of a group of objects, recomputing it only when no
 * cached value exists or the group reports that its bounds changed. Reading Bounds goes through
 * GetBounds, which checks IsBoundsChanged. Both change flags share GetBoundsChanged, which returns
 * true whenever cachedBounds is null, so ClearCache forces the next Bounds read to recompute. The
 * angle is taken straight from the target group.
 */
using System.Linq;
using ScanCanvas.Figure.UnionDivide;
using ScanCanvas.Structures;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// 複数オブジェクトをまとめた枠を表します。
    /// </summary>
    public class MultipleObjectsFrame : SCObjectFrame
    {
        private readonly IMultipleObjects mObjects;
        private Rect cachedBounds;
        /// <summary>
        /// ターゲットオブジェクトを指定して<see cref="MultipleObjectsFrame"/>を初期化します。
        /// </summary>
        /// <param name="obj"></param>
        public MultipleObjectsFrame(IMultipleObjects obj)
        {
            this.mObjects = obj;
        }

        public override Rect Bounds => GetBounds();
        public override bool IsBoundsChanged => GetBoundsChanged(mObjects);
        public override bool IsBoundsForGroupingChanged => GetBoundsChanged(mObjects);
        public override bool ClearCache()
        {
            // Returns false only when neither the base cache nor the local bounds held anything,
            // so the result tells whether anything was cleared.
            if (!base.ClearCache() && cachedBounds == null)
            {
                return false;
            }
            cachedBounds = null;
            return true;
        }
        private Rect GetBounds()
        {
            if (cachedBounds != null && !IsBoundsChanged)
            {
                return cachedBounds;
            }
            // The target's bounds are unioned into an empty starting rect, and the result is
            // stored for later reads.
            cachedBounds = GetBounds(mObjects, Rect.Empty());
            return cachedBounds;
        }
        /// <summary>
        /// A free-form object adds its grouping bounds, and a group adds its own GetBounds. Any
        /// other object type returns rect unchanged.
        /// </summary>
        private static Rect GetBounds(IScanCanvasObject obj, Rect rect)
        {
            var freeForm = obj as BaseFreeForm;
            if (freeForm != null)
            {
                return Rect.Union(rect, freeForm.BoundsForGrouping());
            }
            var multiObject = obj as IMultipleObjects;
            if (multiObject == null)
            {
                return rect;
            }
            var frameRect = multiObject.GetBounds();
            return Rect.Union(rect, frameRect);
        }

        protected override double GetAngle() => this.mObjects.Angle;
        /// <summary>
        /// The null-cache check comes first, so GetBounds recomputes before it can ever return a
        /// null cache. A free-form object defers to its own frame, and an object that is not a
        /// group always reports a change.
        /// </summary>
        private bool GetBoundsChanged(IScanCanvasObject obj)
        {
            if (cachedBounds == null)
            {
                return true;
            }
            if (obj.IsFreeForm())
            {
                return obj.ObjFrame.IsBoundsChanged;
            }
            var multiObject = obj as IMultipleObjects;
            return multiObject == null || multiObject.IsBoundsChanged;
        }
    }
}
