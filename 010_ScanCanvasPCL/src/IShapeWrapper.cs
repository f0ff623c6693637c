/*
 * Adds a settable object Tag to a native shape owner.
 */
namespace ScanCanvas
{
	public interface IShapeWrapper : INativeShapeOwner
	{
		object Tag { get; set; }
	}
}
