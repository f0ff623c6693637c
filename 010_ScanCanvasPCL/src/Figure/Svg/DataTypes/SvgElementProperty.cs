/*
 * Holds an element's SVG presentation values and several extra attributes (ss, piercing and
 * others) as raw strings, where null means "not set, inherit". The Apply overloads return a new
 * instance in which each non-null incoming value replaces the current one, so a parent's resolved
 * properties can be refined by a child. The XElement overload reads the element's xlink:href
 * target, style attribute and presentation attributes, and resolves url(#id) references through an
 * SvgDefinitionList. ApplyUse instead changes this instance in place, filling only fields that are
 * still null. Clone copies all ten fields into a new object; Assign copies them into this one.
 */
namespace ScanCanvas.Figure.Svg.DataTypes
{
    using ScanCanvas.Figure.Svg.BasicShapes;
    using ScanCanvas.Figure.Svg.DocumentStructure;
    using ScanCanvas.Misc;
    using System;
    using System.Linq;
    using System.Xml.Linq;

    public class SvgElementProperty
    {
        #region プロパティ

        /// <summary>
        /// 線の太さ
        /// stroke-width属性
        /// </summary>
        public string StrokeWidth { get; private set; }

        /// <summary>
        /// 線の色
        /// stroke属性
        /// </summary>
        public string Stroke { get; private set; }

        /// <summary>
        /// 塗りつぶし属性
        /// fill属性
        /// </summary>
        public string Fill { get; private set; }

        /// <summary>
        /// 破線属性
        /// stroke-dasharray属性
        /// </summary>
        public string StrokeDasharray { get; private set; }

        /// <summary>
        /// 石の種類
        /// </summary>
        public string StoneSize { get; private set; }

        /// <summary>
        /// ピアス打ち属性
        /// </summary>
        public string Piercing { get; private set; }

        /// <summary>
        /// 切削描画属性
        /// </summary>
        public string CutDrawType { get; private set; }

        /// <summary>
        /// 位置調整属性
        /// </summary>
        public string NeedAdjustPosition { get; private set; }

        /// <summary>
        /// 線種属性
        /// </summary>
        public string LineType { get; private set; }

        /// <summary>
        /// 表示属性
        /// </summary>
        public string Display { get; private set; }

        #endregion プロパティ

        #region constructor

        /// <summary>
        /// Every field starts null, so a later Apply or ApplyUse takes all values from its
        /// argument.
        /// </summary>
        public SvgElementProperty()
        {
            this.StrokeWidth = null;
            this.Stroke = null;
            this.Fill = null;
            this.StrokeDasharray = null;
            this.StoneSize = null;
            this.Piercing = null;
            this.CutDrawType = null;
            this.NeedAdjustPosition = null;
            this.LineType = null;
            this.Display = null;
        }

        public SvgElementProperty(string strokeWidth, string stroke, string fill, string strokeDasharray, string stoneSize, string piercing, string cutDrawType, string needAdjustPosition, string lineType, string display)
        {
            this.StrokeWidth = strokeWidth;
            this.Stroke = stroke;
            this.Fill = fill;
            this.StrokeDasharray = strokeDasharray;
            this.StoneSize = stoneSize;
            this.Piercing = piercing;
            this.CutDrawType = cutDrawType;
            this.NeedAdjustPosition = needAdjustPosition;
            this.LineType = lineType;
            this.Display = display;
        }

        #endregion constructor

        #region メソッド

        /// <summary>
        /// Returns a new instance and leaves this one unchanged; each argument wins when non-null,
        /// otherwise the current value is kept. An empty string counts as set, so "" replaces an
        /// inherited value. Display is handled differently: only the exact value "none" replaces
        /// it, so a child can hide itself, but any other display value leaves the inherited one,
        /// and a hidden parent stays hidden.
        /// </summary>
        public SvgElementProperty Apply(string strokeWidth, string stroke, string fill, string strokeDasharray = null, string stoneSize = null, string piercing = null, string cutDrawType = null, string needAdjustPosition = null, string lineType = null, string display = null)
        {
            return new SvgElementProperty(
                strokeWidth ?? this.StrokeWidth,
                stroke ?? this.Stroke,
                fill ?? this.Fill,
                strokeDasharray ?? this.StrokeDasharray,
                stoneSize ?? this.StoneSize,
                piercing ?? this.Piercing,
                cutDrawType ?? this.CutDrawType,
                needAdjustPosition ?? this.NeedAdjustPosition,
                lineType ?? this.LineType,
                display == "none" ? display : this.Display);
        }

