/*
 * Turns a linearGradient element into a visual element that draws nothing but carries one colour,
 * taken from its first stop child; Parse yields no path, and Clone calls Clone on the transforms
 * and the element property.
 */
using ScanCanvas.Figure.Svg.DataTypes;
using ScanCanvas.Figure.Svg.DocumentStructure;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Figure.Svg.Transforms;
using System.Linq;
using System.Xml.Linq;

namespace ScanCanvas.Figure.Svg.BasicShapes
{
    /// <summary>
    /// linearGradient要素。描画はせず、url(#id)で参照された時の色(最初のstopの色)を持つ
    /// </summary>
    public sealed class SvgLinearGradientTag : SvgVisualElement
    {
        public SvgLinearGradientTag(SvgTransformCollection transforms, SvgElementProperty el)
            : base(el, transforms)
        {
        }

        public override ISvgPathData Parse()
        {
            return null;
        }

        public override SvgVisualElement Clone()
        {
            return new SvgLinearGradientTag(Transforms.Clone(), ElementProperty.Clone());
        }

        public static SvgLinearGradientTag ParseElement(XElement element, SvgElementProperty elementProperty, SvgTransformCollection transforms, SvgDefinitionList defs)
        {
            // xlink:href で別のグラデーションを参照している時はその色を引き継ぐ
            var el = elementProperty.Apply(element, defs);
            // Only the first stop is read, matched by local name so any namespace prefix works;
            // later stops and their offsets don't affect the colour.
            var stop = element.Elements().FirstOrDefault(e => e.Name.LocalName == "stop");
            if (stop != null)
            {
                var color = new SvgStyleAttribute(stop.Attribute("style")?.Value).GetValue("stop-color");
                // An empty stop-color from the style attribute falls back to the stop-color
                // attribute, which leaves color null when that is absent too.
                if (color == "")
                {
                    color = stop.Attribute("stop-color")?.Value;
                }
                el = el.Apply(null, color, color);
            }
            return new SvgLinearGradientTag(new SvgTransformCollection(), el);
        }
    }
}
