/*
 * Contract for the current selection: its items and count, a SelectionState with a change event,
 * the selection frame, the frame-hit state, and moves in a given Unit. Its methods select,
 * deselect, remove and refresh objects, and StopUpdating returns an IDisposable that a using block
 * can scope.
 */
using System;
using System.Collections.Generic;
using static ScanCanvas.Geometry.UnitConverter;

namespace ScanCanvas.Selection
{
	public interface ISelectionManager : IManagerBase
	{
		IList<IScanCanvasObject> Items { get; }
		int Count { get; }
		ISelectionGroup SelectionGroup { get; }
		SelectionState SelectionState { get; set; }
		IUISelectionFrame SelectionFrame { get; }
		SelectingFrameOn FrameOn { get; set; }
		event EventHandler SelectionStateChanged;

		void Clear();
		void SelectAll();
		void Reselect();
		bool SelectAndClear(IScanCanvasObject obj);
		/// <summary>
		/// A single argument binds to this overload and gets a bool back, because the normal form
		/// beats the params overload. Two or more arguments call the void version.
		/// </summary>
		bool Select(IScanCanvasObject obj);
		void Select(params IScanCanvasObject[] objects);
		bool SelectAndEdit(IScanCanvasObject obj);
		bool Deselect(params IScanCanvasObject[] objects);
		void Remove();
		bool IsSelected(IScanCanvasObject obj);
		bool IsSelectedGroup(IScanCanvasObject obj);
		void Update();
		void Update(IEnumerable<IScanCanvasObject> objects);
		void HideSelectionFrameWhenMulipleSelection();
		void ShowSelectionFrameWhenMulipleSelection();
		void Remove(IScanCanvasObject obj);
        void RemoveObject(IScanCanvasObject scanCanvasObject);
		void Move(double x , double y, Unit unit);
		//バウンディングボックス左上隅により、移動の抑制をかける。
		void MoveWithFixedDistance(double x, double y, Unit unit);
		//X方向に対しての、バウンディングボックス左上隅により、移動の抑制をかける。
		void MoveWithFixedDistanceX(double x, Unit unit);
		//Y方向に対しての、バウンディングボックス左上隅により、移動の抑制をかける。
		void MoveWithFixedDistanceY(double y, Unit unit);
		void UpdateSelectionState();
		void DeselectLockedObject();
		IResizeToolTip ResizeToolTip { get; }
		void Zoom();
        IDisposable StopUpdating();
    }
}
