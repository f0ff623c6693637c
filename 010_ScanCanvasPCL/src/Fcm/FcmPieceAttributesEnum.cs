/*
 * Flag bits that combine with bitwise OR; for example, SeamAllowance | TestPattern is 66. The
 * trailing comments give each value in hexadecimal.
 */
namespace ScanCanvas.Fcm
{
	/// <summary>
	/// FCM用
	/// 現在の所使用予定はありません。
	/// </summary>
	[global::System.FlagsAttribute]
	public enum FcmPieceAttribute
	{
		LicenseDesign = 1,  //1
		SeamAllowance = 2,   //2
		ProhibitionOfSeamAllowanceSetting = 4,//4
		NoAspectRatioChangeProhibited = 8,  //8
		JudgeByUsingAPerfectMaskAtAutoLayout = 32,  //20
		TestPattern = 64,   // 40
		ProhibitionOfEdit = 128, //80
		ProhibitionOfTool = 256, //100 
	}
}
