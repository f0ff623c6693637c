/*
 * Builds the stacked WPF layers of the drawing surface. A panel receives an auto-scrolling
 * ScrollViewerForCanvas, and the viewer's content becomes a Grid wrapped as GridPanel. Canvases
 * wrapped in PanelWrapper subclasses are then stacked into that grid. Each canvas is made by a
 * creator delegate, by default new T() followed by Init(canvas), and is then added to the children
 * of the given parent, either a GridPanel or a raw Grid. The factories return null rather than
 * throwing when the parent has the wrong type.
 */
using System;
using System.Windows.Controls;

namespace ScanCanvas.Canvas
{
    public class CanvasCreator : ICanvasCreator
    {
        /// <summary>
        /// Root and Main both start as the panel given to the constructor.
        /// </summary>
        public object Root { get; private set; }
        public object Main { get; private set; }
        public CanvasCreator(Panel root)
        {
            Root = root;
            Main = root;
        }

        /// <summary>
        /// Looks the name up first through Type.GetType, then in the WPF assembly that defines
        /// Control. Any exception, or a created object that is not a Control, gives null.
        /// </summary>
        public object CreateControl(string fullClassName)
        {
            try
            {
                Type type = Type.GetType(fullClassName);
                if (type == null) { type = typeof(Control).Assembly.GetType(fullClassName, true); }
                if (type == null) { return null; }
                var uiObject = Activator.CreateInstance(type) as Control;
                if (uiObject == null) { return null; }
                return uiObject;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// スクロールビュワーの作成
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public IScrollViewerWrapper CreateScrollViewerForCanvas(object parent)
        {
            var panel = parent as Panel;
            if (panel == null) { return null; }
            var scrollViewer = new ScrollViewerForCanvas();
            if (scrollViewer == null) { return null; }
            // The viewer joins the panel before its scroll bar visibility is set.
            panel.Children.Add(scrollViewer);
            //--- Canvasを利用したページが大きなサイズでも、ページ内クリア/上下にスクロールできるようにスクロールビューアを配置。縦横オートスクロールを起動。
            scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            return new ScrollViewerWrapper(scrollViewer);
        }
        /// <summary>
        /// グリッド処理.
        /// </summary>
        /// <param name="scrollviewer"></param>
        /// <returns></returns>
        public IGridPanel CreateGrid(IScrollViewerWrapper scrollviewer)
        {
            var scrollViewer = scrollviewer as ScrollViewerWrapper;
            if (scrollViewer == null) { return null; }
            var grid = new Grid();
            // The new Grid replaces whatever content the scroll viewer had.
            scrollViewer.ScrollViewer.Content = grid;
            return new GridPanel(grid);
        }
        /// <summary>
        /// 「◯◯Canvas」を作成する[Canvasクラスが出力対象]
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        private T CreateCanvasOn<T, U>(object parent, CreateSpecialCanvasDelegate<T> creator)
            where T : PanelWrapper, new()
            where U : class
        {
            // U selects which parent type is accepted, GridPanel wrappers or raw Grid panels. Any
            // other parent gives null before a canvas is made.
            var panel = parent as U;
            if (panel == null) { return null; }
            var canvas = new System.Windows.Controls.Canvas();
            // The wrapper is built first, and the canvas is attached to the parent afterwards.
            var control = creator(canvas);

            // Only one branch can apply here: a raw Grid takes the canvas directly, and a
            // GridPanel takes it into its wrapped Container.
            if ((panel as Grid) != null)
                (panel as Grid).Children.Add(canvas);

            var gridPanel = panel as GridPanel;

            if (gridPanel == null) { return control; }

            gridPanel.Container.Children.Add(canvas);
            //Children.Addしないとcontainerが入ってこないから注意

            return control;
        }

        /// <summary>
        /// GridPanel上にCanvasを作成する
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        private T CreateCanvas<T>(object parent, CreateSpecialCanvasDelegate<T> creator)
                 where T : PanelWrapper, new()
        {
            return CreateCanvasOn<T, GridPanel>(parent, creator);
        }
        private T CreateCanvas<T>(object parent)
            where T : PanelWrapper, new()
        {
            // Tries the parent as a GridPanel first and falls back to a raw Grid, so
            // CreateShapeOperatorCanvas also works on a plain Grid.
            var control = CreateCanvas<T>(parent, CreateSpecialCanvas<T>);
            if (control == null)
                control = CreateCanvasOn<T, Grid>(parent, CreateSpecialCanvas<T>);
            return control;
        }
        private delegate T CreateSpecialCanvasDelegate<T>(System.Windows.Controls.Canvas canvas) where T : PanelWrapper, new();
        
        /// <summary>
        /// The default creator uses the parameterless constructor plus Init, which is why each T
        /// must satisfy new().
        /// </summary>
        private T CreateSpecialCanvas<T>(System.Windows.Controls.Canvas canvas) where T : PanelWrapper, new()
        {
            var result = new T();
            result.Init(canvas);
            return result;
        }

        public IPanelWrapper CreateCanvasWrapper(IGridPanel parent)
        {
            return CreateCanvas<PanelWrapper>(parent);
        }

        public IShapeOperatorCanvas CreateShapeOperatorCanvas(object parent)
        {
            // Makes the same plain PanelWrapper as CreateCanvasWrapper. It returns it through the
            // shape-operator interface and accepts any parent object.
            return CreateCanvas<PanelWrapper>(parent);
        }

        public ICanvasContainer CreateCanvasContainer(IGridPanel parent)
        {
            return CreateCanvas<CanvasContainer>(parent);
        }

        public ISelectionCanvasContainer CreateSelectionCanvasContainer(IGridPanel parent)
        {
            return CreateCanvas<SelectionCanvasContainer>(parent);
        }

        public ITopCanvasContainer CreateTopCanvasContainer(IGridPanel parent)
        {
            return CreateCanvas<TopCanvasContainer>(parent);
        }

        public ICanvasBack CreateCanvasBack(IGridPanel parent)
        {
            return CreateCanvas<CanvasBack>(parent);
        }
        public ITextObjectCanvasContainer CreateTextObjectCanvasContainer(IGridPanel parent)
        {
            // Uses a custom creator so the container receives a TextGeometryCreator. Only the
            // GridPanel path is tried, so a raw Grid parent gives null.
            return CreateCanvas<TextObjectCanvasContainer>(parent, (System.Windows.Controls.Canvas canvas) => {
                if ((parent as GridPanel) == null) { return null; }
                return new TextObjectCanvasContainer(canvas, new Text.TextGeometryCreator());
            });
        }
    }
}
