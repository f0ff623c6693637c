/*
 * NoSelection is 0, so an unset state means nothing is selected.
 */
namespace ScanCanvas.Selection
{
	public enum SelectionState
	{
		NoSelection,
		SingleSelection,
		MultiSelection,
		ElementSelection,
	}
}
