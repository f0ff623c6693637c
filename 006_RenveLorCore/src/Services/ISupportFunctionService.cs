/*
 * Fourteen feature-support queries, each a parameterless method returning a bool. An
 * implementation therefore decides support from its own state, not from any argument the caller
 * passes.
 */
namespace RenveLor.Core.Services
{
    /// <summary>
    /// プラットフォームごとに対応している機能を返すサービス
    /// </summary>
    public interface ISupportFunctionService
    {
        bool IsEITSupported();

        bool IsEmbossSupported();

        bool IsFoilSupported();

        bool IsImageImportSupported();

        bool IsRhinestoneSupported();

        bool IsRollFeederSupported();

        bool IsStampSupported();

        bool IsContentsCatalogSupported();

        bool IsPerforatingSupported();

        bool IsPrintToCutSupported();

        bool IsArtBoardLandscapeSupported();

        bool IsScanNCutLinkSupported();

        bool IsVinylBladeSupported();

        bool IsTransferUsbSupported();
    }
}
