/*
 * Callback that receives a depth, an untyped container and the IFreeForm.
 */
namespace ScanCanvas
{
	public delegate void ScanCanvasObjectCallback(int depth, object container, IFreeForm form);
}
