/*
 * Edit mode that exposes its Group and decides selection through an IManager.
 */
namespace ScanCanvas.EditMode
{
	public interface IEditMode
	{
		IGroup Group {
			get;
		}

		IScanCanvasObject GetSelectionObject(IManager manager, IScanCanvasObject obj);

		void SelectAll(IManager manager);
	}
}
