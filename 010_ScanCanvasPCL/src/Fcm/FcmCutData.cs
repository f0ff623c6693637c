/*
 * Wraps a loaded file's cut-data header section and piece-table header section in read-side
 * objects. The constructor builds both wrappers from the two sections. The three Include flags
 * only forward to the piece table. FcmCutDataHeader copies the sheet id, cut-area size, seam
 * allowance and alignment-mark fields from its section once, in its constructor.
 */
using Fcmcore;
using static Fcmcore.LoadFcmData;

namespace ScanCanvas.Fcm {
	public class FcmCutData {
		public FcmCutDataHeader CutDataHeader { get; }

		public FcmPieceTable PieceTable { get; }

		public FcmCutData(CutDataHeaderSection cutDataHeaderSection, PieceTableHeaderSection pieceTableHeader) {
			CutDataHeader = new FcmCutDataHeader(cutDataHeaderSection);
			PieceTable = new FcmPieceTable(pieceTableHeader);
		}
		/// <summary>
		/// These flags read through PieceTable, which the constructor assigns, so they are valid on
		/// any constructed instance.
		/// </summary>
		public bool IncludeRhinestone => PieceTable.IncludeRhinestone;
		public bool IncludePerforating => PieceTable.IncludePerforating;
		public bool IncludeNeedAdjustPosition => PieceTable.IncludeNeedAdjustPosition;
	}

	public class FcmCutDataHeader {
		public uint SheetId { get; }
		public uint SheetWith { get; }
		public uint SheetHeight { get; }
		public uint SeamAllowanceWidth { get; }

		public bool AlignMarkNeeded { get; set; }
		public uint AlignFlag { get; set; }
		public uint AlignMarkCount { get; set; }
		public int AlignMark1X { get; set; }
		public int AlignMark1Y { get; set; }
		public int AlignMark2X { get; set; }
		public int AlignMark2Y { get; set; }
		public int AlignMark3X { get; set; }
		public int AlignMark3Y { get; set; }
		public int AlignMark4X { get; set; }
		public int AlignMark4Y { get; set; }

		public FcmCutDataHeader(CutDataHeaderSection sec) {
			SheetId = sec.CuttingMatId;
			// Sheet width and height are taken from the section's cut-area size.
			SheetWith = sec.CutAreaWidth;
			SheetHeight = sec.CutAreaHeight;
			SeamAllowanceWidth = sec.SeamAllowanceWidth;

			// Alignment values stay settable after construction, so later changes to them are not
			// reflected back in the source section.
			AlignMarkNeeded = sec.AlignMarkNeeded;
			AlignFlag = sec.AlignFlag;
			AlignMark1X = sec.AlignMark1X;
			AlignMark1Y = sec.AlignMark1Y;
			AlignMark2X = sec.AlignMark2X;
			AlignMark2Y = sec.AlignMark2Y;
			AlignMark3X = sec.AlignMark3X;
			AlignMark3Y = sec.AlignMark3Y;
			AlignMark4X = sec.AlignMark4X;
			AlignMark4Y = sec.AlignMark4Y;
		}
	}
}
