/*
 * Maps each cut/draw line type to a localized display name and to an icon resource name. Both
 * lookups build a fresh dictionary on each call and index it directly with the requested type.
 */
using System.Collections.Generic;
using RenveLor.Resources.Strings;
using RenveLor.Core.Services;
using static ScanCanvas.Figure.LineProperty;

namespace RenveLor.Mac.Services
{
	using Resources = RenveLor.Resources.Strings.Resources;
	/// <summary>
	/// macOS向け線種管理サービス
	/// </summary>
	public class LineAttributeService : ILineAttributeService
	{
		/// <summary>
		/// 線種に対応する列挙メンバの表示名を取得
		/// </summary>
		/// <param name="type">線種</param>
		/// <returns>列挙メンバの表示名</returns>
		public string GetDisplayName(CutDrawType type)
		{
			var obj = new Dictionary<CutDrawType, string>();
			obj.Add(CutDrawType.Cut, Resources.LINE_ATTRIBUTE_CUT);
			obj.Add(CutDrawType.Draw, Resources.LINE_ATTRIBUTE_DRAW);
			obj.Add(CutDrawType.Emboss, Resources.LINE_ATTRIBUTE_EMBOSS);
			obj.Add(CutDrawType.Foil, Resources.LINE_ATTRIBUTE_FOIL);
			obj.Add(CutDrawType.Pierce, Resources.LINE_ATTRIBUTE_PIERCE);
			// Indexing throws KeyNotFoundException for any type outside the five added above.
			return obj[type];
		}

		/// <summary>
		/// 線種に対応する列挙メンバの画像バスを取得
		/// </summary>
		/// <param name="type">線種</param>
		/// <returns>列挙メンバの画像パス</returns>
		public string GetImagePath(CutDrawType type)
		{
			var obj = new Dictionary<CutDrawType, string>();
			obj.Add(CutDrawType.Cut, "ic_cut");
			obj.Add(CutDrawType.Draw, "ic_draw");
			// Emboss and Foil reuse the draw icon; only Cut and Pierce have their own.
			obj.Add(CutDrawType.Emboss, "ic_draw");
			obj.Add(CutDrawType.Foil, "ic_draw");
			obj.Add(CutDrawType.Pierce, "ic_pierce");
			return obj[type];
		}
	}
}
