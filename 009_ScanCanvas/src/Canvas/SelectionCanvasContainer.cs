/*
 * Hosts the selection overlay of the canvas: it adds and removes the WPF paths that make up
 * selection frames, free-form element frames and selected lines, and picks the selector a drag
 * uses. Init must run before selecting, because it caches the canvas view panel and this
 * container's panel and creates the selecting rectangle that the colour properties read and write.
 * StartSelecting builds a selector from the current tool and element state and hands it to the
 * current tool, and EndSelecting ends it and hands the tool null. Every change to the child
 * collection goes through the container's dispatcher.
 */
using ScanCanvas.Selection;
using ScanCanvas.Structures;
using ScanCanvas.Tool;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ScanCanvas.Canvas
{
    public class SelectionCanvasContainer : CanvasContainer, ISelectionCanvasContainer
    {
        /// <summary>
        /// Created by Init and wrapped by SelectingRect; the colour properties only touch it once
        /// it exists.
        /// </summary>
        private Shape mSelectingRect;
        private Panel mCanvasView;
        private Panel mSelectionCanvas;
        public IResizeToolTip ResizeToolTip { get; private set; }
        public ISelectingRect SelectingRect { get; private set; }
        private ISelectorForTool mSelection;

        public long SelectingBorderColor
        {
            get { return GetColorFromBrush(mSelectingRect?.Stroke); }
            set { if (mSelectingRect != null) mSelectingRect.Stroke = value.ToBrush();}
        }

        public long SelectingAreaColor
        {
            get { return GetColorFromBrush(mSelectingRect?.Fill); }
            set { if(mSelectingRect != null) mSelectingRect.Fill = value.ToBrush();}
        }

        public bool EnableSelection { get; set; } = true;

        public SelectionCanvasContainer(System.Windows.Controls.Canvas canvas) : base(canvas) { }
        public SelectionCanvasContainer() { }

        public void Init()
        {
            // Null when the canvas view is not a PanelWrapper, in which case StartSelecting
            // returns without doing anything.
            mCanvasView = (Owner.Owner.CanvasManager.CanvasView as PanelWrapper)?.Container;
            mSelectionCanvas = Container;
            mSelectingRect = new Rectangle()
            {
                Width = 1,
                Height = 1,
                Stroke = 0xff6e51e7L.ToBrush(),
                Fill = 0x406e51e7L.ToBrush(),
                StrokeThickness = 1,
                Visibility = Visibility.Visible
            };
            ResizeToolTip = new ResizeToolTip(this);
            SelectingRect = new SelectingRect(mSelectingRect);
        }

        /// <summary>
        /// Converts a solid brush's colour with Util.FromWinColor; a null or non-solid brush yields
        /// 0, so the colour getters read 0 before Init.
        /// </summary>
        private static long GetColorFromBrush(Brush brush)
        {
            var solidColorBrush = brush as SolidColorBrush;
            if (solidColorBrush == null) return 0;
            return Util.FromWinColor(solidColorBrush.Color);
        }

        public void Add(IUISelectionFrame frame)
        {
            // The cast requires the concrete UISelectionFrame; Invoke runs the additions
            // synchronously on the container's UI thread, so the paths are in place when Add
            // returns.
            var uiFrame = (UISelectionFrame)frame;
            Container.Dispatcher.Invoke(() =>
            {
                Container.Children.Add(uiFrame.Line.Path);
                Container.Children.Add(uiFrame.MoveBorder.Path);
                Container.Children.Add(uiFrame.MovePoint.Path);
                Container.Children.Add(uiFrame.RotationLine.Path);
                Container.Children.Add(uiFrame.RotationPoint.Path);
                // Handle points go in after the rotation parts and before the path-fitting point;
                // children with equal z-index draw in collection order.
                foreach (var point in uiFrame.Points.Values) Container.Children.Add(point.Path);
                Container.Children.Add(uiFrame.PathFittingPoint.Path);
            });
        }
        public void Remove(IUISelectionFrame frame)
        {
            var uiFrame = (UISelectionFrame)frame;
            Container.Dispatcher.Invoke(() =>
            {
                Container.Children.Remove(uiFrame.Line.Path);
                Container.Children.Remove(uiFrame.MoveBorder.Path);
                Container.Children.Remove(uiFrame.MovePoint.Path);
                Container.Children.Remove(uiFrame.RotationLine.Path);
                Container.Children.Remove(uiFrame.RotationPoint.Path);
                foreach (var point in uiFrame.Points.Values) Container.Children.Remove(point.Path);
                Container.Children.Remove(uiFrame.PathFittingPoint.Path);
            });
        }
        public void Add(IUIFreeFormElementFrame frame)
        {
            var uiFrame = (UIFreeFormElementFrame)frame;
            Container.Dispatcher.Invoke(() =>
            {
                foreach (var line in uiFrame.ControlLines)
                {
                    Container.Children.Add(line.Path);
                    // Control lines get ZIndex -2 and selected lines -1, so selected lines draw
                    // above control lines.
                    line.ZIndex = -2;
                }
                foreach (var point in uiFrame.Points)
                {
                    Container.Children.Add(point.Path);
                }
            });
        }
        public void Add(UIFreeFormSelectedLine line)
        {
            Container.Dispatcher.Invoke(() =>
            {
                Container.Children.Add(line.Path);
                line.ZIndex = -1;
            });
        }
        public void Add(IUIFreeFormSelectedLine line) { Add((UIFreeFormSelectedLine)line); }
        /// <summary>
        /// Only the line's path leaves the canvas; the line object itself is not changed.
        /// </summary>
        public void Remove(IUIFreeFormSelectedLine line) { Remove(((UIFreeFormSelectedLine)line).Path); }
        public void Remove(IUIFreeFormElementFrame frame)
        {
            var uiFrame = (UIFreeFormElementFrame)frame;
            Container.Dispatcher.Invoke(() =>
            {
                foreach (var point in uiFrame.Points)
                {
                    // Lines attached to each point are removed along with it, and afterwards the
                    // point and control line lists are emptied.
                    foreach (var line in point.Lines) Container.Children.Remove(line.Path);                    
                    Container.Children.Remove(point.Path);
                }
                uiFrame.Points.Clear();
                foreach (var line in uiFrame.ControlLines) Container.Children.Remove(line.Path);
                uiFrame.ControlLines.Clear();
                foreach (UIFreeFormSelectedLine line in uiFrame.SelectedLines.Items)
                {
                    Container.Children.Remove(line.Path);
                }
            });
            // Runs after Invoke returns, because Invoke waits for the removals that enumerate
            // SelectedLines.Items.
            uiFrame.SelectedLines.Clear();
        }
        internal void Remove(Path path)
        {
            Container.Dispatcher.Invoke(() =>
            {
                Container.Children.Remove(path);
            });
        }

        private bool IsSelectionStarted()
        {
            return mSelection != null && mSelection.IsStart;
        }

        public void StartSelecting(SCMouseEventArgs e)
        {
            if (mCanvasView == null || mSelectionCanvas == null) return;
            // A selection already in progress keeps its selector; no new one is made.
            if(IsSelectionStarted()) return;
            SetSelector(true);
        }

        public void EndSelecting(SCMouseEventArgs e)
        {
            SetSelector(false);
        }

        private void SetSelector(bool selecting)
        {
            if (selecting)
            {
                if(IsSelectionStarted()) mSelection.End();
                // Priority: the zoom tool gets a ZoomSelector, otherwise an active element manager
                // gets a point selector over its free-form element, otherwise a NormalSelector.
                if (Owner.Owner.ToolManager.Current is ToolZoom) mSelection = new ZoomSelector(this);                
                else if(Owner.Owner.ElementManager.IsActive()) mSelection = new ElementPointSelector(this, Owner.Owner.ElementManager.FreeForm);
                else mSelection = new NormalSelector(this);
            }
            else
            {
                if (mSelection != null)
                {
                    // Only a started selector is ended; dropping it makes the next StartSelecting
                    // build a fresh one.
                    if (mSelection.IsStart) mSelection.End();
                    mSelection = null;
                }
            }
            // The current tool receives the result either way, including null after EndSelecting.
            Owner.Owner.ToolManager.Current.AssignSelector(mSelection);
        }
        public void VisibleSelector()
        {
            // Both panels switch together; Hidden keeps their layout space, unlike Collapsed.
            mCanvasView.Visibility = Visibility.Visible;
            mSelectionCanvas.Visibility = Visibility.Visible;
        }
        public void HiddenSelector()
        {
            mCanvasView.Visibility = Visibility.Hidden;
            mSelectionCanvas.Visibility = Visibility.Hidden;
        }
    }
}
