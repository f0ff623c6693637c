/*
 * Declares the group that stands for the current selection. It extends the multi-object interface
 * with moves of the whole selection, sizing along one axis and flips. It also aligns and
 * distributes the free forms under it and posts property changes. A drag-drop move session is
 * bounded by BeginDragDropMoving and EndDragDropMoving.
 */
namespace ScanCanvas
{
    public interface ISelectionGroup : IMultipleObjects
    {
        void Init();

        void MoveAll(double x, double y, Geometry.UnitConverter.Unit unit);

        /// <summary>
        /// StretchBySizeX and StretchBySizeY each take a single dimension, an anchor PointPosition
        /// and a unit.
        /// </summary>
        void StretchBySizeX(double w, Figure.PointPosition pos, Geometry.UnitConverter.Unit unit);
        void StretchBySizeY(double h, Figure.PointPosition pos, Geometry.UnitConverter.Unit unit);

        void UpdateItems(); // グループを再配置させる時など使います

        void MoveAllByCentralCoordinate(double x, double y, Geometry.UnitConverter.Unit unit);

        void FlipHorizontalAll();
        void FlipVerticalAll();

        /// <summary>
        /// 配下のFreeFormのアラインメントを調整
        /// </summary>
        void AlignFreeForm(Figure.FreeFormAlignment.Position pos);

        /// <summary>
        /// 配下のFreeFormの整列を調整
        /// </summary>
        /// <param name="pos">整列方向</param>
        /// <param name="spacing">間隔</param>
        void DistributeFreeForm(Figure.FreeFormAlignment.Position pos, double? spacing = null);

        void ResetChildrenAngle();

        void PostChangeProperty(ChangePropOperation op);


        /// <summary>
        /// ドラッグ移動の開始
        /// </summary>
        void BeginDragDropMoving();

        /// <summary>
        /// ドラッグ移動の終了
        /// </summary>
        void EndDragDropMoving();
    }
}
