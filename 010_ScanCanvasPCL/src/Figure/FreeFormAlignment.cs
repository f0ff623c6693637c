/*
 * Aligns or evenly spaces a set of canvas objects, moving them with MoveBy in sc units. The
 * constructor computes the union of all the objects' bounds once; Align moves each object's edge
 * or center onto that union and does not recompute it afterwards. Distribute sorts the objects by
 * their center along one axis and lays them out one after another with a given or computed gap.
 * Objects that are neither free forms nor groups have null bounds and are skipped by both.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace ScanCanvas.Figure
{
   public class FreeFormAlignment
   {
      IEnumerable<IScanCanvasObject> freeForms;
      /// <summary>
      /// Union of the bounds, set by CalcRect. It is left unassigned when the list is empty.
      /// </summary>
      ScanCanvas.Structures.Rect rect;

      public FreeFormAlignment( IEnumerable<IScanCanvasObject> freeFormList )
      {
         freeForms = freeFormList;

         CalcRect();
      }

      public void Align( Position pos )
      {
         foreach ( IScanCanvasObject freeForm in freeForms)
         {
            ScanCanvas.Structures.Rect bound = GetBounds( freeForm );
            if ( bound == null ) continue;

            switch ( pos )
            {
               case Position.Left:
                  // The difference between the union edge and the object's own edge moves that
                  // edge onto the union; the other axis is untouched.
                  freeForm.MoveBy( rect.Left - bound.Left, 0, ScanCanvas.Geometry.UnitConverter.Unit.sc );
                  break;
               case Position.Top:
                  freeForm.MoveBy( 0, rect.Top - bound.Top, ScanCanvas.Geometry.UnitConverter.Unit.sc );
                  break;
               case Position.Right:
                  freeForm.MoveBy( rect.Right - bound.Right, 0, ScanCanvas.Geometry.UnitConverter.Unit.sc );
                  break;
               case Position.Bottom:
                  freeForm.MoveBy( 0, rect.Bottom - bound.Bottom, ScanCanvas.Geometry.UnitConverter.Unit.sc );
                  break;
               case Position.CenterX:
                  // Centers are midpoints of the edges, e.g. a union of 0..100 and an object at
                  // 10..30 gives a move of 50 - 20 = 30.
                  freeForm.MoveBy( GetCenterX( rect ) - GetCenterX( bound ), 0, ScanCanvas.Geometry.UnitConverter.Unit.sc );
                  break;
               case Position.CenterY:
                  freeForm.MoveBy( 0, GetCenterY( rect ) - GetCenterY( bound ), ScanCanvas.Geometry.UnitConverter.Unit.sc );
                  break;
               default:
                  break;
            }
         }
      }

      public void Distribute( Position pos, double? spacing )
      {
         // Objects without bounds are dropped here, so the GetLower and GetUpper lambdas below
         // never see a null rect.
         IOrderedEnumerable<IScanCanvasObject> sortedForms = freeForms.Where( freeform => GetBounds( freeform ) != null ).OrderByDescending( GetZIndex );
         Func<IScanCanvasObject, double> GetUpper = null, GetLower = null;
         switch ( pos )
         {
            case Position.Horizontal:
               GetLower = freeform => GetBounds( freeform ).Left;
               GetUpper = freeform => GetBounds( freeform ).Right;
               break;
            case Position.Vertical:
               GetLower = freeform => GetBounds( freeform ).Top;
               GetUpper = freeform => GetBounds( freeform ).Bottom;
               break;
            default:
               return;
         }

         // The key is twice the center, rounded, e.g. Left 10 and Right 30 give 40, so centers
         // within about half a unit tie. LINQ's OrderBy is stable, so ties keep the descending
         // z-order from the earlier sort.
         sortedForms = sortedForms.OrderBy( freeform => Math.Round( GetLower( freeform ) + GetUpper( freeform ) ) );

         if ( !spacing.HasValue )
         {
            // Without a spacing, the first and last objects stay put and the free space is shared.
            // For lefts 0, 50, 100 and widths 20, 30, 10: (100 - 0 - (20 + 30)) / 2 = 25.
            int itemCount = sortedForms.Count() - 1;
            spacing = ( GetLower( sortedForms.Last() ) -
                     GetLower( sortedForms.First() ) -
                     sortedForms.Take( itemCount ).Sum( freeform => GetUpper( freeform ) - GetLower( freeform ) ) ) / itemCount;
         }

         double offset = 0;
         ScanCanvas.Structures.Rect first = GetBounds( sortedForms.First() );
         // Each object's lower edge is moved to the first object's lower edge plus offset. With
         // the numbers above, the objects land at 0, 0 + 20 + 25 = 45, and 45 + 30 + 25 = 100.
         foreach ( IScanCanvasObject obj in sortedForms )
         {
            // Each object's bounds are read before its own move. The sort is buffered when the
            // loop starts, so earlier moves do not reorder the list.
            ScanCanvas.Structures.Rect rect = GetBounds( obj );
            if ( pos == Position.Horizontal )
            {
               obj.MoveBy( first.Left - rect.Left + offset, 0, ScanCanvas.Geometry.UnitConverter.Unit.sc );
               offset += rect.Width;
            }
            else
            {
               obj.MoveBy( 0, first.Top - rect.Top + offset, ScanCanvas.Geometry.UnitConverter.Unit.sc );
               offset += rect.Height;
            }
            offset += spacing.Value;
         }
      }

      static double GetCenterX( ScanCanvas.Structures.Rect rect )
      {
         return ( rect.Left + rect.Right ) / 2;
      }

      static double GetCenterY( ScanCanvas.Structures.Rect rect )
      {
         return ( rect.Top + rect.Bottom ) / 2;
      }

      /// <summary>
      /// Nulls are skipped, and each remaining bound is unioned into a rect that starts from
      /// Rect.Empty().
      /// </summary>
      void CalcRect()
      {
         if ( freeForms.Count() == 0) return;

         ScanCanvas.Structures.Rect calcRect = ScanCanvas.Structures.Rect.Empty();
         foreach ( IScanCanvasObject obj in freeForms )
         {
            ScanCanvas.Structures.Rect bound = GetBounds( obj );

            if ( bound != null )
            {
               calcRect = ScanCanvas.Structures.Rect.Union( calcRect, bound );
            }
         }

         rect = calcRect;
      }


      /// <summary>
      /// Groups sort by their own ZIndex; everything else sorts by its figure's ZIndex.
      /// </summary>
      protected virtual int GetZIndex( IScanCanvasObject obj )
      {
         if ( obj is IGroup )
         {
            return obj.AsGroup().ZIndex;
         }
         return obj.GetFigure().ZIndex;
      }

      /// <summary>
      /// Free forms are checked before groups; anything that is neither returns null, which callers
      /// treat as "skip". The method is virtual so that subclasses can change it.
      /// </summary>
      protected virtual ScanCanvas.Structures.Rect GetBounds( IScanCanvasObject obj )
      {
         IFreeForm freeform = obj.AsFreeForm();
         if ( freeform != null )
         {
            return GetBounds( freeform );
         }

         IGroup group = obj.AsGroup();
         if ( group != null )
         {
            return GetBounds( group );
         }

         return null;
      }

      ScanCanvas.Structures.Rect GetBounds(IFreeForm freeform)
      {
         // Uses the bounds of the actual path geometry, which requires the object to be a
         // BaseFreeForm.
         return ( (BaseFreeForm)freeform ).GetActualPathGeometry().GetBounds();
      }

      ScanCanvas.Structures.Rect GetBounds( IGroup group )
      {
         // Groups use the rect of their frame's rotated bounds.
         return group.ObjFrame.RotatedBounds.Rect;
      }


      public enum Position
      {
         Left,
         /// <summary>
         /// Align handles the six edge and center values; Distribute handles only Horizontal and
         /// Vertical and ignores all others.
         /// </summary>
         Right,
         Top,
         Bottom,
         CenterX,
         CenterY,
         Horizontal,
         Vertical
      }
   }
}
