/*
 * End events carry plain EventArgs; start events carry GroupStartEditEventArgs.
 */
using System;

namespace ScanCanvas.Structures
{
	public delegate void GroupEndEditEventHandler(object sender, EventArgs e);
	public delegate void GroupStartEditEventHandler(object sender, GroupStartEditEventArgs e);
}
