/*
 * Turns a transform attribute into transforms in source order. One regex finds each name(args)
 * group, and a second pulls the numbers out of the arguments, which are parsed in invariant
 * culture. Names match case-sensitively, and any other name throws FormatException; text outside
 * the groups is not matched.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ScanCanvas.Figure.Svg.Transforms
{
	/// <summary>
	/// transform属性の文字列を変換の並びにする
	/// translate, skewX, skewY は SvgMatrix で表す
	/// </summary>
	public sealed class SvgTransformConverter
	{
		private static readonly Regex TransformRegex = new Regex(@"([A-Za-z]+)\s*\(([^)]*)\)");
		private static readonly Regex NumberRegex = new Regex(@"[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?");

		private SvgTransformConverter()
		{
		}

		public static SvgTransformCollection ConvertFrom(string value)
		{
			var transforms = new SvgTransformCollection();
			if (string.IsNullOrWhiteSpace(value))
			{
				return transforms;
			}

			foreach (Match m in TransformRegex.Matches(value))
			{
				var p = NumberRegex.Matches(m.Groups[2].Value).Cast<Match>()
					.Select(n => double.Parse(n.Value, NumberStyles.Float, CultureInfo.InvariantCulture)).ToList();
				switch (m.Groups[1].Value)
				{
					case "matrix":
						// matrix needs exactly six numbers; the other kinds choose a form by how
						// many numbers arrived.
						if (p.Count != 6)
						{
							throw new FormatException("Invalid matrix '" + m.Value + "'.");
						}
						transforms.Add(new SvgMatrix(p));
						break;
					case "translate":
						// A single value means no y shift: translate(5) gives {1, 0, 0, 1, 5, 0}.
						transforms.Add(new SvgMatrix(new List<double> { 1, 0, 0, 1, p[0], p.Count > 1 ? p[1] : 0 }));
						break;
					case "scale":
						transforms.Add(p.Count > 1 ? new SvgScale(p[0], p[1]) : new SvgScale(p[0]));
						break;
					case "rotate":
						transforms.Add(p.Count > 2 ? new SvgRotate(p[0], p[1], p[2]) : new SvgRotate(p[0]));
						break;
					case "skewX":
						// The angle is in degrees: skewX(45) puts tan(45°), about 1, in the third
						// entry.
						transforms.Add(new SvgMatrix(new List<double> { 1, 0, Math.Tan(p[0] * Math.PI / 180.0), 1, 0, 0 }));
						break;
					case "skewY":
						transforms.Add(new SvgMatrix(new List<double> { 1, Math.Tan(p[0] * Math.PI / 180.0), 0, 1, 0, 0 }));
						break;
					default:
						throw new FormatException("Unknown transform '" + m.Value + "'.");
				}
			}
			return transforms;
		}
	}
}
