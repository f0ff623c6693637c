/*
 * Holds the current tool. The generic register, get and change methods require ToolBase
 * subclasses, while Current and ChangeTool(IToolBase) accept any IToolBase. Selecting runs between
 * StartSelecting and EndSelecting.
 */
using ScanCanvas.Tool;

namespace ScanCanvas
{
	public interface IToolManager : IManagerBase
	{
		IToolBase Current { get; set; }
		bool ToolIsSelect { get; }
		bool CanClearSelection();
		void ChangeTool(IToolBase tool);
		void ChangeTool<T>() where T : ToolBase;
		void RegistTool<T>(T tool) where T : ToolBase;
		void UnregistTool<T>() where T : ToolBase;
		T GetTool<T>() where T : ToolBase;
		bool IsSelecting();
		void StartSelecting(Structures.SCMouseEventArgs e);
		void EndSelecting(Structures.SCMouseEventArgs e);
	}
}
