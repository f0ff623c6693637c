/*
 * Mutable path vertex: an anchor X, Y, two control points CX1 to CY2 that matter only when
 * IsBezier is set, and a SelectionX, SelectionY position that FigureCreatorBase.Add fills in. The
 * constructor overload sets the flag: two arguments make a straight point with zeroed controls,
 * six make a bezier point.
 */
namespace ScanCanvas.FigureCreator
{
	/// <summary>
	///   path를 이루는 한 점. 베지어 제어점을 가질 수 있다.
	/// </summary>
	public class PathPoint
	{
		#region Properties (Public)

		public double X
		{
			get;
			set;
		}

		public double Y
		{
			get;
			set;
		}

		public double CX1
		{
			get;
			set;
		}

		public double CY1
		{
			get;
			set;
		}

		public double CX2
		{
			get;
			set;
		}

		public double CY2
		{
			get;
			set;
		}

		public double SelectionX
		{
			get;
			set;
		}

		public double SelectionY
		{
			get;
			set;
		}

		public bool IsBezier
		{
			get;
			set;
		}

		#endregion

		#region Methods (Private)

		void Init(double x, double y, double cx1, double cy1, double cx2, double cy2)
		{
			this.X = x;
			this.Y = y;
			this.CX1 = cx1;
			this.CY1 = cy1;
			this.CX2 = cx2;
			this.CY2 = cy2;
		}

		#endregion

		#region Methods (Public)

		/// <summary>
		///   이 인스턴스를 복제한 뒤, 복제본을 반환한다.
		/// </summary>
		public PathPoint Clone()
		{
			// The copy keeps the coordinates and IsBezier, but its SelectionX and SelectionY stay
			// at 0.
			var clone = new PathPoint(this.X, this.Y, this.CX1, this.CY1, this.CX2, this.CY2);
			clone.IsBezier = this.IsBezier;
			return clone;
		}

		#endregion

		#region Constructors (Public)

		public PathPoint(double x, double y)
		{
			this.Init(x, y, 0, 0, 0, 0);
			this.IsBezier = false;
		}

		public PathPoint(double x, double y, double cx1, double cy1, double cx2, double cy2)
		{
			this.Init(x, y, cx1, cy1, cx2, cy2);
			this.IsBezier = true;
		}
		#endregion
	}
}
