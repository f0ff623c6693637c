/*
 * Defines attribute records for SVG elements. SVGElement carries line type, dash type, fill,
 * stroke and scan-use values that only this assembly can set. Groups add a list of child elements,
 * paths add their path data, and circles add centre, radius and an ss value. SVGCircleAttr can
 * render itself as a circle tag in pixel units, and SVGCommandHeader carries a success flag that
 * starts true plus a message.
 */
using System.Collections.Generic;
using System.Globalization;
using ScanCanvas.Geometry;

namespace ScanCanvas.Figure.UnionDivide
{
    public class SVGCommandHeader
    {
        public bool bSuccess = true;
        internal string message;
    }

    public class SVGElement
    {
        //.SVGファイルに書いたSVGElementに対応するData。
        //inkscape画面上で右クリックして「⊿のid属性を編集する」とprefixに記述する内容が書いてある。

        public int fcmline_type
        {
            get;
            // The internal setter lets only code in this assembly fill these values; outside
            // callers can only read them.
            internal set;
        }
        public int fcm_dashtype
        {
            get;
            internal set;
        }
        public string fill_color
        {
            get;
            internal set;
        }
        public string stroke_color
        {
            get;
            internal set;
        }
        public string stroke_width
        {
            get;
            internal set;
        }
        public string fcm_usescan
        {
            get;
            internal set;
        }

    }
    /// <summary>
    /// Children can be any SVGElement subclass, including nested groups, and the group keeps its
    /// own inherited attribute values.
    /// </summary>
    public class SVGGroupAttr : SVGElement
    {
        //g = Group。<g>と</g>のdataを記述する。
        //ex. <g inkscape:label="LAYER2">~~~</g>
        //LAYER名、group内の要素など。

        internal List<SVGElement> elements = new List<SVGElement>();
    }

    public class SVGPathAttr : SVGElement
    {
        /// <summary>
        /// Raw SVG path data, kept as text.
        /// </summary>
        public string d;
    }

    public class SVGCircleAttr : SVGElement
    {


        public double cx
        {
            get;
            set;
        }
        public double cy
        {
            get;
            set;
        }
        public double r
        {
            get;
            set;
        }
        /// <summary>
        /// Selects the output form in ToSVGCircleStringWithDpi96Px: 1 writes a piercing flag, and
        /// any other value is written out as the ss attribute.
        /// </summary>
        public int ss
        {
            get;
            set;
        }


        //SVG上でCepdrawのMinimumPath単位で表される値をpixel単位に戻す際に呼ぶ
        public string ToSVGCircleStringWithDpi96Px()
        {
            // Centre and radius each pass through UnitConverter.SCToPixel, so the tag carries
            // converted values rather than the stored ones.
            var px_cx = UnitConverter.SCToPixel(cx);
            var px_cy = UnitConverter.SCToPixel(cy);
            var px_r = UnitConverter.SCToPixel(r);
            // With ss 1 the tag ends in piercing="true" and has no ss attribute; with ss 2 it ends
            // in ss="2". Invariant formatting keeps "." decimals in every attribute.
            if (this.ss == 1)
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "<circle cx=\"{0}\" cy=\"{1}\" r=\"{2}\" piercing=\"true\"/>",
                    px_cx, px_cy, px_r);
            }
            return string.Format(
                CultureInfo.InvariantCulture,
                "<circle cx=\"{0}\" cy=\"{1}\" r=\"{2}\" ss=\"{3}\"/>",
                px_cx, px_cy, px_r, ss);

        }
    }
}
