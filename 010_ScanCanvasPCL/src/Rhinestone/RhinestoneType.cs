/*
 * The values are explicit; ReadyMade is 0 and therefore the default.
 */
namespace ScanCanvas.Rhinestone
{
	public enum RhinestoneType
	{
		ReadyMade = 0,// レディメイドのラインストーン
		OrderMade = 1,// オーダーメイドのラインストーン
	}
}
