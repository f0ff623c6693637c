/*
 * Moves the per-piece header of a free form between a live IFreeForm and the Fcmxcore message: its
 * ids, appearance, text, lock, visibility and pierce settings. ToXml reads the form but takes the
 * group id from the caller. FromXml copies a message into this holder, whose private setters are
 * written only by that initializer. Line types go out through the private ToXml overload and come
 * back through FcmxUtil.ToLineType.
 */
using ScanCanvas.Figure;
using ScanCanvas.Text;
using XmlLineType = Fcmxcore.OriginalPieceHeaderSection.LineType;

namespace ScanCanvas.Fcmx
{
    public class FcmxOriginalPieceHeaderSection
    {
        public int GroupId { get; private set; }

        public int FreeFormId { get; private set; }

        public int StrokeThickness { get; private set; }

        public long StrokeColor { get; private set; }

        public long FillColor { get; private set; }

        public double RotationAngle { get; private set; }

        public LineProperty.LineType? LineType { get; private set; }

        public string Name { get; private set; }

        public TextPath TextPath { get; private set; }

        public bool Locked { get; private set; }

        public bool Visible { get; private set; }

        public bool Pierce { get; private set; }

        public double PierceSpacing { get; private set; }

        public static Fcmxcore.OriginalPieceHeaderSection ToXml(IFreeForm freeForm, int groupId)
        {
            return new Fcmxcore.OriginalPieceHeaderSection()
            {
                GroupId = groupId,
                FreeFormId = freeForm.Id,
                StrokeThickness = freeForm.StrokeThickness,
                StrokeColor = freeForm.StrokeColor,
                FillColor = freeForm.FillColor,
                RotationAngle = freeForm.Angle,
                line_type = freeForm.LineProp == null ? XmlLineType.None : ToXml(freeForm.LineProp.Line),
                Name = freeForm.Name,
                TextHeader = freeForm.TextPath == null ? null : FcmxTextHeaderSection.ToXml(freeForm.TextPath),
                Locked = freeForm.Locked,
                Visible = freeForm.Visible,
                Pierce = freeForm.IsPierce,
                PierceSpacing = freeForm.PierceSpacing,
            };
        }

        public static FcmxOriginalPieceHeaderSection FromXml(Fcmxcore.OriginalPieceHeaderSection pieceHeader)
        {
            return new FcmxOriginalPieceHeaderSection()
            {
                GroupId = pieceHeader.GroupId,
                FreeFormId = pieceHeader.FreeFormId,
                StrokeThickness = pieceHeader.StrokeThickness,
                StrokeColor = pieceHeader.StrokeColor,
                FillColor = pieceHeader.FillColor,
                RotationAngle = pieceHeader.RotationAngle,
                LineType = pieceHeader.line_type == XmlLineType.None ? null : FcmxUtil.ToLineType(pieceHeader.line_type),
                Name = pieceHeader.Name,
                TextPath = FcmxTextHeaderSection.FromXml(pieceHeader.TextHeader),
                Locked = pieceHeader.Locked,
                Visible = pieceHeader.Visible,
                Pierce = pieceHeader.Pierce,
                PierceSpacing = pieceHeader.PierceSpacing,
            };
        }

        private static XmlLineType ToXml(LineProperty.LineType lineType)
        {
            // Each dashed pattern maps to the message member of the same name. Any other line
            // type, solid lines included, falls through to Line, so a type not listed here is
            // saved as Line and reads back as whatever FcmxUtil.ToLineType returns for Line.
            switch (lineType)
            {
                case LineProperty.LineType.DashedLine1_1:
                    return XmlLineType.DashedLine1_1;
                case LineProperty.LineType.DashedLine1_3:
                    return XmlLineType.DashedLine1_3;
                case LineProperty.LineType.DashedLine3_1:
                    return XmlLineType.DashedLine3_1;
                case LineProperty.LineType.DashedLine3_3:
                    return XmlLineType.DashedLine3_3;
                case LineProperty.LineType.DashedLine3_6:
                    return XmlLineType.DashedLine3_6;
                case LineProperty.LineType.DashedLine3_9:
                    return XmlLineType.DashedLine3_9;
                case LineProperty.LineType.DashedLine9_3:
                    return XmlLineType.DashedLine9_3;
            }
            return XmlLineType.Line;
        }
    }
}