        /// <summary>
        /// Fills only fields that are still null, preferring the use element's value and then the
        /// parent's, and never overwrites a value already set here. For example, Stroke null, use
        /// Stroke "red" and parent Stroke "blue" give "red", while a Stroke of "green" stays
        /// "green". Both arguments are read without null checks.
        /// </summary>
        public void ApplyUse(SvgElementProperty parentProperty, SvgElementProperty useProperty)
        {
            this.StrokeWidth = this.StrokeWidth ?? useProperty.StrokeWidth ?? parentProperty.StrokeWidth;
            this.Stroke = this.Stroke ?? useProperty.Stroke ?? parentProperty.Stroke;
            this.Fill = this.Fill ?? useProperty.Fill ?? parentProperty.Fill;
            this.StrokeDasharray = this.StrokeDasharray ?? useProperty.StrokeDasharray ?? parentProperty.StrokeDasharray;
            this.StoneSize = this.StoneSize ?? useProperty.StoneSize ?? parentProperty.StoneSize;
            this.Piercing = this.Piercing ?? useProperty.Piercing ?? parentProperty.Piercing;
            this.CutDrawType = this.CutDrawType ?? useProperty.CutDrawType ?? parentProperty.CutDrawType;
            this.NeedAdjustPosition = this.NeedAdjustPosition ?? useProperty.NeedAdjustPosition ?? parentProperty.NeedAdjustPosition;
            this.LineType = this.LineType ?? useProperty.LineType ?? parentProperty.LineType;
            this.Display = this.Display ?? useProperty.Display ?? parentProperty.Display;
        }

        /// <summary>
        /// Layers another property set over this one with the same null-means-inherit rule,
        /// including the none-only handling of Display.
        /// </summary>
        public SvgElementProperty Apply(SvgElementProperty elementProperty)
        {
            return this.Apply(
                elementProperty.StrokeWidth,
                elementProperty.Stroke,
                elementProperty.Fill,
                elementProperty.StrokeDasharray,
                elementProperty.StoneSize,
                elementProperty.Piercing,
                elementProperty.CutDrawType,
                elementProperty.NeedAdjustPosition,
                elementProperty.LineType,
                elementProperty.Display);
        }

        /// <summary>
        /// Resolves stroke, fill and dash values in a fixed order. It starts with defaults from the
        /// xlink:href target, then takes the style attribute, then resolves url(#id) references in
        /// the style values. Where a style value is empty it uses the plain presentation attribute,
        /// and finally it resolves url(#id) references in those attributes. The remaining
        /// attributes are read as written; a missing attribute gives null, which keeps the
        /// inherited value in Apply.
        /// </summary>
        public SvgElementProperty Apply(XElement element, SvgDefinitionList defs)
        {

            string styleStrokeDasharray = "";
            string styleFill = "";
            string styleStroke = "";

            string strokeDasharray = "";
            string fill = "";
            string stroke = "";
            string stoneSize = "";
            string piercing = "";
            string lineType = "";
            string useScan = "";
            string dashtype = "";
            string display = "";

            //xlink:href
            if (element.Attribute(XName.Get("href", "http://www.w3.org/1999/xlink")) != null)
            {
                var href = element.Attribute(XName.Get("href", "http://www.w3.org/1999/xlink")).Value;
                // The href is looked up exactly as written, so it only matches when it already
                // carries the leading "#" that SvgDefinitionList.Add stores.
                if (defs.Contains(href)) // 重複して参照する深刻なエラーを防止するため
                {
                    styleStrokeDasharray = GetDefsValue("stroke-dasharray", href, defs);
                    styleFill = GetDefsValue("fill", href, defs);
                    styleStroke = GetDefsValue("stroke", href, defs);
                }

            }

            //style属性
            if (element.Attribute("style") != null)
            {
                // A style attribute overwrites all three values, including any read through href;
                // a key missing from the style becomes "", which lets the presentation attribute
                // apply below.
                SvgStyleAttribute styleAttribute = new SvgStyleAttribute(element.Attribute("style").Value);
                styleStrokeDasharray = styleAttribute.GetStrokeDasharray();
                styleFill = styleAttribute.GetFill();
                styleStroke = styleAttribute.GetStroke();
            }

            // A style value such as url(#grad1) is replaced by the same property of the referenced
            // definition, or by "" when no definition has that id.
            if (IsUrl(styleStrokeDasharray))
            {
                styleStrokeDasharray = GetDefsValue("stroke-dasharray", this.GetIdFromUrl(styleStrokeDasharray), defs);
            }
            if (IsUrl(styleFill))
            {
                styleFill = GetDefsValue("fill", this.GetIdFromUrl(styleFill), defs);
            }
            if (IsUrl(styleStroke))
            {
                styleStroke = GetDefsValue("stroke", this.GetIdFromUrl(styleStroke), defs);
            }

            //style属性を優先
            strokeDasharray = styleStrokeDasharray == "" ? element.Attribute("stroke-dasharray")?.Value : styleStrokeDasharray;
            fill = styleFill == "" ? element.Attribute("fill")?.Value : styleFill;
            stroke = styleStroke == "" ? element.Attribute("stroke")?.Value : styleStroke;

            // These attributes get no style lookup and no url resolution.
            stoneSize = element.Attribute("ss")?.Value;
            piercing = element.Attribute("piercing")?.Value;
            lineType = element.Attribute("fcm-line-type")?.Value;
            useScan = element.Attribute("data-fcm-usescan")?.Value;
            dashtype = element.Attribute("data-fcm-dashtype")?.Value;
            display = element.Attribute("display")?.Value;

            //url変換
            if (IsUrl(strokeDasharray)) { strokeDasharray = GetDefsValue("stroke-dasharray", this.GetIdFromUrl(strokeDasharray), defs); }
            if (IsUrl(fill)) { fill = GetDefsValue("fill", this.GetIdFromUrl(fill), defs); }
            if (IsUrl(stroke)) { stroke = GetDefsValue("stroke", this.GetIdFromUrl(stroke), defs); }

            // The arguments are positional: fcm-line-type fills the CutDrawType slot,
            // data-fcm-usescan fills NeedAdjustPosition and data-fcm-dashtype fills LineType.
            return this.Apply(
                element.Attribute("stroke-width")?.Value,
                stroke,
                fill,
                strokeDasharray,
                stoneSize,
                piercing,
                lineType,
                useScan,
                dashtype,
                display);
        }

