/*
 * Builds a piece header for the binary save format. The header holds the piece size before
 * transformation, a translation-only affine matrix, the path count and the roll-feeder flag. The
 * constants are offset pairs, one of them for the roll feeder case.
 */
using SavePieceHeaderSection = Fcmcore.SaveFcmData.PieceTableHeaderSection.PieceHeaderSection;

namespace ScanCanvas.Fcmx
{
	public class FcmxPieceHeaderSection : FcmxPieceHeaderSectionBase
	{
		public const float OffsetX = -300f;
		public const float OffsetY = -300f;

		public const float RollFeederOffsetX = -2500f;
		public const float RollFeederOffsetY = -1000f;

		public FcmxPieceHeaderSection(int width, int height, float offsetX, float offsetY) : base(width, height, offsetX, offsetY)
		{
		}
		/// <summary>
		/// A13 and A23 are the translation terms; with A11 to A22 fixed to the identity, a point
		/// moves only by (A13, A23).
		/// </summary>
		public static SavePieceHeaderSection ToFcm(int pieceWidthBeforeAffineTransformation, int pieceHeightBeforeAffineTransformation, float affineTransformationMatrixA13, float affineTransformationMatrixA23, int pathCount, bool isRollFeeder)
		{
			return new SavePieceHeaderSection()
			{
				Width = pieceWidthBeforeAffineTransformation,
				Height = pieceHeightBeforeAffineTransformation,

				// 左右反転などの回転処理は使わないので一旦固定
				A11 = 1f,
				A12 = 0f,
				A21 = 0f,
				A22 = 1f,
				A13 = affineTransformationMatrixA13,
				A23 = affineTransformationMatrixA23,
				PathCount = (uint)pathCount,
				IsRollFeeder = isRollFeeder
			};
		}
		private static uint GetPieceFlag()
		{
			uint flag = default(uint);
			// BAがフラグたち
			flag |= 0 | 0 | 1 << 2;
			return flag;
		}
	}
}
