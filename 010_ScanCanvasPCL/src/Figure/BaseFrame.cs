/*
 * Relays mouse events from the handles of a selection frame (selection points, move area, rotation
 * point and path-fitting points) to subscribers, and supplies static geometry helpers for the
 * frame. GetPathGeometry builds a closed four-line rectangle path from bounds and rotates it about
 * the bounds center. GetRotatedRationPoint places the rotation handle in display coordinates.
 * GetRotatedBounds reads corner points back out of such a path, so it depends on the segment order
 * that GetPathGeometry produces.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Figure
{
   public class BaseFrame
   {
      #region event

      /// <summary>
      /// Selection-point events; the move-area, rotation-point and path-fitting-point groups below
      /// follow the same pattern of four events with one raiser each.
      /// </summary>
      public event SCSelectionFramePointMouseEventHandler SelectionPointMouseDown;
      public event SCSelectionFramePointMouseEventHandler SelectionPointMouseLeftButtonUp;
      public event SCSelectionFramePointMouseEventHandler SelectionPointMouseRightButtonDown;
      public event SCSelectionFramePointMouseEventHandler SelectionPointMouseRightButtonUp;
      /// <summary>
      /// Each On* raiser invokes its event only when at least one handler is attached, passing
      /// sender and args through unchanged; with no subscriber the call does nothing.
      /// </summary>
      public void OnSelectionPointMouseDown(object sender, SCSelectionFramePointMouseEventArgs e)
      {
         if (SelectionPointMouseDown != null)
            SelectionPointMouseDown(sender, e);
      }
      public void OnSelectionPointMouseLeftButtonUp(object sender, SCSelectionFramePointMouseEventArgs e)
      {
         if (SelectionPointMouseLeftButtonUp != null)
            SelectionPointMouseLeftButtonUp(sender, e);
      }
      public void OnSelectionPointMouseRightButtonDown(object sender, SCSelectionFramePointMouseEventArgs e)
      {
         if (SelectionPointMouseRightButtonDown != null)
            SelectionPointMouseRightButtonDown(sender, e);
      }
      public void OnSelectionPointMouseRightButtonUp(object sender, SCSelectionFramePointMouseEventArgs e)
      {
         if (SelectionPointMouseRightButtonUp != null)
            SelectionPointMouseRightButtonUp(sender, e);
      }

      public event SCSelectionFrameMoveAreaMouseEventHandler MoveAreaMouseDown;
      public event SCSelectionFrameMoveAreaMouseEventHandler MoveAreaMouseLeftButtonUp;
      public event SCSelectionFrameMoveAreaMouseEventHandler MoveAreaMouseRightButtonDown;
      public event SCSelectionFrameMoveAreaMouseEventHandler MoveAreaMouseRightButtonUp;
      public void OnMoveAreaMouseDown(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
      {
         if (MoveAreaMouseDown != null)
            MoveAreaMouseDown(sender, e);
      }
      /// <summary>
      /// Raises MoveAreaMouseLeftButtonUp, despite the spelling of the method name.
      /// </summary>
      public void OnMoveAreaMouseLftButtonUp(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
      {
         if (MoveAreaMouseLeftButtonUp != null)
            MoveAreaMouseLeftButtonUp(sender, e);
      }
      public void OnMoveAreaMouseRightButtonDown(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
      {
         if (MoveAreaMouseRightButtonDown != null)
            MoveAreaMouseRightButtonDown(sender, e);
      }
      public void OnMoveAreaMouseRightButtonUp(object sender, SCSelectionFrameMoveAreaMouseEventArgs e)
      {
         if (MoveAreaMouseRightButtonUp != null)
            MoveAreaMouseRightButtonUp(sender, e);
      }

      public event SCSelectionFrameRotationPointMouseEventHandler RotationPointMouseDown;
      public event SCSelectionFrameRotationPointMouseEventHandler RotationPointMouseLeftButtonUp;
      public event SCSelectionFrameRotationPointMouseEventHandler RotationPointMouseRightButtonDown;
      public event SCSelectionFrameRotationPointMouseEventHandler RotationPointMouseRightButtonUp;
      public void OnRotationPointMouseDown(object sender, SCSelectionFrameRotationPointMouseEventArgs e)
      {
         if (RotationPointMouseDown != null)
            RotationPointMouseDown(sender, e);
      }
      public void OnRotationPointMouseLeftButtonUp(object sender, SCSelectionFrameRotationPointMouseEventArgs e)
      {
         if (RotationPointMouseLeftButtonUp != null)
            RotationPointMouseLeftButtonUp(sender, e);
      }
      public void OnRotationPointMouseRightButtonDown(object sender, SCSelectionFrameRotationPointMouseEventArgs e)
      {
         if (RotationPointMouseRightButtonDown != null)
            RotationPointMouseRightButtonDown(sender, e);
      }
      public void OnRotationPointMouseRightButtonUp(object sender, SCSelectionFrameRotationPointMouseEventArgs e)
      {
         if (RotationPointMouseRightButtonUp != null)
            RotationPointMouseRightButtonUp(sender, e);
      }

      public event SCSelectionFramePathFittingPointMouseEventHandler PathFittingPointMouseDown;
      public event SCSelectionFramePathFittingPointMouseEventHandler PathFittingPointMouseLeftButtonUp;
      public event SCSelectionFramePathFittingPointMouseEventHandler PathFittingPointMouseRightButtonDown;
      public event SCSelectionFramePathFittingPointMouseEventHandler PathFittingPointMouseRightButtonUp;
      public void OnPathFittingPointMouseDown(object sender, SCSelectionFramePathFittingPointMouseEventArgs e)
      {
         if (PathFittingPointMouseDown != null)
            PathFittingPointMouseDown(sender, e);
      }
      public void OnPathFittingPointMouseLeftButtonUp(object sender, SCSelectionFramePathFittingPointMouseEventArgs e)
      {
         if (PathFittingPointMouseLeftButtonUp != null)
            PathFittingPointMouseLeftButtonUp(sender, e);
      }
      public void OnPathFittingPointMouseRightButtonDown(object sender, SCSelectionFramePathFittingPointMouseEventArgs e)
      {
         if (PathFittingPointMouseRightButtonDown != null)
            PathFittingPointMouseRightButtonDown(sender, e);
      }
      public void OnPathFittingPointMouseRightButtonUp(object sender, SCSelectionFramePathFittingPointMouseEventArgs e)
      {
         if (PathFittingPointMouseRightButtonUp != null)
            PathFittingPointMouseRightButtonUp(sender, e);
      }

      #endregion

      #region private

      /// <summary>
      /// Builds a closed figure of four Line segments in the order top edge, right edge, bottom
      /// edge, left edge, and attaches a RotateTransform when the angle is not a whole turn.
      /// </summary>
      public static ScanCanvas.Geometry.PathGeometry GetPathGeometry(ScanCanvas.Structures.Rect bounds, double angle)
      {
         // The center is taken before any widening below; the widening is symmetric, so it would
         // give the same center anyway.
         ScanCanvas.Structures.DoublePoint center = bounds.CenterPoint;
         // Width, Heightが0の場合はTransform処理不能になる。
         // （CanvasViewMatrix(0, 0)での座標変換に原因）
         if (bounds.Width == 0.0)
         {
            // A zero-width rect is widened by 0.1 on each side, e.g. Left = Right = 5 becomes
            // 4.9..5.1 (width 0.2), so the later transform has a non-degenerate size.
            bounds.Left -= 0.1;
            bounds.Right += 0.1;
         }
         if (bounds.Height == 0.0)
         {
            // Same widening for a zero height: Top and Bottom move 0.1 apart in each direction.
            bounds.Top -= 0.1;
            bounds.Bottom += 0.1;
         }
         ScanCanvas.Geometry.PathGeometry pathGeometry = new ScanCanvas.Geometry.PathGeometry(
            new ScanCanvas.Geometry.PathFigure[]
            {  new ScanCanvas.Geometry.PathFigure(
                  new Line[]{ new Line(bounds.TopLeft, bounds.TopRight),
                              new Line(bounds.TopRight, bounds.BottomRight),
                              new Line(bounds.BottomRight, bounds.BottomLeft),
                              new Line(bounds.BottomLeft, bounds.TopLeft)},
                  true)});
         // Angles that are multiples of 360 (0, 360, -720) get no transform; any other angle, e.g.
         // 450, rotates by that value about the original center.
         if (angle % 360 != 0)
            pathGeometry.Transform = new ScanCanvas.Geometry.RotateTransform(angle, center.X, center.Y);
         return pathGeometry;
      }

      /// <summary>
      /// 回転ハンドルの中心(表示倍率を掛けた座標。上辺中央から上へ離し、図形の角度で回す)
      /// </summary>
      public static ScanCanvas.Structures.DoublePoint GetRotatedRationPoint(ScanCanvas.Structures.Rect bounds, double angle, double scale)
      {
         // The top center is scaled first and RotationPointTop is added after scaling, so the
         // handle offset stays the same at any zoom; e.g. TopCenter (10, 20) at scale 2 gives (20,
         // 40 + RotationPointTop).
         var top = new ScanCanvas.Structures.DoublePoint(bounds.TopCenter.X * scale, bounds.TopCenter.Y * scale + ScanCanvas.Selection.SelectionFrameCoordinate.RotationPointTop);
         // The point is rotated by the frame angle about the scaled center, so the handle turns
         // with the figure.
         return top.RotateAround(angle, new ScanCanvas.Structures.DoublePoint(bounds.CenterPoint.X * scale, bounds.CenterPoint.Y * scale));
      }

      /// <summary>
      /// Takes the start of segment 0 and the end points of segments 0, 1 and 2 of the first
      /// figure. A path with fewer than three segments, or with non-Line segments, fails the index
      /// or cast. The points are read straight from the segments; the geometry's Transform is not
      /// applied in this method.
      /// </summary>
      public static RotatedRect GetRotatedBounds(ScanCanvas.Geometry.PathGeometry geomerty)
      {
         ScanCanvas.Geometry.PathFigure figure = geomerty.Figures[0];
         ScanCanvas.Structures.DoublePoint topLeft = figure.Segments[0].StartPoint;
         ScanCanvas.Structures.DoublePoint topRight = ((Line)figure.Segments[0]).EndPoint;
         ScanCanvas.Structures.DoublePoint bottomLeft = ((Line)figure.Segments[1]).EndPoint;
         ScanCanvas.Structures.DoublePoint bottomRight = ((Line)figure.Segments[2]).EndPoint;

         return new RotatedRect(topLeft, topRight, bottomRight, bottomLeft);
      }

      #endregion
   }

}
