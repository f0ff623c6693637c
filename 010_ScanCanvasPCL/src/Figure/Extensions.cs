/*
 * Gives the mirrored counterpart of a point position, either through both axes at once or through
 * one chosen axis. The one-argument overload does the full XY mirror. The two-argument overload
 * handles X and Y with its own tables and hands XY back to the one-argument overload. Any value
 * that neither table lists throws InvalidOperationException instead of returning a fallback.
 */
using System;

namespace ScanCanvas.Figure
{
    /// <summary>
    /// Holds only stateless extension methods, so any call order works and nothing is shared
    /// between calls.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// パターン位置をXY軸で反転させたパターン位置を返す
        /// </summary>
        /// <param name="position">このパターン位置の反対の位置を返す</param>
        /// <returns>XY軸で反転したパターン位置</returns>
        public static PointPosition OppositeSide(this PointPosition position)
        {
            // Both the row and the column flip, so TopRight becomes BottomLeft, while CenterLeft
            // becomes CenterRight because the middle row stays the middle row.
            switch (position)
            {
                case PointPosition.TopLeft:
                    return PointPosition.BottomRight;
                case PointPosition.TopCenter:
                    return PointPosition.BottomCenter;
                case PointPosition.TopRight:
                    return PointPosition.BottomLeft;
                case PointPosition.CenterLeft:
                    return PointPosition.CenterRight;
                case PointPosition.CenterRight:
                    return PointPosition.CenterLeft;
                case PointPosition.BottomLeft:
                    return PointPosition.TopRight;
                case PointPosition.BottomCenter:
                    return PointPosition.TopCenter;
                case PointPosition.BottomRight:
                    return PointPosition.TopLeft;
                // A value outside the eight cases above, such as an integer cast to PointPosition,
                // ends up here.
                default:
                    throw new InvalidOperationException("position not found");
            }
        }

        /// <summary>
        /// 与えられた軸で反転させたパターン位置を返す
        /// </summary>
        /// <param name="position">このパターン位置の反対の位置を返す</param>
        /// <param name="orientation">反転する向き</param>
        /// <returns>引数で何れかの軸で反転したパターン位置</returns>
        public static PointPosition OppositeSide(this PointPosition position, Orientation orientation)
        {
            // X swaps left and right and keeps the row; Y swaps top and bottom and keeps the
            // column.
            switch (orientation)
            {
                case Orientation.X:
                    switch (position)
                    {
                        case PointPosition.TopLeft:
                            return PointPosition.TopRight;
                        // Center-column positions sit on the vertical axis, so an X flip returns
                        // them unchanged: TopCenter stays TopCenter.
                        case PointPosition.TopCenter:
                            return PointPosition.TopCenter;
                        case PointPosition.TopRight:
                            return PointPosition.TopLeft;
                        case PointPosition.CenterLeft:
                            return PointPosition.CenterRight;
                        case PointPosition.CenterRight:
                            return PointPosition.CenterLeft;
                        case PointPosition.BottomLeft:
                            return PointPosition.BottomRight;
                        case PointPosition.BottomCenter:
                            return PointPosition.BottomCenter;
                        case PointPosition.BottomRight:
                            return PointPosition.BottomLeft;
                    }
                    // Reached only when the position matched none of the cases above; it then
                    // falls through to the throw at the end.
                    break;
                case Orientation.Y:
                    switch (position)
                    {
                        case PointPosition.TopLeft:
                            return PointPosition.BottomLeft;
                        case PointPosition.TopCenter:
                            return PointPosition.BottomCenter;
                        case PointPosition.TopRight:
                            return PointPosition.BottomRight;
                        case PointPosition.CenterLeft:
                            // CenterLeft and CenterRight sit on the horizontal middle row, so a Y
                            // flip leaves them where they are.
                            return PointPosition.CenterLeft;
                        case PointPosition.CenterRight:
                            return PointPosition.CenterRight;
                        case PointPosition.BottomLeft:
                            return PointPosition.TopLeft;
                        case PointPosition.BottomCenter:
                            return PointPosition.TopCenter;
                        case PointPosition.BottomRight:
                            return PointPosition.TopRight;
                    }
                    break;
                // Flipping through both axes is the same as the one-argument mirror, so both
                // overloads always agree, and an unknown position throws there with "position not
                // found".
                case Orientation.XY:
                    return position.OppositeSide();
            }

            // Reached for any orientation other than X, Y or XY, and for an unmatched position in
            // the X or Y branch.
            throw new InvalidOperationException("Orientation not found");
        }

    }

}
