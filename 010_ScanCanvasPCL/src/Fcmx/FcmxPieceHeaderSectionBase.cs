/*
 * Holds the header values of one piece: its width and height before transformation, and an affine
 * transform whose 2x2 part is fixed to the identity, so only the translation terms a13 and a23
 * differ from piece to piece. The constructor sets the size and the translation, and their setters
 * are private. Each flag property returns the constant written in its getter, and PieceLabel is
 * the only property with a public setter.
 */
namespace ScanCanvas.Fcmx
{
    public class FcmxPieceHeaderSectionBase
    {
        public int PieceWidthBeforeAffineTransformation { get; private set; }           // width
        public int PieceHeightBeforeAffineTransformation { get; private set; }          // height
        /// <summary>
        /// With a11 = a22 = 1 and a12 = a21 = 0 the transform never scales, rotates or shears, so a
        /// point (x, y) maps to (x + a13, y + a23); for example (5, 7) with a13 = 100 and a23 = 20
        /// maps to (105, 27).
        /// </summary>
        public const float AffineTransformationMatrixA11 = 1;           // a11
        public const float AffineTransformationMatrixA12 = 0;           // a12
        public const float AffineTransformationMatrixA21 = 0;           // a21
        public const float AffineTransformationMatrixA22 = 1;           // a22
        public float AffineTransformationMatrixA13 { get; private set; }           // a13
        public float AffineTransformationMatrixA23 { get; private set; }           // a23
        /// <summary>
        /// These getters have no backing field, so every instance reports the same flag values.
        /// </summary>
        public int ExpansionLimitValue { get { return 0; } }
        public int ReductionLimitValue { get { return 0; } }
        public int LicenseDesign { get { return 0; } }
        public int SeamAllowance { get { return 0; } }
        public int ProhibitionOfSeamAllowanceSetting { get { return 1; } }
        public int NoAspectRatioChangeProhibited { get { return 0; } }
        public int JudgeByUsingAPerfectMaskAtAutoLayout { get { return 0; } }
        public int TestPattern { get { return 0; } }
        public int ProhibitionOfEdit { get { return 0; } }
        public int ProhibitionOfTool { get { return 0; } }
        public int PresenceOfLabelInformation { get { return 1; } }
        public string PieceLabel { get; set; }
        public int NumberOfPaths { get; private set; }

        // ____________________________________________________________________ //

        public FcmxPieceHeaderSectionBase(int width, int height, float offsetX, float offsetY)
        {
            PieceWidthBeforeAffineTransformation = width;
            PieceHeightBeforeAffineTransformation = height;
            AffineTransformationMatrixA13 = offsetX;
            AffineTransformationMatrixA23 = offsetY;
        }
    }
}
