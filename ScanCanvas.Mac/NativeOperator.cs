/*
 * Carries out engine requests that need AppKit or the runtime: converting points between the
 * canvas layer and the scroll content, hit testing the last mouse position, building a coarse grid
 * of the cells a figure covers, reading and writing the encrypted string files, passing mouse
 * capture to MouseDevice, and searching the call stack for given names. Panels are reached through
 * their PanelWrapper views; a panel of another type gives a null view.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using AppKit;
using ScanCanvas.Canvas;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.InputDevices;
using ScanCanvas.SCUIElements;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas
{
    /// <summary>
    /// エンジンが呼ぶ Mac 側の処理：座標変換、マウスのキャプチャ、当たり判定の格子、ファイル、呼び出し元の確認
    /// </summary>
    public class NativeOperator : INativeOperator
    {
        private static NSView ViewOf(IPanelWrapper panel) => (panel as PanelWrapper)?.View;

        /// <summary>
        /// キャンバス(SC)の点をスクロールの中身（グリッド）の座標に
        /// </summary>
        public DoublePoint CanvasToScreen(IManager manager, double x, double y)
        {
            var canvas = manager.CanvasManager;
            // Converts from the canvas view into the root view; ScreenToCanvas is the reverse
            // conversion.
            return ViewOf(canvas.CanvasRoot).ConvertPointFromView(new DoublePoint(x, y).ToCGPoint(), ViewOf(canvas.CanvasView)).ToDoublePoint();
        }

        public DoublePoint ScreenToCanvas(IManager manager, double x, double y)
        {
            var canvas = manager.CanvasManager;
            return ViewOf(canvas.CanvasView).ConvertPointFromView(new DoublePoint(x, y).ToCGPoint(), ViewOf(canvas.CanvasRoot)).ToDoublePoint();
        }

        /// <summary>
        /// 最後のマウスの位置がビューの中か
        /// </summary>
        public bool HitTestMouse(object target)
        {
            var view = target as NSView;
            // Uses the location last recorded by MouseDevice, not a fresh query; a hidden view or
            // one with a hidden ancestor never hits.
            return view != null && !view.IsHiddenOrHasHiddenAncestor && view.Bounds.Contains(MouseDevice.LocationIn(view));
        }

        /// <summary>
        /// 図形の外接矩形を cellSize 角の格子に分け、図形（塗りと線）が掛かる升を true に
        /// </summary>
        public bool[,] CreateHitTestFlag(IFreeForm form, int cellSize)
        {
            var geometry = ((BaseFreeForm)form).GetActualPathGeometry();
            var bounds = geometry.GetBounds();
            // Rounded up so partial cells count: bounds 25 wide with cellSize 10 give 3 columns;
            // empty bounds still give a 1 × 1 grid.
            var w = Math.Max(1, (int)Math.Ceiling(bounds.Width / cellSize));
            var h = Math.Max(1, (int)Math.Ceiling(bounds.Height / cellSize));
            using (var bitmap = new SKBitmap(new SKImageInfo(w, h, SKColorType.Alpha8)))
            using (var canvas = new SKCanvas(bitmap))
            using (var path = geometry.ToSKPath(FillRule.Nonzero))
            using (var paint = new SKPaint { IsAntialias = false, Style = SKPaintStyle.StrokeAndFill, StrokeWidth = Math.Max(1, form.StrokeThickness) })
            {
                bitmap.Erase(SKColors.Transparent);
                // Each bitmap pixel is one cell: with bounds.Left 100 and cellSize 10, x = 125
                // maps to (125 − 100) / 10 = 2.5, column 2.
                canvas.Scale(1f / cellSize);
                canvas.Translate((float)-bounds.Left, (float)-bounds.Top);
                canvas.DrawPath(path, paint);
                var flags = new bool[w, h];
                for (var x = 0; x < w; x++)
                    for (var y = 0; y < h; y++)
                        flags[x, y] = bitmap.GetPixel(x, y).Alpha > 0;
                return flags;
            }
        }

        // .fcmx は AES-256-CBC/PKCS7 で暗号化する（鍵と IV は ThumbnailProvider の keyString / ivString：すべて 0）
        private static readonly byte[] FileKey = new byte[32], FileIV = new byte[16];

        public void SaveStringToFile(string filename, string body)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = FileKey;
                // The text is UTF-8 encoded, then encrypted with FileKey and FileIV;
                // LoadStringFromFile reverses both steps, so it reads files written here.
                File.WriteAllBytes(filename, aes.EncryptCbc(Encoding.UTF8.GetBytes(body), FileIV));
            }
        }

        public string LoadStringFromFile(string filename)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = FileKey;
                return Encoding.UTF8.GetString(aes.DecryptCbc(File.ReadAllBytes(filename), FileIV));
            }
        }

        public void CaptureMouse(ICanvasContainer canvas)
        {
            // A container without a PanelWrapper view passes null, which clears any current
            // capture.
            MouseDevice.Capture(ViewOf(canvas));
        }

        public void ReleaseMouseCapture(ICanvasContainer canvas)
        {
            // Clears the capture only when this view holds it.
            MouseDevice.Release(ViewOf(canvas));
        }

        public IPathFigureMark CreatePathFigureMark(IManager manager)
        {
            return new PathFigureMark(manager);
        }

        /// <summary>
        /// 呼び出し元にその名前空間・クラスのパスを含むものがあるか
        /// </summary>
        public bool CheckCallerPath(string path)
        {
            // Substring match on each frame's full type name; the frame of this method is
            // included, so a path contained in ScanCanvas.NativeOperator always matches.
            return new StackTrace().GetFrames().Any(f => f.GetMethod()?.DeclaringType?.FullName?.Contains(path) == true);
        }

        /// <summary>
        /// 呼び出し元にそのクラスかメソッドがあるか
        /// </summary>
        public bool CheckCaller(params string[] caller)
        {
            return new StackTrace().GetFrames().Any(f =>
            {
                var method = f.GetMethod();
                // Exact match on a frame's method name or its declaring type's short name.
                return method != null && (caller.Contains(method.Name) || caller.Contains(method.DeclaringType?.Name));
            });
        }

        public XmlReaderSettings GetXmlReaderSetting()
        {
            // DOCTYPE declarations are skipped instead of stopping the read, and no resolver
            // fetches external resources.
            return new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
        }
    }
}
