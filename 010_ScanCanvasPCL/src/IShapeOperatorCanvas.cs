/*
 * Shapes are passed as object to add, move and remove, while Shapes yields IShapeWrapper.
 */
using System.Collections.Generic;

namespace ScanCanvas
{
	public interface IShapeOperatorCanvas : IPanelWrapper
	{
		void MoveShape(object shape, double x, double y);
		void AddShape(object shape, double x, double y);
		void RemoveShape(object shape);
		IEnumerable<IShapeWrapper> Shapes { get; }
	}
}
