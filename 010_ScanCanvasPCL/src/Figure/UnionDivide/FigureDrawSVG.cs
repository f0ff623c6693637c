using ScanCanvas.Geometry;
using ScanCanvas.Figure;

namespace ScanCanvas.Figure.UnionDivide
{
    /// <summary>
    ///  ユニオンサークル用データ
    /// </summary>

    public struct GEO_TR_FPoint
    {
        /// <summary>
        /// ｘ座標値
        /// </summary>
        public float fX;

        /// <summary>
        /// ｙ座標値
        /// </summary>
        public float fY;

        /// <summary>
        /// 単位に変換された座標値を、iDotsPerInch dpi座標値に変換する
        /// </summary>
        public void Unit2DotTR()
        {
            // This scales the struct in place, so calling it twice scales twice. Called on a copy,
            // such as a value read from a list, it leaves the stored point unchanged.
            fX = (float)TR_unit2dot(fX);
            fY = (float)TR_unit2dot(fY);
        }

        private static double TR_unit2dot(double unit) {
            // The factor equals 96/2540, e.g. 2540 units give 96.
            return unit * 0.03779527559055118;
        }
    }
}
