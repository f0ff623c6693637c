/*
 * Holds one piece count used as both the type count and the total. FromXml reads it from the
 * TotalNumberOfPieceTypes element, and ToFcm writes only TotalNumberOfPieceTypes into the FCM
 * header.
 */
using System.Xml.Linq;
using Fcmxcore;
using SaveFcmData = Fcmcore.SaveFcmData;

namespace ScanCanvas.Fcmx
{
	/// <summary>
	/// ピースセクションのヘッダー
	/// </summary>
	public class FcmxPieceTableHeader
	{
		public const string TagName = "PieceTableHeader";

		/// <summary>
		/// 種類数
		/// </summary>
		public int TotalNumberOfPieceTypes
		{
			get;
		}

		/// <summary>
		/// 全ての総数(種類数と同じ)
		/// </summary>
		public int TotalNumberOfAllPieces
		{
			get;
		}

		/// <summary>
		/// ピースのヘッダーの生成
		/// </summary>
		public FcmxPieceTableHeader(int totalNumber)
		{
			TotalNumberOfPieceTypes = totalNumber;
			TotalNumberOfAllPieces = totalNumber;
		}

		/// <summary>
		/// XMLから読み込み
		/// </summary>
		public static FcmxPieceTableHeader FromXml(XContainer element)
		{
			// The explicit XElement-to-int conversion throws when the element is missing or is not
			// an integer.
			int totalNumber = (int)element.Element(XName.Get("TotalNumberOfPieceTypes"));
			return new FcmxPieceTableHeader(totalNumber);
		}

		/// <summary>
		/// ピースの数を書く
		/// </summary>
		public static SaveFcmData.PieceTableHeaderSection ToFcm(int totalNumber)
		{
			// 使うピースの数
			var pieceTable = new SaveFcmData.PieceTableHeaderSection()
			{
				TotalNumberOfPieceTypes = (uint)totalNumber
			};
			// The int is cast to uint in the initializer, so a negative count would wrap to a
			// large value.
			return pieceTable;
		}
	}
}
