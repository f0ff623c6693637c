/*
 * Holds child visual elements and turns them into path data. An empty container yields null and a
 * single child is parsed directly. With several children, each one is cloned, given the
 * container's properties merged with its own, and parsed. The results are then combined into one
 * SvgPathDataContainer.
 */
using System;
using System.Collections.Generic;
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.Transforms;

namespace ScanCanvas.Figure.Svg.BasicShapes {
    public class SvgContainer : SvgVisualElement {
        public List<SvgVisualElement> TagList { get; } = new List<SvgVisualElement>();

        public SvgContainer(SvgTransformCollection transforms, SvgElementProperty el) : base(el, transforms) {
        }

        public override ISvgPathData Parse() {
            switch (TagList.Count) {
                case 0:
                    return null;
                case 1:
                    return TagList[0].Parse();
                default:
                    var list = new List<ISvgPathData>();
                    foreach (var tag in TagList) {
                        // Cloning first keeps the stored child's ElementProperty unchanged when
                        // the merged properties are assigned, so every Parse call starts from the
                        // same children.
                        var t = tag.Clone();
                        t.ElementProperty.Assign(ElementProperty.Apply(tag.ElementProperty));
                        var p = t.Parse();
                        // Children that yield null are dropped. If only one result survives, it is
                        // returned unwrapped.
                        if (p != null) list.Add(p);
                    }
                    switch (list.Count) {
                        case 0:
                            return null;
                        case 1:
                            return list[0];
                        default:
                            return new SvgPathDataContainer(list.ToArray());
                    }
            }
        }

        public override SvgVisualElement Clone() {
            // Each child is cloned as well, so the copy does not share its TagList entries with
            // this container.
            var ret = new SvgContainer(Transforms.Clone(), ElementProperty.Clone());
            foreach (var tag in TagList) {
                ret.TagList.Add(tag.Clone());
            }
            return ret;
        }
    }
}
