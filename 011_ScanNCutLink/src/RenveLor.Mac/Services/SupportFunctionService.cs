using RenveLor.Core.Services;
namespace RenveLor.Mac.Services
{
    /// <summary>
    /// macOS向けサポート機能関連サービスクラス
    /// </summary>
    public class SupportFunctionService : ISupportFunctionService
    {
        /// <summary>
        /// EIT機能サポート判定
        /// </summary>
        /// <returns>true:サポートする false:サポートしない</returns>
        public bool IsEITSupported()
        {
            return true;
        }

        /// <summary>
        /// エンボス機能サポート判定
        /// </summary>
        /// <returns>true:サポートする false:サポートしない</returns>
        public bool IsEmbossSupported()
        {
            return true;
		}

		/// <summary>
		/// フォイル機能サポート判定
		/// </summary>
		/// <returns>true:サポートする false:サポートしない</returns>
		public bool IsFoilSupported()
		{
			return true;
		}

		/// <summary>
		/// 画像取込サポート判定
		/// </summary>
		/// <returns>true:サポートする false:サポートしない</returns>
		public bool IsImageImportSupported()
		{
			return true;
		}

		/// <summary>
		/// ストーン機能サポート判定
		/// </summary>
		/// <returns>true:サポートする false:サポートしない</returns>
		public bool IsRhinestoneSupported()
		{
			return true;
		}

		/// <summary>
		/// RFロール紙送り機構専用機能サポート判定
		/// </summary>
		/// <returns>true:サポートする false:サポートしない</returns>
		public bool IsRollFeederSupported()
		{
			return true;
		}

		/// <summary>
		/// ステッカー機能サポート判定
		/// </summary>
		/// <returns>true:サポートする false:サポートしない</returns>
		public bool IsStampSupported()
		{
			return true;
		}

        /// <summary>
        /// 図案機能サポート判定
        /// </summary>
        /// <returns>true:サポートする false:サポートしない</returns>
        public bool IsContentsCatalogSupported()
        {
            return true;
        }

        /// <summary>
        /// 縁取りを含むすべてのパンチング機能サポート判定
        /// </summary>
        /// <returns>true:サポートする false:サポートしない</returns>
        public bool IsPerforatingSupported()
        {
            return true;
        }

		/// <summary>
		/// プリントトゥカット対応判定
		/// </summary>
		/// <returns>true:サポートする false:サポートしない</returns>
		public bool IsPrintToCutSupported()
		{
			return true;
		}

		/// <summary>
		/// アートボードの設置面設定が横サポート判定
		/// </summary>
		/// <returns>true:サポートする false:サポートしない</returns>
		public bool IsArtBoardLandscapeSupported()
		{
			return false;
		}

		/// <summary>
		/// ScanNCutLink変換対応機種判定
		/// </summary>
		/// <returns>true:サポートする false:サポートしない</returns>
		public bool IsScanNCutLinkSupported()
		{
			return false;
		}

		/// <summary>
		/// ならしボード対応判定
		/// </summary>
		/// <returns>true:サポートする false:サポートしない</returns>
		public bool IsVinylBladeSupported()
		{
			return true;
		}

		/// <summary>
		/// USB経由の転送対応判定
		/// </summary>
		/// <returns>true:サポートする false:サポートしない</returns>
		public bool IsTransferUsbSupported()
		{
			return false;
		}
    }
}
