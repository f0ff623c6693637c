/*
 * Standard sender-and-args delegate for AddingFreeFormArgs events.
 */
using ScanCanvas.Structures;

namespace ScanCanvas.Structures
{
	public delegate void AddingFreeFormHandler(object sender, AddingFreeFormArgs e);
}
