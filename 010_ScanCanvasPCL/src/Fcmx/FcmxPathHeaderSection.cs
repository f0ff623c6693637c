/*
 * Describes a path's header flags (cut/draw type, open or closed, rhinestone, face painting and
 * scanner position correction). It turns them into 0/1 integer properties or an XML header, and it
 * builds them from the binary header. OpenOrClosePath is inverted relative to its name: 1 means
 * open and 0 means closed. FcmPathHeaderSectionByteSize separately sizes the line and point tables
 * at 8 bytes per entry.
 */
using ScanCanvas.Fcm;
using ScanCanvas.Figure;
using CutDrawType = ScanCanvas.Figure.LineProperty.CutDrawType;

namespace ScanCanvas.Fcmx
{
	/// <summary>
	/// Example: 3 lines and 10 points give 24 and 80 bytes.
	/// </summary>
	public class FcmPathHeaderSectionByteSize
	{
		public FcmPathHeaderSectionByteSize(int lineCount, int pointsCount)
		{
			this.LineCount = lineCount;
			this.PointsCount = pointsCount;
		}
		public int LineCount { get; }
		public int PointsCount { get; }
		public int LineCountByteSize
		{
			get
			{
				return this.LineCount * 8;
			}
		}
		public int PointsCountByteSize
		{
			get
			{
				return this.PointsCount * 8;
			}
		}
	}

	public class FcmxPathHeaderSection
	{
		/// <summary>
		/// 0 for a closed path and 1 for an open one, as set by GetOpenOrClosePath; IsClosePath
		/// turns it back into a bool.
		/// </summary>
		public int OpenOrClosePath { get; }
		public int PathToCut
		{
			get
			{
				return GetPathToCut(CutDrawType);
			}
		}
		public int PathToDraw
		{
			get
			{
				return GetPathToDraw(CutDrawType);
			}
		}
		/// <summary>
		/// Fixed at 1 whatever the constructor receives.
		/// </summary>
		public int TargetSeamAllowance
		{
			get
			{
				return 1;
			}
		}
		public int Rhinestone { get; }
		public int PaintTheFaceWhenDrawing { get; }
		static bool IsTransparency(bool paintTheFaceWhenDrawing)
		{
			return !paintTheFaceWhenDrawing;
		}
		public int CorrectionByScannerCorrectionValue { get; }
		public int AddAdditionalLineAtDraw
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Null means the path is neither cut nor drawn; PathToCut and PathToDraw both return 0 in
		/// that case.
		/// </summary>
		public CutDrawType? CutDrawType { get; }
		public bool IsClosePath
		{
			get
			{
				return this.OpenOrClosePath == 0;
			}
		}

