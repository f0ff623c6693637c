using Foundation;

namespace RenveLor.Mac.Views.Sticker
{
    partial class StickerViewController
    {
        [Outlet]
        AppKit.NSButton buttonCancel { get; set; }

        [Outlet]
        AppKit.NSButton buttonExportPDF { get; set; }

        [Outlet]
        StickerCanvasView canvasView { get; set; }

        [Outlet]
        RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownHeight { get; set; }

        [Outlet]
        RenveLor.Mac.Views.CustomControl.NumericUpDownView numericUpDownWidth { get; set; }

        [Outlet]
        AppKit.NSPopUpButton popupStickerSize { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (buttonCancel != null)
            {
                buttonCancel.Dispose();
                buttonCancel = null;
            }

            if (buttonExportPDF != null)
            {
                buttonExportPDF.Dispose();
                buttonExportPDF = null;
            }

            if (canvasView != null)
            {
                canvasView.Dispose();
                canvasView = null;
            }

            if (numericUpDownHeight != null)
            {
                numericUpDownHeight.Dispose();
                numericUpDownHeight = null;
            }

            if (numericUpDownWidth != null)
            {
                numericUpDownWidth.Dispose();
                numericUpDownWidth = null;
            }

            if (popupStickerSize != null)
            {
                popupStickerSize.Dispose();
                popupStickerSize = null;
            }
        }
    }
}
