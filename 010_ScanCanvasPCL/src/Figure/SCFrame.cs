/*
 * Adapts a BaseFreeForm to SCObjectFrame by forwarding the angle, bounds and both change flags to
 * that form. The cached frame geometry therefore follows the form's own state and dirty flags.
 */
namespace ScanCanvas.Figure
{
   public class Frame : SCObjectFrame
   {
      BaseFreeForm freeForm;

      public Frame(BaseFreeForm freeForm)
      {
         this.freeForm = freeForm;
      }

      protected override double GetAngle()
      {
         return freeForm.Angle;
      }

      public override ScanCanvas.Structures.Rect Bounds
      {
         get { return GetBounds(); }
      }

      public override bool IsBoundsChanged
      {
         get { return freeForm.IsBoundsChanged; }
      }

      public override bool IsBoundsForGroupingChanged
      {
         get { return freeForm.IsBoundsForGroupingChanged; }
      }

      /// <summary>
      /// Reads through to the form on every call; nothing is cached here.
      /// </summary>
      public ScanCanvas.Structures.Rect GetBounds()
      {
         return freeForm.GetBounds();
      }
   }
}
