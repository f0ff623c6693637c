/*
 * Builds the marks for a path being drawn. AddStart begins at a point and Add appends points.
 * MoveCurrent moves the current point, optionally with two control point offsets. Snapped marks
 * are created and deleted separately.
 */
namespace ScanCanvas
{
    /// <summary>
    /// メモリを作る
    /// お絵描きモードで使用される。
    /// </summary>
    public interface IPathFigureMark
    {
        void AddStart(double x, double y);

        void Add(double x, double y);

        void Clear();

        void ClearControlPoints();

        void CreateSnapped(double x, double y);

        void DeleteSnapped();
        void DeleteCurrent();

        void MoveCurrent(double x, double y);

        /// <summary>
        /// 現在位置、コントロールポイントのオフセット位置を指定
        /// </summary>
        void MoveCurrent(double x1, double y1, double cx1, double cy1, double cx2, double cy2);
    }
}
