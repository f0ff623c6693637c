/*
 * Declares managed entry points into the native ShapeEngineC library, using the C calling
 * convention. The first three functions trace an encoded image, optionally limited by a mask
 * rectangle, a mask point outline or a second mask image, into trace regions and preview data. The
 * rest place rhinestone points along or inside Bezier paths. Each function hands its results back
 * by writing into structs passed by reference and returns an int.
 */
using MathNet.Numerics.LinearAlgebra.Double;
using System.Runtime.InteropServices;

namespace ScanCanvas.Figure.UnionDivide
{
	/// <summary>
	/// Only static extern declarations, so callers use the type directly and never create an
	/// instance.
	/// </summary>
	public class WrapShapeEngineC
	{
		/// <summary>
		/// Passes the encoded image bytes as a pointer, with their count given separately in
		/// imageByteNum. By default each C# bool is marshalled as a 4-byte Win32 BOOL, so the
		/// native side must declare it that way.
		/// </summary>
		[DllImport("ShapeEngineC", CallingConvention = CallingConvention.Cdecl)]
		public static extern int ImageTrace(
			byte[]			imageFileBin,
			int				imageByteNum,
			int				input_w,
			int				input_h,
			int				mask_x,
			int				mask_y,
			int				mask_w,
			int				mask_h,
			float			image_hdpi,
			float			image_vdpi,
			bool			m_IsRemoveBG,
			int				type,
			int				cluster_count,
			ref int			iErrCode,
			ref TraceRegionsSet	TraceRegion,
			ref PreviewData TrecePreview,
			bool			preview,
			bool			IsPng
			);

		/// <summary>
		/// BasicMaskPoint is passed by value, unlike the ref region and preview structs. Whether
		/// the result is empty is written back into the ref bool.
		/// </summary>
		[DllImport("ShapeEngineC", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FineObjectTrace(
			byte[]		imageFileBin,
			int			imageByteNum,
			int			imageHeight,
			int			imageWidth,
			float		image_hdpi,
			float		image_wdpi,
			GEO_TR_FPointArray		BasicMaskPoint,
			bool		preview,
			ref TraceRegionsSet	TraceRegion,
			ref PreviewData previewData,
			bool		donut,
			int			smoothingLevel,
			ref bool	empty
			);

		/// <summary>
		/// Takes the mask as a second byte array with its own byte count instead of relying only on
		/// the point outline.
		/// </summary>
		[DllImport("ShapeEngineC", CallingConvention = CallingConvention.Cdecl)]
		public static extern int FineObjectTraceAdv(
			byte[]		imageFileBin,
			byte[]		maskFileBin,
			int			imageByteNum,
			int			maskByteNum,
			int			imageHeight,
			int			imageWidth,
			float		image_hdpi,
			float		image_wdpi,
			GEO_TR_FPointArray BasicMaskPoint,
			bool		preview,
			ref TraceRegionsSet	TraceRegion,
			ref PreviewData previewData,
			bool		donut,
			int			smoothingLevel,
			ref bool	empty
			);

        /// <summary>
        /// Takes the Bezier paths by reference and writes the placed stone centres into
        /// RSPointArray.
        /// </summary>
        [DllImport("ShapeEngineC", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ArrangeRhinestoneAlongPath(
            ref GEO_TR_FPointArrayArray BezierPaths,

            double dRhinestoneSize,
            double dSpacing,
            ref GEO_TR_FPointArray RSPointArray
            );

        /// <summary>
        /// Passes bOutward as an int, not a bool, so the native side gets a plain integer flag.
        /// </summary>
        [DllImport("ShapeEngineC", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ArrangeRhinestoneByLatticeFill(
            ref GEO_TR_FPointArrayArray BezierPaths,
            double	dOffsetSpace,
            int		bOutward,

            double dRhinestoneSize,
            double dXSpacing,
            double dYSpacing,
            double dDirAngle,
            double dSlantAngle,

            ref GEO_TR_FPoint pBasePoint,

            ref GEO_TR_FPointArray RSPointArray
            );

        /// <summary>
        /// Unlike the lattice and fit fills, takes no angle and no base point.
        /// </summary>
        [DllImport("ShapeEngineC", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ArrangeRhinestoneByContourFill(
            ref GEO_TR_FPointArrayArray BezierPaths,
            double	dOffsetSpace,
            int		bOutward,

            double dRhinestoneSize,
            double dXSpacing,
            double dYSpacing,

            ref GEO_TR_FPointArray RSPointArray
            );

        /// <summary>
        /// nStep and dStartAngle are passed through to the native circle layout, and pBasePoint
        /// goes by reference.
        /// </summary>
        [DllImport("ShapeEngineC", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ArrangeRhinestoneByConcentricCircleFill(
            ref GEO_TR_FPointArrayArray BezierPaths,
            double	dOffsetSpace,
            int		bOutward,

            double dRhinestoneSize,
            double dSpacing,
            int nStep,
            double dStartAngle,

            ref GEO_TR_FPoint pBasePoint,

            ref GEO_TR_FPointArray RSPointArray
            );

        /// <summary>
        /// Has the same parameters as the lattice fill except that there is no slant angle.
        /// </summary>
        [DllImport("ShapeEngineC", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ArrangeRhinestoneByFitFill(
            ref GEO_TR_FPointArrayArray BezierPaths,
            double	dOffsetSpace,
            int		bOutward,

            double dRhinestoneSize,
            double dXSpacing,
            double dYSpacing,
            double dDirAngle,

            ref GEO_TR_FPoint pBasePoint,

            ref GEO_TR_FPointArray RSPointArray
            );
	}

}
