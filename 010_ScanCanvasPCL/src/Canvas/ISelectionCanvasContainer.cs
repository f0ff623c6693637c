/*
 * Canvas contract for selection visuals. Paired Add and Remove overloads attach frames and
 * selected lines, and VisibleSelector and HiddenSelector toggle the selector.
 */
using System.Collections.Generic;
using ScanCanvas.Selection;

namespace ScanCanvas.Canvas
{
	public interface ISelectionCanvasContainer
		: ICanvasContainer, IPanelWrapper, IShapeOperatorCanvas, ICollection<IFigure>
	{
		long SelectingBorderColor { get; set; }
		long SelectingAreaColor { get; set; }
		bool EnableSelection { get; set; }
		void Init();
		/// <summary>
		/// These overloads sit beside ICollection&lt;IFigure&gt;.Add, and the argument's static
		/// type picks which one runs.
		/// </summary>
		void Add(IUISelectionFrame frame);
		void Remove(IUISelectionFrame frame);
		void Add(IUIFreeFormElementFrame frame);
		void Remove(IUIFreeFormElementFrame frame);
		void Add(IUIFreeFormSelectedLine line);
		void Remove(IUIFreeFormSelectedLine line);

		ISelectingRect SelectingRect { get; }

		void VisibleSelector();
		void HiddenSelector();

		IResizeToolTip ResizeToolTip { get; }

	}
}
