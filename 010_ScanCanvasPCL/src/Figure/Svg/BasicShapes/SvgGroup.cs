/*
 * A container variant whose Parse always clones each child and merges the group's properties into
 * it, even when there is only one child. The results are collected and wrapped in an
 * SvgPathDataGroup.
 */
using System.Linq;
using ScanCanvas.Figure.FreeFormShapes;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.Transforms;

namespace ScanCanvas.Figure.Svg.BasicShapes {
    public class SvgGroup : SvgContainer {
        public SvgGroup(SvgTransformCollection transforms, SvgElementProperty el) : base(transforms, el) {
        }

        public override ISvgPathData Parse() {
            // An empty group yields null without building a list.
            if (TagList.Count == 0) return null;

            var ret = new SvgPathDataList();

            foreach (var tag in TagList) {
                var t = tag.Clone();
                t.ElementProperty.Assign(ElementProperty.Apply(tag.ElementProperty));
                var p = t.Parse();
                if (p != null) ret.Add(p);
            }

            if (ret.Count == 0) return null;
            // A lone result is returned bare only when it is a plain SvgPathData. A single nested
            // group or container result is still wrapped, so one child group yields a group
            // holding that child's result.
            if (ret.Count == 1 && ret[0] is ScanCanvas.Figure.Svg.PathData.SvgPathData) return ret[0];

            return new SvgPathDataGroup(ret.ToArray());
        }

        public override SvgVisualElement Clone() {
            // Children are cloned one by one, so the copy owns its own TagList entries.
            var ret = new SvgGroup(Transforms.Clone(), ElementProperty.Clone());
            foreach (var tag in TagList) {
                ret.TagList.Add(tag.Clone());
            }
            return ret;
        }
    }
}
