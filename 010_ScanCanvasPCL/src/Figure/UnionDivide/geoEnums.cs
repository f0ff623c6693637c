namespace ScanCanvas.Figure.UnionDivide
{
    /// <summary>
    /// geo 関数の戻り値
    /// </summary>
    public enum geoReturn
    {
        /// <summary>
        /// Functions here return this on success and -1 on failure.
        /// </summary>
        Sucess = 1,
    }

    /// <summary>
    /// 点列が閉じているか (geoFPointArray.bClosed)
    /// </summary>
    public enum geoClosed
    {
        Open = 0,
        Closed = 1,
    }

    /// <summary>
    /// オフセット線の角のつなぎ方(設定値)
    /// </summary>
    public enum geoJointStyle
    {
        Round = 0,
        Miter = 1,
    }

    /// <summary>
    /// オフセット線の角のつなぎ方(オフセット関数への指定)
    /// </summary>
    public enum geoORHElem
    {
        /// <summary>
        /// OffsetContour treats every value other than RoundJunction as the straight cut-off
        /// corner.
        /// </summary>
        RoundJunction = 0,
        MiterJunction = 1,
    }

    /// <summary>
    /// 直線・曲線の種類 (CepDrawing の m_nLineType: 0 = Line 1 = Curve)
    /// </summary>
    public enum LineTypeEnum
    {
        Normal = 0,
        Curve = 1,
    }

    /// <summary>
    /// 外接矩形 (left, top, right, bottom)
    /// </summary>
    public struct geoFRect
    {
        public double l, t, r, b;

        /// <summary>
        /// Being a struct, returning this copies all four fields.
        /// </summary>
        public geoFRect Clone() => this;
    }
}
