/*
 * Draws the on-canvas marks for a path figure while it is being built. It places anchor marks, one
 * movable current mark, two control marks joined to the current anchor by connectors, and a
 * snapped-position mark. Subclasses create the shapes; this class centres each one on the given
 * coordinate on the selection canvas. Shapes are told apart by their Tag, which is compared by
 * reference against two boxed sentinels.
 */
using System;
using System.Linq;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Structures;

namespace ScanCanvas.Selection
{
	public abstract class BasePathFigureMark : IPathFigureMark
	{
        protected const int CONTROL_MARK_SIZE = 6;
		protected const long BORDER_COLOR = 0xff0000ff;
		protected const long BORDER_START_COLOR = 0xff00ffff;
		protected const long FILL_COLOR = 0xff00ffff;
		protected const long CONTROL_LINE_COLOR = 0xff000000;
		protected const long CONTROL_FILL_COLOR = 0xffffffff;
		protected const long CONNECTION_LINE_COLOR = 0x80000000;
		protected const int BORDER_WIDTH = 2;
		protected const int CONTROL_LINE_WIDTH = 1;
		protected const long SNAPPED_BORDER_WIDTH = 1;
		protected const long SNAPPED_FILL_COLOR = 0x200000ff;
		protected const long SNAPPED_STROKE_COLOR = 0x800000ff;

		/// <summary>
		/// Boxed once and compared by reference in the removal predicates, so a Tag holding a
		/// separately boxed 1 or 2 would not match.
		/// </summary>
		static readonly object IS_NORMAL_POINT = 1;
		static readonly object IS_CONTROL_POINT = 2;

		protected virtual int MARK_SIZE { get { return 8;} }
        protected virtual int SNAPPED_MARK_SIZE { get { return 10; } }

		ICanvasContainer mCanvas;

        /// <summary>
        /// The anchor mark that MoveCurrent drags; it is null after AddStart, Clear or
        /// DeleteCurrent, and then MoveCurrent does nothing.
        /// </summary>
        IShapeWrapper mCurrent;
        /// <summary>
        /// The control marks and their connectors are created lazily by MoveCurrentC and set back
        /// to null by ClearControlPoints.
        /// </summary>
        IShapeWrapper mCurrentC1;
        IShapeWrapper mCurrentC1Line;
        IShapeWrapper mCurrentC2;
        IShapeWrapper mCurrentC2Line;
        IShapeWrapper mSnapped;


        protected abstract IShapeWrapper CreatePoint(long strokeColor);
        protected abstract IShapeWrapper CreateSnapped();
        protected abstract IShapeWrapper CreateControlPoint();
        protected abstract IShapeWrapper CreateConnector();
        protected abstract void SetConnectorPos(IShapeWrapper connector, double x, double y, double cx, double cy);


        public BasePathFigureMark(IManager manager)
		{
			mCanvas = manager.CanvasManager.CanvasSelect;
		}

		/// <summary>
		/// Turns a centre coordinate into the mark's top-left corner: with MARK_SIZE 8, a centre at
		/// 100 gives 96.
		/// </summary>
		double CalcPos(double pos)
		{
			return pos - MARK_SIZE / 2d;
		}

        double CalcSnappedPos(double pos)
        {
            return pos - SNAPPED_MARK_SIZE / 2d;
        }
		
		double CalcControlPos(double pos)
		{
            // Uses integer division: CONTROL_MARK_SIZE 6 gives an offset of 3, so a centre at 50
            // gives 47.
            return pos - (int)CONTROL_MARK_SIZE / 2;
		}

        IShapeWrapper CreatePoint(double x, double y, long strokeColor)
		{
            var p = CreatePoint(strokeColor);
            p.Tag = IS_NORMAL_POINT;
            mCanvas.AddShape(p, CalcPos(x), CalcPos(y));

            return p;
		}

