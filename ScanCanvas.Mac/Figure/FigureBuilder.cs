/*
 * Creates the Mac figures and UI helpers the engine asks for. FigureBuilder turns a figure type
 * into a path or image element bound to the manager given by SetManager; FreeFormFactory wraps
 * selection frames, node-editing frames and background images; BackgroundImage reads its pixel
 * size from the image data on first request and keeps it.
 */
using ScanCanvas.Canvas;
using ScanCanvas.ImageTrace;
using ScanCanvas.SCUIElements;
using ScanCanvas.Selection;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Figure
{
    public class FigureBuilder : IFigureBuilder
    {
        /// <summary>
        /// Null until SetManager runs; elements built before then receive null.
        /// </summary>
        private IManager manager;

        public void SetManager(IManager manager)
        {
            this.manager = manager;
        }

        public IFigure Build(FigureType figType, string base64Image = "")
        {
            switch (figType)
            {
                case FigureType.path:
                    return new PathElement(manager);

                case FigureType.Image:
                    // base64Image is used only here; path elements ignore it.
                    return new ImageElement(manager, base64Image);

                default:
                    // Any other figure type gives null, which callers must check.
                    return null;
            }
        }
    }

    /// <summary>
    /// 選択枠・節点編集の枠・背景画像の生成
    /// </summary>
    public class FreeFormFactory : IFreeFormFactory
    {
        public IUISelectionFrame CreateSelectionFrame(IScanCanvasObject scobject, ISelectionCanvasContainer canvasContainer)
        {
            return new UISelectionFrame(scobject, canvasContainer);
        }

        public IUIFreeFormElementFrame CreateElementFrame(IFreeForm freeForm, ISelectionCanvasContainer canvasContainer)
        {
            return new UIFreeFormElementFrame(freeForm, canvasContainer);
        }

        public IBackgroundImage CreateBackgroundImage(byte[] imageData)
        {
            return new BackgroundImage(imageData);
        }
    }

    public class BackgroundImage : BackgroundImageBase
    {
        /// <summary>
        /// Empty until the first GetSize, then reused so the data is read only once.
        /// </summary>
        private DoubleSize? size;

        public BackgroundImage(byte[] imageData) : base(imageData)
        {
        }

        protected override DoubleSize GetSize()
        {
            if (!size.HasValue)
            {
                // Only the header is read through the codec; data it cannot recognise gives a 0 ×
                // 0 size, which is cached like any other.
                using (var codec = SKCodec.Create(new SKMemoryStream(Source)))
                {
                    size = codec == null ? new DoubleSize(0, 0) : new DoubleSize(codec.Info.Width, codec.Info.Height);
                }
            }
            return size.Value;
        }
    }
}
