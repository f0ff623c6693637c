/*
 * Wraps a parsed piece: its header, every path in file order, and three flags that record whether
 * any path is perforating, is a rhinestone path, or needs position adjustment by the scanner
 * correction value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ScanCanvas.Fcm
{
    public class FcmPieceSection
    {
        public FcmPieceHeader PieceHeader { get; }
        public ReadOnlyCollection<FcmPathSection> Paths { get; }

        public bool IncludeRhinestone { get; internal set; }
        public bool IncludePerforating { get; internal set; }
        public bool IncludeNeedAdjustPosition { get; internal set; }

        public FcmPieceSection(Fcmcore.LoadFcmData.PieceTableHeaderSection.PieceHeaderSection sec)
        {
            this.PieceHeader = new FcmPieceHeader(sec);
            var paths = new List<FcmPathSection>();
            foreach (var p in sec.PathHeaderSections)
            {
                var section = new FcmPathSection(p);
                paths.Add(section);
                // The checks are exclusive per path. A perforating path sets only
                // IncludePerforating even if it is also marked as rhinestone, and a rhinestone
                // path does not set IncludeNeedAdjustPosition. The flags only turn on, so one
                // matching path is enough.
                if (section.PathHeader.IsPerforating)
                {
                    this.IncludePerforating = true;
                }
                else if (section.PathHeader.Rhinestone)
                {
                    this.IncludeRhinestone = true;
                }
                else if (section.PathHeader.CorrectionByScannerCorrectionValue)
                {
                    this.IncludeNeedAdjustPosition = true;
                }
            }
            this.Paths = new ReadOnlyCollection<FcmPathSection>(paths);
        }
    }
}
