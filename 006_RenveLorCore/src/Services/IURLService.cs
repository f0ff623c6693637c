/*
 * Supplies connection and help URLs as strings from parameterless methods, one per destination.
 * DecodeUriString is the only method that takes input, and GetServerNo returns a server number as
 * an int.
 */
namespace RenveLor.Core.Services
{
    /// <summary>
    /// 接続先URLを返すサービス
    /// </summary>
    public interface IURLService
    {
        string GetURLForCommon();

        string GetURLForCW();

        string GetURLForWebView();

        string GetURLForNews();

        string DecodeUriString(string encodeString);

        string GetURLForQRG();

        string GetURLForHelpRhinestone();

        string GetURLForHelpSticker();

        string GetURLForHelpEIT();

        string GetURLForHelpRollFeeder();

        string GetURLForHelpPerforating();

        string GetURLForHelpPrintToCut();

        string GetURLForHelpVBK();

        string GetURLForInstructionManual();

        int GetServerNo();
    }
}
