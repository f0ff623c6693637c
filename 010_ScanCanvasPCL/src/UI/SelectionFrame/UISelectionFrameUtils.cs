/*
 * Chooses the resize cursor for a selection-frame handle from the frame's angle and the handle's
 * position. The angle is shifted by the handle's direction, adjusted, and matched against eight
 * 45-degree sectors built around compass directions. Opposite sectors share a cursor.
 */
using ScanCanvas.Figure;
using ScanCanvas.InputDevices;
using ScanCanvas.Misc;

namespace ScanCanvas.UI.SelectionFrame
{
    public static class UISelectionFrameUtils
    {
        private struct AreaAngles
        {
            public double P { get; private set; }
            public double Q { get; private set; }

            public AreaAngles(double p, double q) : this()
            {
                P = Utils.AdjustDegree(p);
                Q = Utils.AdjustDegree(q);
            }

            /// <summary>
            /// Sectors are half-open, so P is inside and Q is not. When Q is less than P, the
            /// sector crosses the 0/360 boundary and is tested as two ranges, from P up to 360 and
            /// from 0 up to Q.
            /// </summary>
            public bool In(double angle)
            {
                if (Q < P) {
                    return (angle >= P && angle < 360) || (angle >= 0 && angle < Q);
                }
                return (angle >= P && angle < Q);
            }

            public AreaAngles Rotate45
            {
                get { return new AreaAngles(P + 45, Q + 45); }
            }
        }

        /// <summary>
        /// Static fields initialise in textual order, so each sector can be built by turning the
        /// one before it by 45 degrees.
        /// </summary>
        static AreaAngles N = new AreaAngles(-22.5, 22.5);
        static AreaAngles NE = N.Rotate45;
        static AreaAngles E = NE.Rotate45;
        static AreaAngles SE = E.Rotate45;
        static AreaAngles S = SE.Rotate45;
        static AreaAngles SW = S.Rotate45;
        static AreaAngles W = SW.Rotate45;
        static AreaAngles NW = W.Rotate45;

        public static CursorTypes GetSelectionPointCursor(double angle, PointPosition position)
        {
            var cursor = CursorTypes.Arrow;
            // TopCenter and any unlisted position keep the angle unchanged. For example, a frame
            // at 10 degrees with CenterRight gives 100. That falls in E, from 67.5 to 112.5, and
            // yields SizeWE.
            switch (position) {
                case PointPosition.TopLeft: angle -= 45; break;
                case PointPosition.CenterLeft: angle -= 90; break;
                case PointPosition.BottomLeft: angle -= 135; break;
                case PointPosition.BottomCenter: angle += 180; break;
                case PointPosition.TopRight: angle += 45; break;
                case PointPosition.CenterRight: angle += 90; break;
                case PointPosition.BottomRight: angle += 135; break;
            }
            angle = Utils.AdjustDegree(angle);

            // The checks are separate ifs rather than else-ifs. Arrow stays only if no sector
            // contains the adjusted angle.
            if (N.In(angle) || S.In(angle)) {
                cursor = CursorTypes.SizeNS;
            }
            if (NE.In(angle) || SW.In(angle)) {
                cursor = CursorTypes.SizeNESW;
            }
            if (W.In(angle) || E.In(angle)) {
                cursor = CursorTypes.SizeWE;
            }
            if (NW.In(angle) || SE.In(angle)) {
                cursor = CursorTypes.SizeNWSE;
            }

            return cursor;
        }
    }
}