		// public only
        public void AddStart(double x, double y)
        {
            // The start mark is not kept as current, so a later MoveCurrent cannot move it.
            CreatePoint(x, y, FILL_COLOR);
            mCurrent = null;
        }

        // public only
        public void Add(double x, double y)
        {
            // Earlier marks stay on the canvas; only the newest one becomes the mark that
            // MoveCurrent drags.
            mCurrent = CreatePoint(x, y, BORDER_COLOR);
        }

        void RemoveIf(Func<IShapeWrapper, bool> pred)
        {
            // Iterates over a snapshot so that removing shapes does not change the collection
            // being enumerated.
            foreach (var p in mCanvas.Shapes.ToList())
            {
                if (pred(p))
                {
                    mCanvas.RemoveShape(p);
                }
            }
        }

        // public only
        public void Clear()
		{
            // Removes every tagged shape, anchors and control or snapped marks alike; untagged
            // shapes stay on the canvas.
            RemoveIf(shape => shape.Tag != null);
            // The shapes are already gone, but this call sets the control fields and mSnapped to
            // null, so DeleteSnapped below has nothing left to remove a second time.
            ClearControlPoints();
            mCurrent = null;

			DeleteSnapped();
		}

        // public only
        public void ClearControlPoints()
        {
            // The snapped mark also carries IS_CONTROL_POINT, so it is removed here and mSnapped
            // is reset too.
            RemoveIf(shape => shape.Tag == IS_CONTROL_POINT);

			mCurrentC1 = null;
			mCurrentC1Line = null;
			mCurrentC2 = null;
            mCurrentC2Line = null;
            mSnapped = null;
        }

        // public only
        public void CreateSnapped(double x, double y) 
        {
            // At most one snapped mark exists, so any previous one is removed first.
            DeleteSnapped();

            mSnapped = CreateSnapped();
            mSnapped.Tag = IS_CONTROL_POINT;
            mCanvas.AddShape(mSnapped, CalcSnappedPos(x), CalcSnappedPos(y));
        }

        // public only
        public void DeleteSnapped()
        {
            if (mSnapped != null)
            {
                mCanvas.RemoveShape(mSnapped);
            }
            mSnapped = null;
        }

        // public only
        public void DeleteCurrent()
        {
            if (mCurrent != null)
            {
                mCanvas.RemoveShape(mCurrent);
            }
            mCurrent = null;
        }

        // public only
        public void MoveCurrent(double x, double y)
		{
            if (mCurrent == null)
            {
                return;
            }

 			mCanvas.MoveShape(mCurrent, CalcPos(x), CalcPos(y));
		}

        void MoveCurrentC(ref IShapeWrapper mark, ref IShapeWrapper connector, double x, double y, double cx, double cy)
		{
			// The refs write the new shapes back into the caller's fields, so later calls only
			// move them.
			if (mark == null)
			{
				mark = CreateControlPoint();
				mark.Tag = IS_CONTROL_POINT;

				connector = CreateConnector();
				connector.Tag = IS_CONTROL_POINT;

				// The connector is added at the origin; SetConnectorPos below gives it its real
				// geometry.
				mCanvas.AddShape(connector, 0, 0);
				mCanvas.AddShape(mark, CalcControlPos(cx), CalcControlPos(cy));
			}

			mCanvas.MoveShape(mark, CalcControlPos(cx), CalcControlPos(cy));

            SetConnectorPos(connector, x, y, cx, cy);
        }

        // public only
        public void MoveCurrent(double x1, double y1, double cx1, double cy1, double cx2, double cy2)
        {
            // Both connectors run from the anchor (x1, y1) to their control mark. The control
            // marks are created and moved even when there is no current anchor.
            MoveCurrent(x1, y1);

			MoveCurrentC(ref mCurrentC1, ref mCurrentC1Line, x1, y1, cx1, cy1);
			MoveCurrentC(ref mCurrentC2, ref mCurrentC2Line, x1, y1, cx2, cy2);
        }
    }
}
