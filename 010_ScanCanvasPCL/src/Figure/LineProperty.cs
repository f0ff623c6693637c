/*
 * Holds a line's cut/draw kind and dash style and raises LineChanged whenever either is set, while
 * DashedLineLength turns a dash style into a pair of lengths.
 */
using System;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// 線の設定
    /// </summary>
    public class LineProperty
    {
        public enum CutDrawType
        {
            Cut = 0,
            Draw,
            Emboss,
            Foil,
            Perforating,
            Guide,
            /// <summary>
            /// Aliases share their target's value, so Pierce and Gr cannot be told apart from
            /// Perforating at run time.
            /// </summary>
            Normal = Cut, Female = Draw, Pierce = Perforating, Gr = Perforating, CutLine = Cut, DrawLine = Draw,
        }

        public enum LineType
        {
            Line = 0,
            DashedLine1_1,
            DashedLine1_3,
            DashedLine3_1,
            DashedLine3_3,
            DashedLine3_6,
            DashedLine3_9,
            DashedLine9_3,
            line = Line,
            SolidLine = Line,
            Solid = Line,
        }

        /// <summary>
        /// Returns dash length then gap length; aliases such as Solid reach the same case as Line
        /// because their values are equal.
        /// </summary>
        public static double[] DashedLineLength(LineType lineType)
        {
            switch (lineType)
            {
                case LineType.Line:
                    // A solid line is expressed as an endless dash with no gap.
                    return new double[] { Double.MaxValue, 0 };
                case LineType.DashedLine1_1:
                    return new double[] { 1.0, 1.0 };
                case LineType.DashedLine1_3:
                    return new double[] { 1.0, 3.0 };
                case LineType.DashedLine3_1:
                    return new double[] { 3.0, 1.0 };
                case LineType.DashedLine3_3:
                    return new double[] { 3.0, 3.0 };
                case LineType.DashedLine3_6:
                    return new double[] { 3.0, 6.0 };
                case LineType.DashedLine3_9:
                    return new double[] { 3.0, 9.0 };
                case LineType.DashedLine9_3:
                    return new double[] { 9.0, 3.0 };
            }
            // Reached only for a value cast from an integer outside the defined members.
            throw new ArgumentException($"{lineType} not found");
        }

        private CutDrawType cutdraw;
        private LineType line;

        public CutDrawType CutDraw
        {
            get { return cutdraw; }
            // The event fires on every assignment, even when the value is unchanged.
            set { cutdraw = value; CallLineChanged(); }
        }

        public LineType Line
        {
            get { return line; }
            set { line = value; CallLineChanged(); }
        }

        public event EventHandler LineChanged;

        public LineProperty()
        { }

        protected virtual void CallLineChanged()
        {
            // Event args are passed as null, so handlers receive no arguments object.
            LineChanged?.Invoke(this, null); 
        }
    }
}
