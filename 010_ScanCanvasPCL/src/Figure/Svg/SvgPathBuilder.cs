/*
 * Reads path data in one forward pass. A private instance holds the string and a cursor that
 * ReadNumber, ReadPoint and ReadFlag advance, while Parse keeps the current point, the subpath
 * start, the previous command and the previous control point between steps. Each step either reads
 * a new command letter or repeats the last one for further coordinates, then reads that command's
 * numbers. Malformed data throws FormatException.
 */
using ScanCanvas.Figure.Svg.Pathing;
using ScanCanvas.Structures;
using System;
using System.Globalization;

namespace ScanCanvas.Figure.Svg
{
	/// <summary>
	/// d属性(パスデータ)をセグメントの並びにする
	/// </summary>
	public sealed class SvgPathBuilder
	{
		private readonly string path;
		private int pos;

		private SvgPathBuilder(string path)
		{
			this.path = path;
		}

		public static SvgPathSegmentList Parse(string path)
		{
			var segments = new SvgPathSegmentList();
			// Null or empty data gives an empty list rather than an error.
			if (string.IsNullOrEmpty(path))
			{
				return segments;
			}

			var reader = new SvgPathBuilder(path);
			var cur = new DoublePoint();
			var start = cur;
			var lastControl = cur;
			var lastCommand = ' ';
			var command = ' ';
			while (reader.SkipSeparators())
			{
				var c = path[reader.pos];
				if (char.IsLetter(c))
				{
					command = c;
					reader.pos++;
				}
				else if (command == ' ' || char.ToUpperInvariant(command) == 'Z')
				{
					throw new FormatException("Invalid path data '" + path + "'.");
				}

				var relative = char.IsLower(command);
				var upper = char.ToUpperInvariant(command);
				if (lastCommand == 'Z' && upper != 'M')
				{
					// closepath の後にmovetoが無い時は同じ開始位置から新しいサブパスを始める
					segments.Add(new SvgMoveToSegment(cur));
				}

				// control starts as the point before this command and only curve commands
				// overwrite it; Reflect ignores it unless the previous command was the matching
				// curve kind.
				var control = cur;
				switch (upper)
				{
					case 'M':
						// Because the command then becomes lineto, "M0 0 10 10" gives a moveto to
						// (0, 0) and a line to (10, 10).
						cur = reader.ReadPoint(relative, cur);
						start = cur;
						segments.Add(new SvgMoveToSegment(cur));
						// 続く座標は lineto
						command = relative ? 'l' : 'L';
						break;
					case 'L':
						{
							var end = reader.ReadPoint(relative, cur);
							segments.Add(new SvgLineSegment(cur, end));
							cur = end;
						}
						break;
					case 'H':
						{
							// Relative H adds to cur.X only: "h5" from (2, 3) ends at (7, 3).
							var end = new DoublePoint(reader.ReadNumber() + (relative ? cur.X : 0), cur.Y);
							segments.Add(new SvgLineSegment(cur, end));
							cur = end;
						}
						break;
					case 'V':
						{
							var end = new DoublePoint(cur.X, reader.ReadNumber() + (relative ? cur.Y : 0));
							segments.Add(new SvgLineSegment(cur, end));
							cur = end;
						}
						break;
					case 'C':
					case 'S':
						{
							// S reflects the last C/S second control point through cur: previous
							// control (8, 6) and cur (10, 10) give (12, 14).
							var first = upper == 'C' ? reader.ReadPoint(relative, cur) : Reflect(lastCommand == 'C' || lastCommand == 'S', lastControl, cur);
							control = reader.ReadPoint(relative, cur);
							var end = reader.ReadPoint(relative, cur);
							segments.Add(new SvgCubicCurveSegment(cur, first, control, end));
							cur = end;
						}
						break;
					case 'Q':
					case 'T':
						{
							// For T, control becomes the reflected point itself, so a chain of T
							// commands keeps reflecting.
							control = upper == 'Q' ? reader.ReadPoint(relative, cur) : Reflect(lastCommand == 'Q' || lastCommand == 'T', lastControl, cur);
							var end = reader.ReadPoint(relative, cur);
							segments.Add(new SvgQuadraticCurveSegment(cur, control, end));
							cur = end;
						}
						break;
					case 'A':
						{
							var rx = Math.Abs(reader.ReadNumber());
							var ry = Math.Abs(reader.ReadNumber());
							var angle = reader.ReadNumber();
							// Flags are single characters, so the compact "a10 10 0 115 5" reads
							// large = 1, sweep = 1 and end (5, 5).
							var size = reader.ReadFlag() ? SvgArcSize.Large : SvgArcSize.Small;
							var sweep = reader.ReadFlag() ? SvgArcSweep.Positive : SvgArcSweep.Negative;
							var end = reader.ReadPoint(relative, cur);
							segments.Add(new SvgArcSegment(cur, (float)rx, (float)ry, (float)angle, size, sweep, end));
							cur = end;
						}
						break;
					case 'Z':
						// Z closes back to the subpath start and resets cur there, which is where
						// a following implicit moveto begins.
						segments.Add(new SvgClosePathSegment(cur, start));
						cur = start;
						break;
					default:
						throw new FormatException("Invalid path command '" + command + "'.");
				}
				// Stored upper-cased so that reflection treats relative and absolute curves alike.
				lastCommand = upper;
				lastControl = control;
			}
			return segments;
		}

