/*
 * Hosts an image-trace canvas: it loads a raster image, lets the user pick a selection frame and
 * paint add/delete masks, and sends the image, mask and frame to ImageTraceManager for preview or
 * final tracing. Each constructor only stores settings and image info. The canvas view is built
 * later, once the base class raises OnManagerInitialized, so selection properties read 0 until
 * then. Each trace call starts its work on a background task, shows a wait indicator that the task
 * dismisses on the main thread, and then reads the shared result. Mask bytes, image size and DPI
 * fields are shared between painting, previews and image updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenveLor.Core.Models;
using RenveLor.Core.Services;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Figure.UnionDivide;
using static ScanCanvas.Global;
using ScanCanvas.ImageTrace;
using ScanCanvas.Structures;

namespace RenveLor.Core.ViewModels
{
    using ImageTraceManager = RenveLor.Core.Models.ImageTraceManager;
    public class ImageTraceCanvasViewModel : RenveLor.Core.ViewModels.DrawableViewModel
    {
        /// <summary>
        /// Created in ImageTraceCanvasViewModel_OnManagerInitialized, so it is null right after
        /// construction.
        /// </summary>
        private ImageTraceView imageTraceView;

        /// <summary>
        /// Set from the image in updateImageInfo and replaced by the DPI returned with a successful
        /// preview; used to turn pixel widths into unit strings.
        /// </summary>
        public float horizontalDpi;

        public float verticalDpi;

        /// <summary>
        /// Mask drawn on the ink canvas, captured with GetDrawData at the image's pixel size and
        /// the screen DPI. Null means no mask has been captured since the last image update or
        /// trace-mode change.
        /// </summary>
        private byte[] imageMaskData;

        private int imageWidth;

        private int imageHeight;

        /// <summary>
        /// Set only during an EIT preview, and true when that preview had to capture the mask
        /// itself.
        /// </summary>
        private bool isFirstProcEIT;

        /// <summary>
        /// Together with isUdateImage, makes the first EIT preview after UpdateImage reset the
        /// selection frame.
        /// </summary>
        private bool isEitProc;

        /// <summary>
        /// Set by UpdateImage and cleared only by an EIT preview that finishes with
        /// COMPLETE_INTERNAL.
        /// </summary>
        private bool isUdateImage;

        /// <summary>
        /// Scale percent that UpdateImage restores when a new image is loaded.
        /// </summary>
        private const double DEFAULT_SCALE = 100;

        public ScanCanvas.Manager ImageTraceCanvasManager
        {
            get
            {
                // Returns null until the base class has added a manager, so callers that
                // dereference it need the manager to be initialized.
                if (this.ManagerList.Count < 1)
                {
                    return null;
                }

                return this.ManagerList[0];
            }
        }

        public double SelectedImageLeft
        {
            // Frame coordinates are in original-image pixels, not canvas units, which is what the
            // trace calls expect after rounding.
            get { return this.imageTraceView == null
                    ? 0
                    : this.imageTraceView.GetSelectionFrameCoordinateOnOriginalImage().Left; }
        }

        public double SelectedImageTop
        {
            get { return this.imageTraceView == null
                    ? 0
                    : this.imageTraceView.GetSelectionFrameCoordinateOnOriginalImage().Top; }
        }

        public double SelectedImageWidth
        {
            get { return this.imageTraceView == null
                    ? 0
                    : this.imageTraceView.GetSelectionFrameCoordinateOnOriginalImage().Width; }
        }

        public double SelectedImageHeight
        {
            get { return this.imageTraceView == null
                    ? 0
                    : this.imageTraceView.GetSelectionFrameCoordinateOnOriginalImage().Height; }
        }

        public string SelectedImageWidthWithUnit
        {
            // Converts the selection width in pixels with the horizontal DPI; vertical uses
            // verticalDpi below.
            get { return UnitManager.Instance.GetLengthWithUnitFromPixel(this.SelectedImageWidth, this.horizontalDpi); }
        }

        public string SelectedImageHeightWithUnit
        {
            get { return UnitManager.Instance.GetLengthWithUnitFromPixel(this.SelectedImageHeight, this.verticalDpi); }
        }

        public byte[] ImageBinData { get; private set; }

        public enum ZOOM_TYPE
        {
            ZOOM_IN = 1,

            ZOOM_OUT = -1
        }

        /// <summary>
        /// ZOOM_IN gives +10 and ZOOM_OUT gives -10, added to ScalePercent by changeZoomScale.
        /// </summary>
        private int getZoomScaleStep(ZOOM_TYPE zoomtype)
        {
            return ZOOM_SCALE_RATE * (int)zoomtype;
        }

        private DoublePoint GetSelectionCenterPoint()
        {
            // Takes the frame center in canvas coordinates and maps it to screen coordinates so
            // zoom stays anchored on the selection.
            var centerPoint = this.imageTraceView.GetSelectionFrameCoordinateOnCanvas().CenterPoint;
            return NativeOperator.CanvasToScreen(this.ImageTraceCanvasManager, centerPoint.X, centerPoint.Y);
        }

        /// <summary>
        /// Raised after the mask is recaptured, on mouse-up over the canvas and by AllCrear.
        /// </summary>
        public event Action OnCreateDrawData;

        /// <summary>
        /// Maps the view's add, delete and eraser cursor names to the platform cursor kinds.
        /// </summary>
        protected override void SetToolModeCursor()
        {
            var cursorService = Mvx.Resolve<ICursorService>();
            cursorService.RegisterUserCursor(ImageTraceView.EITCursorNames.AddCursor, CursorKind.IncreaseStroke);
            cursorService.RegisterUserCursor(ImageTraceView.EITCursorNames.DeleteCursor, CursorKind.ReduceStroke);
            cursorService.RegisterUserCursor(ImageTraceView.EITCursorNames.EraserCursor, CursorKind.Erase);
        }

        public override void Dispose()
        {
            // Unhooks the handler added in each constructor before base cleanup.
            this.OnManagerInitialized -= this.ImageTraceCanvasViewModel_OnManagerInitialized;
            base.Dispose();
        }

        public ImageTraceCanvasViewModel(string imageFilePath, RenveLor.Core.Models.ImageTraceManager.TraceProcType traceProcType, int colorCount, bool shouldIncludeBackground)
            : base(15)
        {
            this.initCommonSetting(traceProcType, colorCount, shouldIncludeBackground);

            // The path is read into bytes, and DPI then comes from those bytes because no explicit
            // DPI is passed.
            this.updateImageInfo(RenveLor.Core.Models.ImageTraceManager.Instance.GetImageBinData(imageFilePath));

            this.OnManagerInitialized += this.ImageTraceCanvasViewModel_OnManagerInitialized;
        }

        public ImageTraceCanvasViewModel(ScanData scanData, RenveLor.Core.Models.ImageTraceManager.TraceProcType traceProcType, int colorCount, bool shouldIncludeBackground)
            : base(15)
        {
            this.initCommonSetting(traceProcType, colorCount, shouldIncludeBackground);

            // Scan data carries its own DPI, which takes precedence over any DPI embedded in the
            // bytes.
            this.updateImageInfo(scanData.ByteData, scanData.Dpi);

            this.OnManagerInitialized += this.ImageTraceCanvasViewModel_OnManagerInitialized;
        }

        public ImageTraceCanvasViewModel(ScanCanvas.IFreeForm freeForm, RenveLor.Core.Models.ImageTraceManager.TraceProcType traceProcType, int colorCount, bool shouldIncludeBackground)
            : base(15)
        {
            this.initCommonSetting(traceProcType, colorCount, shouldIncludeBackground);

            // Uses the transformed image of the figure, whereas UpdateImage(IFreeForm) uses
            // Base64Image.
            this.updateImageInfo(Convert.FromBase64String(freeForm.Figure.Base64ImageTransformed));

            this.OnManagerInitialized += this.ImageTraceCanvasViewModel_OnManagerInitialized;
        }

        private void initCommonSetting(RenveLor.Core.Models.ImageTraceManager.TraceProcType traceProcType, int colorCount, bool shouldIncludeBackground)
        {
            this.TraceProcType = traceProcType;
            this.ColorCount = colorCount;
            this.ShouldIncludeBackground = shouldIncludeBackground;
        }

        /// <summary>
        /// An explicit DPI wins, and otherwise ImageTraceManager reads it from the image bytes.
        /// Width and height come from the image size's X and Y.
        /// </summary>
        private void updateImageInfo(byte[] imageData, Dpi imageDpi = null)
        {
            this.ImageBinData = imageData;

            var dpi = imageDpi ?? ImageTraceManager.Instance.GetDpi(ImageBinData);
            var imageSize = RenveLor.Core.Models.ImageTraceManager.Instance.GetImageSize(ImageBinData);
            this.imageWidth = imageSize.X;
            this.imageHeight = imageSize.Y;
            this.horizontalDpi = dpi.HorizontalDpi;
            this.verticalDpi = dpi.VerticalDpi;
        }

        public RenveLor.Core.Models.ImageTraceManager.TraceProcType TraceProcType { get; set; }

        public int ColorCount { get; set; }

        public bool ShouldIncludeBackground { get; set; }

        private void ImageTraceCanvasViewModel_OnManagerInitialized()
        {
            // Runs once the canvas manager exists. It applies default settings, builds the view,
            // hooks mouse-up for mask capture and loads the image.
            CanvasSettingManager.Instance.SetImageTraceViewDefaultSetting(this.ImageTraceCanvasManager);
            this.imageTraceView = new ImageTraceView(this.ImageTraceCanvasManager, 14);

            this.ImageTraceCanvasManager.CanvasManager.CanvasBack.InkCanvasMouseLeftButtonUp += this.CanvasBack_InkCanvasMouseLeftButtonUp;

            // The ink canvas is created only when EIT is supported. The frame is not reset,
            // because the view is new.
            this.LoadImage(this.ImageBinData, false, RenveLor.Core.CDI.Resolve<ISupportFunctionService>().IsEITSupported());
            // Leaves the ink canvas in VISIBLE_DRAW mode after the first load.
            this.HiddenInkCanvas();
        }

        private void CanvasBack_InkCanvasMouseLeftButtonUp(object sender, ScanCanvas.Structures.SCMouseEventArgs e)
        {
            // Each mouse-up recaptures the whole mask, so imageMaskData always reflects the last
            // stroke.
            var dpi = RenveLor.Core.Models.ImageTraceManager.Instance.GetScreenDpi();
            this.imageMaskData = this.ImageTraceCanvasManager.CanvasManager.CanvasBack.GetDrawData(
                this.imageWidth,
                this.imageHeight,
                dpi.HorizontalDpi,
                dpi.VerticalDpi);

            if (this.OnCreateDrawData != null)
            {
                this.OnCreateDrawData();
            }
        }

        private const int ZOOM_SCALE_RATE = 10;

        private const int penWidth = 60;

        private const int penHeight = 60;

        private const int eraserWidth = 436;

        private const int eraserHeight = 436;

        /// <summary>
        /// Builds a preview of the trace for the current selection and loads the resulting image
        /// into the canvas. It returns the trace result code, and only COMPLETE_INTERNAL and
        /// N001_GRAPHCUT_FAILED change the displayed image and DPI.
        /// </summary>
        public ImageTraceManager.ImageTraceResult PreviewImageTrace(RenveLor.Core.Models.ImageTraceManager.TraceProcType traceProcType, int colorCount,
            bool shouldIncludeBackground, bool traceOutsideEdge, RenveLor.Core.Models.ImageTraceManager.SmoothingLevel smoothingLevel, bool changeTraceMode)
        {
            Tuple<ImageTraceManager.ImageTraceResult, byte[], Dpi> result = null;
            var indicatorDialogService = RenveLor.Core.CDI.Resolve<IIndicatorDialogService>();

            if (traceProcType == ImageTraceManager.TraceProcType.EIT_OPTION)
            {
                // EIT hides the selector because the painted mask, not the frame handles, is being
                // edited.
                this.isEitProc = true;
                this.isFirstProcEIT = false;
                this.ImageTraceCanvasManager.CanvasManager.CanvasSelect.HiddenSelector();

                // With no mask captured yet, the current ink canvas is captured now, which marks
                // this as the first EIT pass.
                if (this.imageMaskData == null)
                {
                    var dpi = RenveLor.Core.Models.ImageTraceManager.Instance.GetScreenDpi();
                    this.imageMaskData = this.ImageTraceCanvasManager.CanvasManager.CanvasBack.GetDrawData(
                        this.imageWidth,
                        this.imageHeight,
                        dpi.HorizontalDpi,
                        dpi.VerticalDpi);
                    this.isFirstProcEIT = true;
                }

                // The task reads the Selected* properties from the background thread and then
                // dismisses the indicator through the main thread.
                Task.Run(() => {
                    if(this.isFirstProcEIT){
                        result = ImageTraceManager.Instance.CreateEnhancePreviewDataAdvance(
                            this.ImageBinData,
                            this.imageMaskData,
                            (int)Math.Round(this.SelectedImageLeft),
                            (int)Math.Round(this.SelectedImageTop),
                            (int)Math.Round(this.SelectedImageWidth),
                            (int)Math.Round(this.SelectedImageHeight),
                            smoothingLevel,
                            traceOutsideEdge);
                    }else{
                        result = ImageTraceManager.Instance.CreateEnhancePreviewDataAdvance(
                            this.ImageBinData,
                            this.imageMaskData,
                            (int)Math.Round(this.SelectedImageLeft),
                            (int)Math.Round(this.SelectedImageTop),
                            (int)Math.Round(this.SelectedImageWidth),
                            (int)Math.Round(this.SelectedImageHeight),
                            smoothingLevel,
                            traceOutsideEdge);
                    }
                    this.InvokeOnMainThread(() => indicatorDialogService.Dismiss());
                });
            }
            else
            {
                //読み込み後から、EITの選択範囲を変更する事ができないので、ここで初期化しておく
                this.ImageTraceCanvasManager.CanvasManager.CanvasSelect.VisibleSelector();
                Task.Run(() => { result = RenveLor.Core.Models.ImageTraceManager.Instance
                    .CreatePreviewData(this.ImageBinData,
                        (int)Math.Round(this.SelectedImageLeft),
                        (int)Math.Round(this.SelectedImageTop),
                        (int)Math.Round(this.SelectedImageWidth),
                        (int)Math.Round(this.SelectedImageHeight),
                        traceProcType, colorCount, shouldIncludeBackground);
                    this.InvokeOnMainThread(() => indicatorDialogService.Dismiss());
                });
            }

            // Shows the wait indicator after starting the task. result is read only after Show
            // returns.
            indicatorDialogService.Show(RenveLor.Resources.Strings.Resources.LABEL_WAIT);

            if (result.Item1 == ImageTraceManager.ImageTraceResult.COMPLETE_INTERNAL)
            {
                if (changeTraceMode)
                {
                    // A trace-mode change discards the mask, so the next EIT preview recaptures it
                    // from the canvas.
                    this.imageMaskData = null;
                }

                // First EIT preview after UpdateImage: it reloads with a reset frame and a new ink
                // canvas, then clears both flags so later previews keep the frame.
                if (isUdateImage && isEitProc)
                {
                    this.LoadImage(result.Item2, true, true);
                    isUdateImage = false;
                    isEitProc = false;
                }
                else
                {
                    this.LoadImage(result.Item2, false, changeTraceMode);
                }

                // The preview image can carry a different DPI, so later unit strings use it.
                this.horizontalDpi = result.Item3.HorizontalDpi;
                this.verticalDpi = result.Item3.VerticalDpi;
            }
            else if (result.Item1 == ImageTraceManager.ImageTraceResult.N001_GRAPHCUT_FAILED)
            {
                // A graph-cut failure still shows the returned image and DPI, but the update flags
                // stay set.
                this.LoadImage(result.Item2, false, changeTraceMode);
                this.horizontalDpi = result.Item3.HorizontalDpi;
                this.verticalDpi = result.Item3.VerticalDpi;
            }

            // DPI may have changed, so bound width and height labels are refreshed on every
            // outcome.
            this.RaisePropertyChanged(() => this.SelectedImageWidthWithUnit);
            this.RaisePropertyChanged(() => this.SelectedImageHeightWithUnit);

            return result.Item1;
        }

        /// <summary>
        /// Runs the final trace and returns the result code with the SVG path attributes. EIT
        /// passes the stored mask; other modes pass color count and background options.
        /// </summary>
        public Tuple<ImageTraceManager.ImageTraceResult, List<SVGPathAttr>> ExecuteImageTrace(RenveLor.Core.Models.ImageTraceManager.TraceProcType traceProcType, int colorCount,
            bool shouldIncludeBackground, bool traceOutsideEdge, RenveLor.Core.Models.ImageTraceManager.SmoothingLevel smoothingLevel)
        {
            /*
             * FreeFormScreen.xamlの表示のタイミングの原因で画面更新を挟みたいので、
             * 処理をスレッドにして、画面描画の後続き処理にしてます。
             * 
             * スレッド化後の修正時に追記
             * スレッドが反映される前にやってくる場合もあり、一先ずIndicatorは表示を試みる。
             */
            Tuple<ImageTraceManager.ImageTraceResult, List<SVGPathAttr>> result = null;
            var indicatorDialogService = RenveLor.Core.CDI.Resolve<IIndicatorDialogService>();

            if (traceProcType == ImageTraceManager.TraceProcType.EIT_OPTION)
            {
                Task.Run(() => { result = ImageTraceManager.Instance
                    .CreateEnhanceImageTraceData(this.ImageBinData, this.imageMaskData,
                        (int)Math.Round(this.SelectedImageLeft),
                        (int)Math.Round(this.SelectedImageTop),
                        (int)Math.Round(this.SelectedImageWidth),
                        (int)Math.Round(this.SelectedImageHeight),
                        smoothingLevel, traceOutsideEdge);
                    this.InvokeOnMainThread(() => indicatorDialogService.Dismiss());
                });
            }
            else
            {
                Task.Run(() => { result = RenveLor.Core.Models.ImageTraceManager.Instance
                    .CreateImageTraceData(this.ImageBinData,
                        (int)Math.Round(this.SelectedImageLeft),
                        (int)Math.Round(this.SelectedImageTop),
                        (int)Math.Round(this.SelectedImageWidth),
                        (int)Math.Round(this.SelectedImageHeight),
                        traceProcType, colorCount, shouldIncludeBackground);
                    this.InvokeOnMainThread(() => indicatorDialogService.Dismiss());
                });
            }
            // As in PreviewImageTrace, the indicator is shown after the task starts, and result is
            // returned once Show returns.
            indicatorDialogService.Show(RenveLor.Resources.Strings.Resources.LABEL_WAIT);

            return result;
        }

        /// <summary>
        /// Wraps the bytes as a background figure and loads it into the view, optionally resetting
        /// the selection frame.
        /// </summary>
        private void LoadImage(byte[] imageFile, bool initSelectionFrame, bool createInkCanvas)
        {
            var backgoundImage = this.ImageTraceCanvasManager.FreeFormFactory.CreateBackgroundImage(imageFile);
            this.imageTraceView.LoadImage(backgoundImage, createInkCanvas); if (initSelectionFrame) this.imageTraceView.ResetFrame();

            if (createInkCanvas)
            {
                // A new ink canvas starts in pen mode with DeleteColor at 60x60.
                this.ImageTraceCanvasManager.CanvasManager.ChangeInkCanvasMode(ImageTraceUtils.InkCanvasMode.PEN_MODE, penWidth, penHeight, DeleteColor);
            }
        }

        public void UpdateImage(string imageFilePath)
        {
            this.UpdateImage(RenveLor.Core.Models.ImageTraceManager.Instance.GetImageBinData(imageFilePath));
        }

        public void UpdateImage(ScanData scanData)
        {
            this.UpdateImage(scanData.ByteData);
        }

        public void UpdateImage(IFreeForm freeForm)
        {
            // Unlike the constructor, this takes the untransformed image of the figure.
            this.UpdateImage(Convert.FromBase64String(freeForm.Figure.Base64Image));
        }

        /// <summary>
        /// Replaces the image. It clears the mask and sets isUdateImage so the next EIT preview
        /// resets the frame, then reloads with a reset frame and returns zoom to 100%.
        /// </summary>
        private void UpdateImage(byte[] byteData)
        {
            this.ImageBinData = null;
            this.imageMaskData = null;
            this.isUdateImage = true;

            this.updateImageInfo(byteData);

            this.LoadImage(this.ImageBinData, true, RenveLor.Core.CDI.Resolve<ISupportFunctionService>().IsEITSupported());

            // The zoom setting is built before ScalePercent changes and updated after, the same
            // order as in changeZoomScale.
            var settingOnZoom = new CanvasSettingOnZoom(this.ImageTraceCanvasManager.CanvasManager);
            this.ImageTraceCanvasManager.CanvasManager.ScalePercent = DEFAULT_SCALE;
            settingOnZoom.Update();
        }

        public void ZoomIn()
        {
            this.changeZoomScale(this.getZoomScaleStep(ZOOM_TYPE.ZOOM_IN));
        }

        public void ZoomOut()
        {
            this.changeZoomScale(this.getZoomScaleStep(ZOOM_TYPE.ZOOM_OUT));
        }

        /// <summary>
        /// Example: at 100% ZoomIn sets 110%, anchored on the selection center, and ZoomOut from
        /// there returns to 100%.
        /// </summary>
        private void changeZoomScale(int zoomScaleStep)
        {
            var centerPoint = this.GetSelectionCenterPoint();
            var settingOnZoom = new CanvasSettingOnZoom(this.ImageTraceCanvasManager.CanvasManager, centerPoint.X, centerPoint.Y);
            this.ImageTraceCanvasManager.CanvasManager.ScalePercent = this.ImageTraceCanvasManager.CanvasManager.ScalePercent + zoomScaleStep;
            settingOnZoom.Update();
        }

        public void CropArea()
        {
            // Turning ink off and showing the selector switches to frame editing.
            this.ImageTraceCanvasManager.CanvasManager.ChangeInkCanvasMode(ImageTraceUtils.InkCanvasMode.None);
            this.ImageTraceCanvasManager.CanvasManager.CanvasSelect.VisibleSelector();
        }

        public void AddDrawArea()
        {
            this.ImageTraceCanvasManager.CanvasManager.CanvasSelect.HiddenSelector();
            // Add strokes use AddColor and delete strokes use DeleteColor, both with a 60x60 pen.
            this.ImageTraceCanvasManager.CanvasManager.ChangeInkCanvasMode(ImageTraceUtils.InkCanvasMode.ADD_PEN_MODE, penWidth, penHeight, AddColor);
        }

        public void DeleteDrawArea()
        {
            this.ImageTraceCanvasManager.CanvasManager.CanvasSelect.HiddenSelector();
            this.ImageTraceCanvasManager.CanvasManager.ChangeInkCanvasMode(ImageTraceUtils.InkCanvasMode.PEN_MODE, penWidth, penHeight, DeleteColor);
        }

        public void Eraser()
        {
            this.ImageTraceCanvasManager.CanvasManager.CanvasSelect.HiddenSelector();
            // The eraser uses a 436x436 tip and no color.
            this.ImageTraceCanvasManager.CanvasManager.ChangeInkCanvasMode(
                ImageTraceUtils.InkCanvasMode.ERASER_MODE, eraserWidth, eraserHeight);
        }

        const string AddColor = "#FFFF00FF";

        const string DeleteColor = "#FF00FF00";

        /// <summary>
        /// Clears all strokes, then captures the now-empty canvas as the mask and notifies
        /// listeners, so imageMaskData is not null after this.
        /// </summary>
        public void AllCrear()
        {
            this.ImageTraceCanvasManager.CanvasManager.CanvasSelect.HiddenSelector();
            this.ImageTraceCanvasManager.CanvasManager.ChangeInkCanvasMode(ImageTraceUtils.InkCanvasMode.ALL_CLEAR);

            var dpi = RenveLor.Core.Models.ImageTraceManager.Instance.GetScreenDpi();
            this.imageMaskData = this.ImageTraceCanvasManager.CanvasManager.CanvasBack.GetDrawData(
                this.imageWidth,
                this.imageHeight,
                dpi.HorizontalDpi,
                dpi.VerticalDpi);
            if (this.OnCreateDrawData != null)
            {
                this.OnCreateDrawData();
            }
        }

        /// <summary>
        /// Same canvas mode as HiddenInkCanvas, but it also hides the selector.
        /// </summary>
        public void VisibleDraw()
        {
            this.ImageTraceCanvasManager.CanvasManager.CanvasSelect.HiddenSelector();
            this.ImageTraceCanvasManager.CanvasManager.ChangeInkCanvasMode(ImageTraceUtils.InkCanvasMode.VISIBLE_DRAW);
        }

        public void VisibleInkCanvas()
        {
            this.ImageTraceCanvasManager.CanvasManager.ChangeInkCanvasMode(ImageTraceUtils.InkCanvasMode.VISIBLE);
        }

        /// <summary>
        /// Despite its name, this sets VISIBLE_DRAW mode, the same mode VisibleDraw uses.
        /// </summary>
        public void HiddenInkCanvas()
        {
            this.ImageTraceCanvasManager.CanvasManager.ChangeInkCanvasMode(ImageTraceUtils.InkCanvasMode.VISIBLE_DRAW);
        }
    }
}
