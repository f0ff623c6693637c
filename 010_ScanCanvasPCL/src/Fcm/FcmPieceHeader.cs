/*
 * Copies a parsed piece header into read-only values: the size before the affine transform, the
 * six matrix coefficients, the expansion and reduction limits, the flags and the label. The label
 * bytes are turned into a string by FcmUtils.BytesToString, which drops zero bytes and decodes
 * UTF-8. AffineTransform builds a transform from the coefficients on each access.
 */
using System.Linq;

namespace ScanCanvas.Fcm
{
    public class FcmPieceHeader
    {
        public int Width { get; }
        public int Height { get; }
        public int UnusedArea3 { get; }
        public float A11 { get; }
        public float A21 { get; }
        public float A12 { get; }
        public float A22 { get; }
        public float A13 { get; }
        public float A23 { get; }
        public int ExpansionLimitValue { get; }
        public int ReductionLimitValue { get; }
        public byte LabelInfo { get; }
        public bool LicenseDesign { get; }
        public bool SeamAllowance { get; }
        public bool ProhibitionOfSeamAllowanceSetting { get; }
        public bool NoAspectRatioChangeProhibited { get; }
        public bool JudgeByUsingAPerfectMaskAtAutoLayout { get; }
        public bool TestPattern { get; }
        public bool ProhibitionOfEdit { get; }
        public bool ProhibitionOfTool { get; }
        public string PieceLabelString { get; }

        internal AffineTransform AffineTransform
        {
            get
            {
                // A new transform is built on every read, from the arguments A11, A12, 0, A21,
                // A22, 0, so the third and sixth arguments are zero.
                return new AffineTransform(this.A11, this.A12, 0, this.A21, this.A22, 0);
            }
        }

        public FcmPieceHeader(Fcmcore.LoadFcmData.PieceTableHeaderSection.PieceHeaderSection sec)
        {
            this.Width = sec.PieceWidthBeforeAffineTransformation;
            this.Height = sec.PieceHeightBeforeAffineTransformation;
            this.A11 = sec.AffineTransformationMatrixA11;
            this.A21 = sec.AffineTransformationMatrixA21;
            this.A12 = sec.AffineTransformationMatrixA12;
            this.A22 = sec.AffineTransformationMatrixA22;
            this.A13 = sec.AffineTransformationMatrixA13;
            this.A23 = sec.AffineTransformationMatrixA23;
            this.ExpansionLimitValue = sec.ExpansionLimitValue;
            this.ReductionLimitValue = sec.ReductionLimitValue;
            this.LicenseDesign = sec.LicenseDesign;
            this.SeamAllowance = sec.SeamAllowance;
            this.ProhibitionOfSeamAllowanceSetting = sec.ProhibitionOfSeamAllowanceSetting;
            this.NoAspectRatioChangeProhibited = sec.NoAspectRatioChangeProhibited;
            this.JudgeByUsingAPerfectMaskAtAutoLayout = sec.JudgeByUsingPerfectMaskAtAutoLayout;
            this.TestPattern = sec.TestPattern;
            this.ProhibitionOfEdit = sec.ProhibitionOfEdit;
            this.ProhibitionOfTool = sec.ProhibitionOfTool;
            this.LabelInfo = (byte)sec.LabelInfo;
            // Each label element is cast to a byte before decoding.
            this.PieceLabelString = FcmUtils.BytesToString(sec.PieceLabels.Select(v => (byte)v).ToArray());
        }
    }
}