		public FcmxPathHeaderSection(CutDrawType? cutDrawType, bool isClosePath, bool rhinestone, bool paintTheFaceWhenDrawing, bool needAdjustPosition = false)
		{
			this.CutDrawType = cutDrawType;
			this.OpenOrClosePath = GetOpenOrClosePath(isClosePath);
			this.Rhinestone = rhinestone ? 1 : 0;
			this.PaintTheFaceWhenDrawing = paintTheFaceWhenDrawing ? 1 : 0;
			this.CorrectionByScannerCorrectionValue = needAdjustPosition ? 1 : 0;
		}
		/// <summary>
		/// Builds the XML header directly from the arguments without creating an instance. Draw
		/// maps to Line and Perforating maps to Pofo; a type not listed leaves CutDraw at its
		/// default value.
		/// </summary>
		public static Fcmxcore.PathHeaderSection ToXml(CutDrawType? cutDrawType, bool isClosePath, bool rhinestone, bool paintTheFaceWhenDrawing, bool needAdjustPosition = false)
		{
			var pathHeader = new Fcmxcore.PathHeaderSection();
			if (!cutDrawType.HasValue)
			{
				pathHeader.CutDraw = Fcmxcore.PathHeaderSection.CutDrawType.None;
			}
			else
			{
				switch (cutDrawType.Value)
				{
					case ScanCanvas.Figure.LineProperty.CutDrawType.Cut:
						pathHeader.CutDraw = Fcmxcore.PathHeaderSection.CutDrawType.Cut;
						break;
					case ScanCanvas.Figure.LineProperty.CutDrawType.Draw:
						pathHeader.CutDraw = Fcmxcore.PathHeaderSection.CutDrawType.Line;
						break;
					case ScanCanvas.Figure.LineProperty.CutDrawType.Emboss:
						pathHeader.CutDraw = Fcmxcore.PathHeaderSection.CutDrawType.Emboss;
						break;
					case ScanCanvas.Figure.LineProperty.CutDrawType.Foil:
						pathHeader.CutDraw = Fcmxcore.PathHeaderSection.CutDrawType.Foil;
						break;
					case ScanCanvas.Figure.LineProperty.CutDrawType.Perforating:
						pathHeader.CutDraw = Fcmxcore.PathHeaderSection.CutDrawType.Pofo;
						break;
					case ScanCanvas.Figure.LineProperty.CutDrawType.Guide:
						pathHeader.CutDraw = Fcmxcore.PathHeaderSection.CutDrawType.Guide;
						break;
					default:
						break;
				}
			}
			pathHeader.Closed = isClosePath;
			pathHeader.Rhinestone = rhinestone;
			pathHeader.PaintTheFaceWhenDrawing = paintTheFaceWhenDrawing;
			pathHeader.CorrectionByScannerCorrectionValue = needAdjustPosition;
			return pathHeader;
		}
		public static FcmxPathHeaderSection FromFcm(FcmPathHeaderSection pathHeader)
		{
			// The binary header's OpenOrClosePath flag is negated to get isClosePath, and scanner
			// correction is always set to false.
			return new FcmxPathHeaderSection(GetCutDrawType(pathHeader), !pathHeader.OpenOrClosePath, pathHeader.Rhinestone, pathHeader.PaintTheFaceWhenDrawing, false);
		}
		/// <summary>
		/// Flags are tested in the order Cut, Emboss, Foil, Perforating, so the first one set wins;
		/// with none set, the result is Draw. This method never yields Guide or null.
		/// </summary>
		private static CutDrawType GetCutDrawType(FcmPathHeaderSection pathHeader)
		{
			CutDrawType cutDrawType = ScanCanvas.Figure.LineProperty.CutDrawType.Draw;
			if (pathHeader.PathToCut)
			{
				cutDrawType = ScanCanvas.Figure.LineProperty.CutDrawType.Cut;
			}
			else if (pathHeader.IsEmboss)
			{
				cutDrawType = ScanCanvas.Figure.LineProperty.CutDrawType.Emboss;
			}
			else if (pathHeader.IsFoil)
			{
				cutDrawType = ScanCanvas.Figure.LineProperty.CutDrawType.Foil;
			}
			else if (pathHeader.IsPerforating)
			{
				cutDrawType = ScanCanvas.Figure.LineProperty.CutDrawType.Perforating;
			}
			return cutDrawType;
		}
		/// <summary>
		/// 1 only for Draw; null or any other type gives 0.
		/// </summary>
		private static int GetPathToDraw(CutDrawType? cutDrawType)
		{
			if (cutDrawType == null)
			{
				return 0;
			}
			if (cutDrawType != null && cutDrawType == ScanCanvas.Figure.LineProperty.CutDrawType.Draw)
			{
				{
					return 1;
				}
			}
			return 0;
		}
		/// <summary>
		/// 1 only for Cut; null or any other type gives 0.
		/// </summary>
		private static int GetPathToCut(CutDrawType? cutDrawType)
		{
			if (cutDrawType == null)
			{
				return 0;
			}
			if (cutDrawType != null && cutDrawType == ScanCanvas.Figure.LineProperty.CutDrawType.Cut)
			{
				{
					return 1;
				}
			}
			return 0;
		}
		/// <summary>
		/// Example: an open path gives 1 and a closed path gives 0.
		/// </summary>
		private static int GetOpenOrClosePath(bool isClosePath)
		{
			if (!isClosePath)
			{
				{
					return 1;
				}
			}
			return 0;
		}
	}
}
