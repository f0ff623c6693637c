/*
 * Code-behind for a DrawableView whose canvas is created only after its view model reports that
 * the view has loaded. When the data context changes, InitializeManager takes the new value as an
 * ImageTraceCanvasViewModel and subscribes loadedAction to its OnViewLoaded event. That callback
 * then adds an image-trace canvas manager built on RootGrid.
 */
using RenveLor.Core.ViewModels;
using ScanCanvas;
using ScanCanvas.Canvas;
using static ScanCanvas.Geometry.UnitConverter;
using System.Windows.Controls;

namespace RenveLor.Wpf.Views
{
    /// <summary>
    /// ImageTraceCanvasView.xaml の相互作用ロジック
    /// </summary>
    public partial class ImageTraceCanvasView : DrawableView
    {
        public ImageTraceCanvasView()
        {
            InitializeComponent();
        }

        protected override void InitializeManager(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The new data context must be an ImageTraceCanvasViewModel, because the cast yields
            // null for any other value. Each change adds one more subscription.
            drawableViewModel = e.NewValue as ImageTraceCanvasViewModel;
            drawableViewModel.OnViewLoaded += loadedAction;
        }

        /// <summary>
        /// MvvmCrossのウィンドウLoadedイベントが発生してから実行されるアクションを設定
        /// </summary>
        private void loadedAction()
        {
            //キャンバスを作成
            drawableViewModel.AddNewManager(new CanvasCreator(RootGrid), new DependencyInjectionService(), new UnitVec2(50, 40), DrawableViewModel.ManagerType.ImageTraceCanvas);
        }
    }
}
