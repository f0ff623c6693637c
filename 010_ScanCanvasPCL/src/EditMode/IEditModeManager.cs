/*
 * Starts and ends group editing and holds the current IEditMode. When needClear is omitted, the
 * caller passes true.
 */
namespace ScanCanvas.EditMode
{
	public interface IEditModeManager
	{
		void StartGroupEditor(IScanCanvasObject obj, IGroup group);
		void StartGroupEditor(IGroup group, bool needClear = true);
		void EndGroupEditor();
		IEditMode EditMode { get; set; }
		bool ProhibitEnd { get; set; }
	}
}
