namespace ScanCanvas
{
    using ScanCanvas.Figure;
    using ScanCanvas.Geometry;
    using ScanCanvas.Structures;


    /// <summary>
    /// Holds child objects, such as a group or a multiple selection, and moves, stretches and
    /// rotates them as one object.
    /// </summary>
    public interface IMultipleObjects : ISCObjectContainer // IGroup, ISelectionGroup
    {
        /// <summary>
        /// オブジェクトの中心点。
        /// GetBounds と 異なり、オブジェクトが回転しても、この点は更新されない。
        /// </summary>
        DoublePoint CenterPoint { get; }
        bool IsBoundsChanged { get; }

        void Ungrouping();
        void MoveItemsToParent();

        /// <summary>
        /// SCの座標系で移動します
        /// </summary>
        void MoveX(double x, UnitConverter.Unit unit);
        /// <summary>
        /// SCの座標系で移動します
        /// </summary>
        void MoveY(double y, UnitConverter.Unit unit);

        void SetLockedOnly(bool value);
        void SetVisibleOnly(bool value);

        /// <summary>
        /// Stretching, updating, moving and rotating each have a Begin and End pair to bracket the
        /// operation.
        /// </summary>
        void BeginStretch();
        void EndStretch();

        void BeginUpdate();
        void EndUpdate();

        /// <summary>
        /// Declared with new, so it hides any inherited member with this signature. The unit-taking
        /// overload from IScanCanvasObject stays callable.
        /// </summary>
        new void StretchBySize(double width, double height, PointPosition pos);

        /// <summary>
        /// 座標系は暫定的(艦これの時のもの)
        /// </summary>
        Rect GetBounds();

        /// <summary>
        /// 移動ドラッグ開始時
        /// </summary>
        void BeginMoving();

        /// <summary>
        /// 移動ドラッグ終了後
        /// </summary>
        void EndMoving();

        Rect GetBorderRect(bool includeStroke = true);

        /// <summary>
        /// 回転ドラッグ開始時
        /// </summary>
        void BeginRotate();

        /// <summary>
        /// 回転ドラッグ終了後
        /// </summary>
        void EndRotate();

        double RotatedAngle { get; }
    }
}
