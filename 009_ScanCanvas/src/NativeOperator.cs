/*
 * Implements the engine's platform calls on WPF. It converts points between the shape canvas and
 * the scroll root, tests whether the mouse is over an element, and builds a per-cell coverage grid
 * for a shape. It also reads and writes AES-encrypted text files, captures the mouse for a canvas,
 * creates path marks, inspects the call stack and supplies XML reader settings. The methods share
 * no state beyond the fixed file key and IV.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using ScanCanvas.Canvas;
using ScanCanvas.SCUIElements;
using ScanCanvas.Structures;

namespace ScanCanvas
{
    /// <summary>
    /// エンジンが使うWPF側の操作(座標変換・マウス・ファイル・呼び出し元)
    /// </summary>
    public class NativeOperator : INativeOperator
    {
        /// <summary>
        /// 図形キャンバス上の座標をルート(スクロール内容)上の座標に
        /// </summary>
        public DoublePoint CanvasToScreen(IManager manager, double x, double y)
        {
            var canvasManager = manager.CanvasManager;
            // CanvasToScreen and ScreenToCanvas are inverses: each converts between CanvasView and
            // CanvasRoot, in opposite directions.
            return canvasManager.CanvasView.ConvertPointTo(new DoublePoint(x, y), canvasManager.CanvasRoot);
        }

        public DoublePoint ScreenToCanvas(IManager manager, double x, double y)
        {
            var canvasManager = manager.CanvasManager;
            return canvasManager.CanvasRoot.ConvertPointTo(new DoublePoint(x, y), canvasManager.CanvasView);
        }

        public bool HitTestMouse(object target)
        {
            var element = target as FrameworkElement;
            if (element == null)
            {
                return false;
            }
            var p = Mouse.GetPosition(element);
            // The right and bottom edges are exclusive: on an element 100 wide, X = 100 counts as
            // outside.
            return p.X >= 0 && p.Y >= 0 && p.X < element.ActualWidth && p.Y < element.ActualHeight;
        }

        /// <summary>
        /// 図形の外接矩形をセルに分け、図形が掛かるセルを true にする
        /// </summary>
        public bool[,] CreateHitTestFlag(IFreeForm form, int cellSize)
        {
            // The cell grid starts at the top-left corner of the rotated bounds.
            var bounds = form.ObjFrame.RotatedBounds.Rect;
            var geometry = form.GetPathData().ToNativePathGeometry();
            var pen = new Pen(Brushes.Black, 1);
            // Counts round up so the last column and row cover the remainder, with at least one
            // cell each way. Bounds of 25×9 with cellSize 10 give 3×1 cells.
            var flags = new bool[Math.Max(1, (int)Math.Ceiling(bounds.Width / cellSize)), Math.Max(1, (int)Math.Ceiling(bounds.Height / cellSize))];
            for (var x = 0; x < flags.GetLength(0); x++)
            {
                for (var y = 0; y < flags.GetLength(1); y++)
                {
                    var cell = new RectangleGeometry(new System.Windows.Rect(bounds.Left + x * cellSize, bounds.Top + y * cellSize, cellSize, cellSize));
                    // A cell counts when it touches either the fill or a 1-unit outline, so open
                    // or thin shapes still mark the cells their line crosses.
                    flags[x, y] = geometry.FillContainsWithDetail(cell) != IntersectionDetail.Empty
                        || geometry.StrokeContainsWithDetail(pen, cell) != IntersectionDetail.Empty;
                }
            }
            return flags;
        }

        // .fcmx は AES-256-CBC/PKCS7 で暗号化する(鍵とIVは ThumbnailProvider の keyString / ivString:すべて0)
        private static readonly byte[] FileKey = new byte[32], FileIV = new byte[16];

        /// <summary>
        /// Writes UTF-8 text encrypted with AES in CBC mode using EncryptCbc's default PKCS7
        /// padding. LoadStringFromFile reverses this with the same key and IV.
        /// </summary>
        public void SaveStringToFile(string filename, string body)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = FileKey;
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

        /// <summary>
        /// Only a PanelWrapper has a WPF element to capture; any other container is ignored here
        /// and in ReleaseMouseCapture.
        /// </summary>
        public void CaptureMouse(ICanvasContainer canvas)
        {
            (canvas as PanelWrapper)?.Container.CaptureMouse();
        }

        public void ReleaseMouseCapture(ICanvasContainer canvas)
        {
            (canvas as PanelWrapper)?.Container.ReleaseMouseCapture();
        }

        public IPathFigureMark CreatePathFigureMark(IManager manager)
        {
            return new PathFigureMark(manager);
        }

        /// <summary>
        /// 呼び出し履歴に「型名.メソッド名」が path を含むメソッドがあるか
        /// </summary>
        public bool CheckCallerPath(string path)
        {
            // Builds a new stack trace on every call and matches "Namespace.Type.Method" by
            // substring, so "Canvas.Save" also matches a method named SaveAll. Frames without a
            // declaring type are skipped.
            return new StackTrace().GetFrames().Select(f => f.GetMethod())
                .Any(m => m?.DeclaringType != null && (m.DeclaringType.FullName + "." + m.Name).Contains(path));
        }

        /// <summary>
        /// 呼び出し履歴に指定の型名のメソッドがあるか
        /// </summary>
        public bool CheckCaller(params string[] caller)
        {
            // Unlike CheckCallerPath, this compares the short type name exactly against each given
            // name.
            return new StackTrace().GetFrames().Select(f => f.GetMethod()?.DeclaringType?.Name)
                .Any(name => name != null && caller.Contains(name));
        }

        public XmlReaderSettings GetXmlReaderSetting()
        {
            // DTDs in the input are ignored, and with no resolver set, no external references are
            // loaded while reading.
            return new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
        }
    }
}
