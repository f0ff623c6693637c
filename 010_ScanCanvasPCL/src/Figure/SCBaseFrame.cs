/*
 * Caches the rectangle path built from a subclass's Bounds and angle, together with the rotated
 * bounds derived from that path. The path is rebuilt whenever nothing is cached, the angle differs
 * from the cached one, or the subclass reports IsBoundsChanged. Each rebuild also drops the
 * rotated bounds so they are derived again from the new path. ClearCache resets all three fields.
 */
namespace ScanCanvas.Figure
{
   public abstract class SCObjectFrame : BaseFrame
   {
      /// <summary>
      /// Starts at 0. ClearCache uses double.MinValue as its "nothing cached" marker.
      /// </summary>
      double cachedAngle;
      RotatedRect cachedRotatedBounds;
      ScanCanvas.Geometry.PathGeometry cachedPathGeometry;

      #region abstract or virtual
      public abstract ScanCanvas.Structures.Rect Bounds { get; }
      /// <summary>
      /// 座標系が変わったことを確認するためのプロパティ。
      /// **DirtyBit活用形**
      /// </summary>
      public abstract bool IsBoundsChanged { get; }

      /// <summary>
      /// 座標系が変わったことを確認するためのプロパティ(Muliti含む)。
      /// **DirtyBit活用形**
      /// </summary>
      /// <remarks>
      /// StrokeDashArrayの影響を受けないBounds等の算出に使う
      /// </remarks>
      public abstract bool IsBoundsForGroupingChanged { get; }

      protected abstract double GetAngle();
      #endregion

      public RotatedRect RotatedBounds
      {
         get
         {
            double angle = GetAngle();
            // If the path is stale, GetPathGeometry rebuilds it and nulls cachedRotatedBounds
            // before this assignment, so the reassigned value always matches the current path.
            if (cachedRotatedBounds == null || IsPathGeometryChanged(angle))
            {
               cachedRotatedBounds = GetRotatedBounds(GetPathGeometry(angle));
            }

            return cachedRotatedBounds;
         }
      }

      public bool IsRotatedBoundsChanged
      {
         // Checks only whether the rotated cache is empty; it does not consult the angle or
         // IsBoundsChanged.
         get { return cachedRotatedBounds == null; }
      }

      public ScanCanvas.Structures.DoublePoint GetCenterPoint()
      {
         return this.Bounds.CenterPoint;
      }

      public ScanCanvas.Geometry.PathGeometry PathGeometry
      {
         get 
         {
            return GetPathGeometry(GetAngle());
         }
      }

      private ScanCanvas.Geometry.PathGeometry GetPathGeometry(double angle)
      {
         if (IsPathGeometryChanged(angle))
         {
            // Calls the static BaseFrame overload that takes a Rect, not this private instance
            // method.
            cachedPathGeometry = GetPathGeometry(this.Bounds, angle);
            cachedAngle = angle;
            cachedRotatedBounds = null;
         }

         return cachedPathGeometry;
      }

      private bool IsPathGeometryChanged(double angle)
      {
         return cachedPathGeometry == null ||
                cachedAngle != angle ||
                IsBoundsChanged;
      }

      public ScanCanvas.Structures.DoublePoint GetPoint(PointPosition pos)
      {
         return Bounds.GetPoint(pos);
      }

      /// <summary>
      /// Returns false only when everything is already in the cleared state. A new instance has
      /// cachedAngle 0, so its first call returns true even though nothing has been cached yet.
      /// </summary>
      public virtual bool ClearCache()
      {
         if (cachedPathGeometry == null &&
             cachedRotatedBounds == null &&
             cachedAngle == double.MinValue)
         {
            return false;
         }

         cachedPathGeometry = null;
         cachedRotatedBounds = null;
         cachedAngle = double.MinValue;

         return true;
      }
   }
}
