/*
 * It has no access modifier, so it is internal to this assembly.
 */
namespace ScanCanvas.Figure.UnionDivide
{
	enum ConnectType
	{
		CTYPE_S_S,
		CTYPE_S_E,
		CTYPE_E_S,
		CTYPE_E_E
	}
}
