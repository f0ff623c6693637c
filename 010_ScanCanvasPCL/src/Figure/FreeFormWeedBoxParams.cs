/*
 * Two settings holders. WeedBoxSetting carries the weed box type and its SC-unit dimensions, each
 * dimension meant for the type named in its comment. FreeFormWeedBoxParams carries the name and
 * look of a created box, and Apply copies them onto a free-form.
 */
namespace ScanCanvas.Figure
{
    /// <summary>
    /// ウィードボックスの作り方（種類と寸法、SC単位）
    /// </summary>
    public class WeedBoxSetting
    {
        public WeedBoxType Type { get; set; }

        /// <summary>FIXED_SIZE の幅</summary>
        public double HorizontalLength { get; set; }

        /// <summary>FIXED_SIZE の高さ</summary>
        public double VerticalLength { get; set; }

        /// <summary>EXTERNAL_OFFSET の図形からの間隔</summary>
        public double OffsetSpacing { get; set; }

        /// <summary>RECURSIVE の図形からの間隔</summary>
        public double ObjectSpacing { get; set; }

        /// <summary>RECURSIVE でグループを1つの図形として囲む</summary>
        public bool GroupAsSingleObject { get; set; }
    }

    /// <summary>
    /// 生成するウィードボックス(線)の外観と名前
    /// </summary>
    public class FreeFormWeedBoxParams
    {
        public string Name { get; set; }
        public long FillColor { get; set; }
        public long StrokeColor { get; set; }
        /// <summary>
        /// Defaults to 1, and Apply sets the thickness in SC units.
        /// </summary>
        public int StrokeThickness { get; set; } = 1;

        /// <summary>
        /// 外観を生成した図形に当てる
        /// </summary>
        public void Apply(IFreeForm freeForm)
        {
            freeForm.SetFillColor(FillColor);
            freeForm.SetStrokeColor(StrokeColor);
            freeForm.SetStrokeThickness(StrokeThickness, Geometry.UnitConverter.Unit.sc);
            // The name is set along with the look, so each created box carries it.
            freeForm.Name = Name;
        }
    }
}
