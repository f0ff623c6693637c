/*
 * Declares the manager for editing the individual points of one free-form shape. Through
 * IManagerBase it links back to its owning IManager. It holds the current free form, its element
 * point list, an element frame and the point being dragged. Callers choose a shape or a single
 * point with Select. They then work on it through point moves, grid snapping, segment insertion
 * and deletion, opening and closing the outline, and segment type changes. Clear and EndMode are
 * the members that end that state.
 */
namespace ScanCanvas
{
    using ScanCanvas.UI.Figure;
    using ScanCanvas.Figure;
    using ScanCanvas.Geometry;
    using ScanCanvas.Selection;
    using ScanCanvas.Structures;
    using System.Collections.Generic;

    public interface IElementManager : IManagerBase
    {
        IFreeForm FreeForm { get; }
        IUIFreeFormElementPoint DraggingPoint { get; }
        UIFreeFormElementPointList Items { get; }
        IUIFreeFormElementFrame Frame { get; }
        ElementPointMultipleSelectionConfig ElementPointMultipleSelectionConfig { get; }

        /// <summary>
        /// The free-form overload takes a selectPoint flag that defaults to true, so a call that
        /// passes only the shape uses the true path. The second overload selects one element point
        /// directly.
        /// </summary>
        void Select(IFreeForm freeForm, bool selectPoint = true);
        void Select(IUIFreeFormElementPoint point);
        void Clear();
        void Update();
        void Update(IEnumerable<IUIFreeFormElementPoint> points);

        bool ControlPointVisibility { get; set; }

        bool IsControlPointLink { get; set; }

        void InsertFreeFormPoint();

        void DeleteSegment();

        void OpenOutline();

        void CloseOutline();

        bool IsActive();

        void SetSegmentType(FreeFormSegmentType freeFormSegmentType);

        void EndMode();

        /// <summary>
        /// Both move methods take an offset plus a UnitConverter.Unit, so the same numbers give
        /// different distances in different units. Both return a sequence of element points.
        /// </summary>
        IEnumerable<IUIFreeFormElementPoint> MovePointBy(double x, double y, UnitConverter.Unit unit);
        IEnumerable<IUIFreeFormElementPoint> MoveElementPointBy(double x, double y,
            UnitConverter.Unit unit);

        IEnumerable<IUIFreeFormElementPoint> MovePointToNearestGrid(MovingDir dir);

        IEnumerable<IFreeFormSegment> GetSelectedSegments();

        IEnumerable<IUIFreeFormElementPoint> GetSelectedPoints();

        IEnumerable<IUIFreeFormElementPoint> GetSelectedStartEndPoints();

        /// <summary>
        /// 選択フレーム上で、ポイントが追加・削除された時の処理
        /// </summary>
        /// <param name="point">追加・削除されたポイント</param>
        /// <param name="select">追加の場合 true</param>
        void ChangeSelection(IUIFreeFormElementPoint point, bool select, DoublePoint centerPoint = default, double angle = 0);

        void SizeChagned(SCSizeChangedArgs e);
        /// <summary>
        /// IsLimitedSize is a settable flag that sits next to the settable DoubleRange in
        /// RangeOfMaxSize.
        /// </summary>
        bool IsLimitedSize { get; set; }

        DoubleRange RangeOfMaxSize { get; set; }


        void RemoveSamePoints();
    }
}
