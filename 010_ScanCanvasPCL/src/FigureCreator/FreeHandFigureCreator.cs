/*
 * Freehand stroke tool: every mouse move adds a point and rebuilds the preview. On release the
 * points are thinned and smoothed into bezier segments, the figure is built with fill 0, and
 * drawing ends.
 */
using System;
using ScanCanvas.Messages;
using System.Collections.Generic;

namespace ScanCanvas.FigureCreator
{
	/// <summary>
	///   Freehand drawing with touch devices.
	/// </summary>
	public class FreeHandFigureCreator : FigureCreatorBase
	{
		#region Constructors (Public)

		/// <summary>
		/// Angle snapping is turned off and the fill color is set to 0.
		/// </summary>
		public FreeHandFigureCreator(ICanvasManager man)
			: base(man)
		{
			this.NeedSnap = false;
			this.FillColor = 0;
		}

		#endregion

		#region Methods (Private)

		const int DISTANCE = 300;
		const double DISTANCE_SQ = DISTANCE * DISTANCE;

		double mScaledDistanceSQ;

		#endregion

		#region Methods (Protected)

		protected override void MouseDown(double x, double y)
		{
			this.Begin(new InputFreeHandMessage_BeginInput(), true);
			this.Add(x, y);
		}

		protected override void MouseUp(double x, double y)
		{
			if (this.Count > 2)
			{
				// The thinning threshold shrinks as zoom grows: at ScalePercent 200 it is 90000 *
				// 100 / 200 = 45000, about 212 units of distance.
				mScaledDistanceSQ = (DISTANCE_SQ * 100.0) / this.CanvasManager.ScalePercent;
				double oldX = 0;
				double oldY = 0;
				var newPoints = new List<PathPoint>();
				for (var i = 0; i < this.Count; ++i)
				{
					var pp = this.GetPoint(i);
					var dx = pp.X - oldX;
					var dy = pp.Y - oldY;
					// A point is kept when, compared with the last kept point (starting from 0,
					// 0), it crosses the x = y diagonal, changes the sign of x or y, or lies
					// farther away than the threshold.
					if ((pp.X > pp.Y) != (oldX > oldY) ||
						Math.Sign(pp.X) != Math.Sign(oldX) ||
						Math.Sign(pp.Y) != Math.Sign(oldY) ||
						(dx * dx + dy * dy) > mScaledDistanceSQ)
					{
						newPoints.Add(pp);
						oldX = pp.X;
						oldY = pp.Y;
					}
				}

				// Two passes over the interior points. Each pass moves a point halfway toward its
				// successor and puts both control points at its old position, so (0, 0) with
				// successor (10, 4) becomes (5, 2) with controls at (0, 0).
				for (var i = 0; i < 2; i++)
				{
					for (var j = 1; j < newPoints.Count - 1; j++)
					{
						var pp = newPoints[j];
						var pp_1 = newPoints[j + 1];
						var xx = pp.X;
						var yy = pp.Y;
						pp.X = xx + (pp_1.X - xx) / 2;
						pp.Y = yy + (pp_1.Y - yy) / 2;
						pp.CX1 = xx;
						pp.CY1 = yy;
						pp.CX2 = xx;
						pp.CY2 = yy;
						pp.IsBezier = true;
					}
				}

				this.Points.Clear();
				this.Points.AddRange(newPoints);
			}

			this.CreateFigure(false);
			this.End(new InputFreeHandMessage_EndInput(), true);
		}

		protected override void MouseMove(double x, double y)
		{
			this.Add(x, y);
			this.CreateFigure(false);
		}

		#endregion

		#region Methods (Public)

		/// <summary>
		/// Finishes an active stroke; MouseUp ignores the coordinates it is given.
		/// </summary>
		public override void Final()
		{
			if (this.IsActive)
			{
				this.MouseUp(0, 0);
			}
		}

		#endregion
	}
}
