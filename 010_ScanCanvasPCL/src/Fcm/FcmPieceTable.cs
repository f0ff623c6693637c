/*
 * Wraps the parsed piece table as a read-only list of FcmPieceSection in file order. The three
 * Include properties are computed on each read and are true when at least one piece has the flag,
 * so an empty table gives false for all three.
 */
using System.Collections.ObjectModel;
using System.Linq;

namespace ScanCanvas.Fcm
{
    public class FcmPieceTable
    {
        public ReadOnlyCollection<FcmPieceSection> Piece { get; }

        public bool IncludeRhinestone
        {
            get
            {
                return this.Piece.Any(piece => piece.IncludeRhinestone);
            }
        }

        public bool IncludePerforating
        {
            get
            {
                return this.Piece.Any(piece => piece.IncludePerforating);
            }
        }

        public bool IncludeNeedAdjustPosition
        {
            get
            {
                return this.Piece.Any(piece => piece.IncludeNeedAdjustPosition);
            }
        }

        public FcmPieceTable(Fcmcore.LoadFcmData.PieceTableHeaderSection sec)
        {
            this.Piece = new ReadOnlyCollection<FcmPieceSection>(
                sec.PieceHeaderSections
                .Select(section => new FcmPieceSection(section))
                .ToList());
        }
    }
}
