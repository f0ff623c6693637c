using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
    /// <summary>
    /// macOS用PDF関連処理サービスクラス
    /// </summary>
    public class PDFService : IPDFService
    {
    }
}
