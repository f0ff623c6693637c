using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
	/// <summary>
	/// Mac answers to feature-support queries. Each method returns a constant, so no setting or
	/// device state changes the result at run time; enabling a feature means editing its return
	/// value here.
	/// </summary>
	public class SupportFunctionService : ISupportFunctionService
	{
		/// <summary>
		/// 外字対応サポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsEITSupported()
		{
			return true;
		}

		/// <summary>
		/// エンボスサポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsEmbossSupported()
		{
			return true;
		}

		/// <summary>
		/// アルミホイルサポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsFoilSupported()
		{
			return true;
		}

		/// <summary>
		/// 画像インポートサポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsImageImportSupported()
		{
			return true;
		}

		/// <summary>
		/// ラインストーンサポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsRhinestoneSupported()
		{
			return true;
		}
		
		/// <summary>
		/// ロールフィーダーサポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsRollFeederSupported()
		{
			return true;
		}

		/// <summary>
		/// 楕円刃サポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsStampSupported()
		{
			return true;
		}

		/// <summary>
		/// コンテンツカタログ対応
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsContentsCatalogSupported()
		{
			return true;
		}

		/// <summary>
		/// 点線対応
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsPerforatingSupported()
		{
			return true;
		}

		/// <summary>
		/// 転写シートサポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsPrintToCutSupported()
		{
			return true;
		}

		/// <summary>
		/// アートボード横表示サポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsArtBoardLandscapeSupported()
		{
			// Landscape artboard display is reported as unsupported on this platform.
			return false;
		}

		/// <summary>
		/// Scan&Cutリンクサポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsScanNCutLinkSupported()
		{
			// Scan&Cut link is reported as unsupported, unlike most features in this class.
			return false;
		}

		/// <summary>
		/// ビニールカッター用刃物サポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsVinylBladeSupported()
		{
			return true;
		}

		/// <summary>
		/// USB送信機能サポート有無
		/// </summary>
		/// <returns>true:対応あり/false:対応なし</returns>
		public bool IsTransferUsbSupported()
		{
			// USB transfer is reported as unsupported; callers see false on every call.
			return false;
		}
	}
}
