/*
 * Copies a parsed path header's flags into read-only properties with matching names, so later code
 * can read them without the parser types. FcmPathSection creates one of these for every path.
 * FcmPieceSection reads IsPerforating, Rhinestone and CorrectionByScannerCorrectionValue from it
 * to set its summary flags.
 */
namespace ScanCanvas.Fcm
{
    public class FcmPathHeaderSection
    {
        public bool OpenOrClosePath { get; }
        public bool PathToCut { get; }
        public bool PathToDraw { get; }
        public bool TargetSeamAllowance { get; }
        public bool Rhinestone { get; }
        public bool PaintTheFaceWhenDrawing { get; }
        public bool CorrectionByScannerCorrectionValue { get; }
        public bool AddAdditionalLineAtDraw { get; }
        public bool IsPerforating { get; }
        public bool IsOnlyForDraw { get; }
        public bool IsEmboss { get; }
        public bool IsFoil { get; }

        public FcmPathHeaderSection(Fcmcore.LoadFcmData.PieceTableHeaderSection.PieceHeaderSection.PathHeaderSection sec)
        {
            this.OpenOrClosePath = sec.OpenOrClosePath;
            this.PathToCut = sec.PathToCut;
            this.PathToDraw = sec.PathToDraw;
            this.TargetSeamAllowance = sec.TargetSeamAllowance;
            this.Rhinestone = sec.Rhinestone;
            this.PaintTheFaceWhenDrawing = sec.PaintTheFaceWhenDrawing;
            this.CorrectionByScannerCorrectionValue = sec.CorrectionByScannerCorrectionValue;
            this.AddAdditionalLineAtDraw = sec.AddAdditionalLineAtDraw;
            this.IsPerforating = sec.IsPerforating;
            this.IsOnlyForDraw = sec.IsOnlyForDraw;
            this.IsEmboss = sec.IsEmboss;
            this.IsFoil = sec.IsFoil;
        }
    }
}
