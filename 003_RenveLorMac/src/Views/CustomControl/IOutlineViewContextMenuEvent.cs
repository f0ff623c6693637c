/*
 * Contract for supplying an outline view's context menu and selecting a row by index.
 */
using System;
using AppKit;
namespace RenveLor.Mac.Views.CustomControl
{
	public interface IOutlineViewContextMenuEvent
	{
		NSMenu getMenuList();

		void selectRow(nint index);
	}
}