		/// <summary>
		/// 前のセグメントの制御点を現在位置に対して反転した点(前が同種の曲線でない時は現在位置)
		/// </summary>
		private static DoublePoint Reflect(bool afterCurve, DoublePoint control, DoublePoint cur)
		{
			return afterCurve ? new DoublePoint(2 * cur.X - control.X, 2 * cur.Y - control.Y) : cur;
		}

		/// <summary>
		/// 空白とカンマを読み飛ばす。まだ文字があれば true
		/// </summary>
		private bool SkipSeparators()
		{
			while (pos < path.Length && (char.IsWhiteSpace(path[pos]) || path[pos] == ','))
			{
				pos++;
			}
			return pos < path.Length;
		}

		private DoublePoint ReadPoint(bool relative, DoublePoint cur)
		{
			var x = ReadNumber();
			var y = ReadNumber();
			return relative ? new DoublePoint(cur.X + x, cur.Y + y) : new DoublePoint(x, y);
		}

		private bool ReadFlag()
		{
			SkipSeparators();
			// Only a bare '0' or '1' is a flag.
			if (pos >= path.Length || (path[pos] != '0' && path[pos] != '1'))
			{
				throw new FormatException("Invalid arc flag in path data '" + path + "'.");
			}
			return path[pos++] == '1';
		}

		/// <summary>
		/// 数値を読む("-.5.5" は -0.5 と 0.5、"1e-3" は指数表記)
		/// </summary>
		private double ReadNumber()
		{
			SkipSeparators();
			var begin = pos;
			// Only one '.' is consumed, so a second one ends this number and starts the next.
			if (pos < path.Length && (path[pos] == '+' || path[pos] == '-'))
			{
				pos++;
			}
			var digits = SkipDigits();
			if (pos < path.Length && path[pos] == '.')
			{
				pos++;
				digits += SkipDigits();
			}
			// A lone sign or point, such as "-" or ".", has no digits and is rejected.
			if (digits == 0)
			{
				throw new FormatException("Invalid number in path data '" + path + "'.");
			}
			if (pos < path.Length && (path[pos] == 'e' || path[pos] == 'E'))
			{
				var mark = pos++;
				if (pos < path.Length && (path[pos] == '+' || path[pos] == '-'))
				{
					pos++;
				}
				if (SkipDigits() == 0)
				{
					// An 'e' with no exponent digits is given back, so "2e" reads as 2 and the 'e'
					// is left for the main loop.
					pos = mark;
				}
			}
			return double.Parse(path.Substring(begin, pos - begin), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		private int SkipDigits()
		{
			var begin = pos;
			while (pos < path.Length && char.IsDigit(path[pos]))
			{
				pos++;
			}
			return pos - begin;
		}
	}
}
