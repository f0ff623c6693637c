/*
 * Represents a canvas object that owns one IFigure, either a path or an image, and pushes its own
 * properties into that figure whenever an element changes. The public constructors build the
 * figure through FigureBuilder, add it to the canvas only when needMessage is set, and then
 * initialize from path segments or image data. Selection state lives in the manager's
 * SelectionManager rather than in the object. Locking, updating and removal also keep the
 * SelectionManager and the text editor consistent with this object.
 */
using System.Collections.Generic;

namespace ScanCanvas.Figure
{
   public class FreeForm : BaseFreeForm
   {
      /// <summary>
      /// Computed on every read from the SelectionManager; there is no stored selection flag to
      /// keep in sync.
      /// </summary>
      public override bool Selected
      {
         get
         {
            return Manager.SelectionManager.IsSelected( this );
         }
      }

      /// <summary>
      /// base.SetLocked runs first because the check below reads the Locked property it sets.
      /// Locking also ends text editing when this form is the one being edited and removes it from
      /// the selection.
      /// </summary>
      protected override void SetLocked( bool locked )
      {
         base.SetLocked( locked );

         if ( Figure != null )
         {
            Figure.Locked = locked;
         }

         if ( Locked )
         {
            if ( Manager.TextObjectCanvasManager.FreeForm == this )
            {
               Manager.TextObjectCanvasManager.EndTextEdit();
            }

            Manager.SelectionManager.Deselect( new IScanCanvasObject[] { this } );
         }
      }

      public override bool IsFreeForm()
      {
         return true;
      }

      public override IFreeForm AsFreeForm()
      {
         return this;
      }

      public override IFigure GetFigure()
      {
         return Figure;
      }

      /// <summary>
      /// Posts a create message only when needMessage is set. Clone uses this constructor, so a
      /// clone gets no newly built figure here and relies on Assign for its state.
      /// </summary>
      protected FreeForm( IManager manager, bool needMessage )
         : base( manager, needMessage )
      {

         if ( needMessage )
         {
            Manager.MessageCenter.Send( new Messages.SCObjectMessage_Create( this ) );
         }
      }

      public FreeForm( IManager manager, bool needMessage, PathSegmentCollections figures )
         : this( manager, needMessage )
      {
         // SVGタグに必要なデータ
         IFigure item = manager.FigureBuilder.Build( FigureType.path, "" );
         // When needMessage is false the figure is built and attached but not added to the
         // CanvasManager.
         if ( needMessage )
         {
            manager.CanvasManager.Add( item );
         }
         SetFigure( item );

         // The figure has to be set before Initialize so the segments can be applied to it.
         Initialize( figures );
      }

      public FreeForm( IManager manager, bool needMessage, string base64Image )
         : this( manager, needMessage )
      {
         IFigure item = manager.FigureBuilder.Build( FigureType.image, base64Image );
         if ( needMessage )
         {
            manager.CanvasManager.Add( item );
         }
         SetFigure( item );

         InitializeImage();
      }

      /// <summary>
      /// Builds through the protected constructor with the given manager, then copies this object's
      /// state with Assign.
      /// </summary>
      public override IScanCanvasObject Clone( IManager manager, bool needMessage )
      {
         FreeForm clone = new FreeForm( manager, needMessage );
         clone.Assign( this );
         return clone;
      }

      /// <summary>
      /// A null figure is ignored. The back-reference OwnerForm is set only after base.SetFigure
      /// has accepted it.
      /// </summary>
      public override void SetFigure( IFigure figure )
      {
         if ( figure != null )
         {
            base.SetFigure( figure );
            figure.OwnerForm = this;
         }
      }

      /// <summary>
      /// PreUpdateFigure always runs, even when there is no figure or an update is in progress. In
      /// those two cases the method returns before base.UpdateFigure, so nothing further is handled
      /// for that call.
      /// </summary>
      protected override void UpdateFigure( UpdateElement element, bool postMessage, ChangePropOperation op )
      {
         base.PreUpdateFigure();

         if ( Figure == null )
         {
            return;
         }
         if ( IsUpdating )
         {
            return;
         }
         switch ( element )
         {
            case UpdateElement.visible:
               Figure.Visible = Visible;
               break;
            case UpdateElement.look:
               Figure.StrokeColor = StrokeColor;
               Figure.StrokeThickness = StrokeThickness;
               Figure.FillColor = FillColor;
               // Images get colors and thickness but no dash pattern.
               if ( !Figure.IsImage )
               {
                  Figure.StrokeDashArray = ToStrokeDashArray( LineProp.Line );
               }
               UpdatePerforating();
               break;
            case UpdateElement.selected:
               Manager.SelectionManager.Select( this );
               break;

            case UpdateElement.point:
            case UpdateElement.angle:
               // Text objects fill with NonZero and all other shapes with EvenOdd, so for the
               // other shapes overlapping subpaths leave holes.
               ScanCanvas.Geometry.FillRule fillRule = IsTextObject ? ScanCanvas.Geometry.FillRule.NonZero : ScanCanvas.Geometry.FillRule.EvenOdd;
               // Path figures rebuild their geometry from GetPathData; image figures instead
               // reposition themselves from the angle and the frame center.
               if ( !Figure.IsImage )
               {
                  ScanCanvas.Geometry.PathGeometry pathGeo = GetPathData();
                  Figure.SetGeometryData( pathGeo, fillRule );
                  UpdatePerforating();
               }
               if ( Figure.IsImage )
               {
                  Figure.UpdateToActualFigure( Angle, this.Frame.GetCenterPoint(), this );
               }
               break;
            case UpdateElement.locked:
               Manager.SelectionManager.Deselect( new IScanCanvasObject[] { this } );
               break;
         }

         base.UpdateFigure( element, postMessage, op );

      }

      /// <summary>
      /// A solid line yields null, meaning no dashes; every other line type takes its lengths from
      /// LineProperty.DashedLineLength.
      /// </summary>
      internal static double[] ToStrokeDashArray(LineProperty.LineType line)
      {
         if ( line == LineProperty.LineType.line )
         {
            return null;
         }
         return LineProperty.DashedLineLength( line );
      }


      /// <summary>
      /// Deselects the object and detaches it from any container before the base removal runs.
      /// </summary>
      public override void Remove()
      {
         Manager.SelectionManager.Deselect( new IScanCanvasObject[] { this } );
         Manager.FindContainer( this )?.Remove( this );
         base.Remove();
      }

      /// <summary>
      /// Skips the deselect and container detach that Remove performs and goes straight to the base
      /// removal.
      /// </summary>
      public override void FastRemove()
      {
         base.Remove();
      }

   }
}
