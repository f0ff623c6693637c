/*
 * Receives the control as object, so each handler must cast it.
 */
namespace ScanCanvas
{
	public delegate void OperateRawControlDelegate(object control);
}
