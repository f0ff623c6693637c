/*
 * Tool contract with Begin, End and Update calls, cursors registered per int status, and a
 * selector assigned from outside.
 */
namespace ScanCanvas
{
	public interface IToolBase
	{
		string Name { get; }
		int InputDeviceStatus { get; }
		bool CanClearSelection { get; }
		bool Dragging { get; }
		void Begin();
		void End();
		void Update();
		void RegistCursor(int status, object cursor);
		void AssignSelector(ISelectorForTool selector);
	}
}