        /// <summary>
        /// Prefixes "#" when it is missing, because definitions are stored that way, and returns
        /// the referenced element's fill, stroke or dash value. An unknown id or attribute name
        /// gives ""; a defined element whose property is unset gives null.
        /// </summary>
        private static string GetDefsValue(string attr, string id, SvgDefinitionList defs)
        {
            if (!id.StartsWith("#")) { id = "#" + id; }
            if (!defs.Contains(id)) { return ""; }

            var tag = defs.GetElement(id);
            if (attr == "fill") { return tag.ElementProperty.Fill; }
            if (attr == "stroke") { return tag.ElementProperty.Stroke; }
            if (attr == "stroke-dasharray") { return tag.ElementProperty.StrokeDasharray; }
            return "";
        }

        /// <summary>
        /// The match ignores case and surrounding whitespace, so " URL(#grad1) " counts, while
        /// null, "" and "red" do not.
        /// </summary>
        private static bool IsUrl(string value)
        {
            if(value == null || value == "") { return false; }
            var trimValue = value.Trim().ToLower();
            return  trimValue.StartsWith("url(#") && trimValue.EndsWith(")");
        }

        /// <summary>
        /// Strips the five-character url(# prefix and the closing parenthesis from the trimmed
        /// value without changing case. For example, "url(#grad1)" has length 11, so Substring(5,
        /// 5) gives "grad1". Only call this after IsUrl has accepted the value.
        /// </summary>
        private string GetIdFromUrl(string value)
        {
            string trimValue = value.Trim();
            int prefixLength = "url(#".Length;
            int postfixLength = ")".Length;
            return trimValue.Substring(prefixLength, trimValue.Length - prefixLength - postfixLength);
        }

        /// <summary>
        /// Because the ten values go into a new instance, calling ApplyUse or Assign on the copy
        /// leaves this one unchanged.
        /// </summary>
        public SvgElementProperty Clone()
        {
            return new SvgElementProperty(this.StrokeWidth, this.Stroke, this.Fill, this.StrokeDasharray, this.StoneSize, this.Piercing, this.CutDrawType, this.NeedAdjustPosition, this.LineType, this.Display);
        }

        /// <summary>
        /// Every field is overwritten with the other instance's value, nulls included, unlike
        /// ApplyUse, which only fills gaps.
        /// </summary>
        public void Assign(SvgElementProperty other)
        {
            this.StrokeWidth = other.StrokeWidth;
            this.Stroke = other.Stroke;
            this.Fill = other.Fill;
            this.StrokeDasharray = other.StrokeDasharray;
            this.StoneSize = other.StoneSize;
            this.Piercing = other.Piercing;
            this.CutDrawType = other.CutDrawType;
            this.NeedAdjustPosition = other.NeedAdjustPosition;
            this.LineType = other.LineType;
            this.Display = other.Display;
        }
        #endregion
    }
}
