/*
 * Produces thumbnail and preview images from knitting-data files given as raw bytes, choosing the
 * path by the file's first four bytes. Binary files whose signature is listed have a thumbnail
 * embedded after a header of fixed and counted fields; the image is read out, cropped and drawn
 * onto a white canvas. Any other signature is treated as AES-encrypted XML whose header holds a
 * Base64 thumbnail. Previews instead load the whole document into a freshly initialised ScanCanvas
 * Manager and render it. The public pointer-based methods take the input as a pointer and length
 * and hand back a block from AllocHGlobal, which the caller must release through FreeMemory.
 */
using ScanCanvas;
using ScanCanvas.Canvas;
using ScanCanvas.Fcm;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Geometry;
using static ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Text;

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Xml.Linq;
using TranslateTransform = System.Windows.Media.TranslateTransform;

namespace RenveLor.Thumbnail.Wpf
{
    /// <summary>
    /// Static and stateless apart from the process-wide ScanCanvas globals that CreateManager
    /// initialises and the AssemblyResolve handlers that SetAssemblyLocation adds.
    /// </summary>
    public static class ThumbnailProvider
    {
        #region Public Function
        /// <summary>
        /// Returns null for input of four bytes or fewer and for any exception in parsing,
        /// decryption or rendering. For a thumbnail element that is present but empty it returns an
        /// empty array, not null.
        /// </summary>
        public static byte[] ExtractThumbnail(byte[] data)
        {
            if (data.Length <= 4) return null;

            try
            {
                // Each byte is cast straight to a char, so the bytes 0x23 0x46 0x43 0x4D give
                // "#FCM".
                string type = new string(data.Take(4).Select(b => (char)b).ToArray());

                switch (type)
                {
                    case "#FCM":
                    case "#RCM":
                    case "#VCM":
                    case "#FCN":
                    case "#RCN":
                    case "#VCN":
                    case "#FTN":
                        // Only "#FTN" images skip the size-based cropping in GetTrimmingRect; the
                        // other binary types may be cropped.
                        return AddBorder(GetFCMThumbnail(data, type), type == "#FTN");
                    default:
                        // If decryption fails, DecryptToTextWithAES returns "", XElement.Parse
                        // throws, and the catch below turns that into null.
                        return GetFCMXThumbnail(data);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region Private Function
        #region FCM/FCN/VCM/VCN Extract
        /// <summary>
        /// Walks the header in a fixed order with little-endian reads and returns the thumbnail
        /// bytes that follow the size field. A stream that ends early makes ReadBytes(1)[0] throw,
        /// and the caller catches it. A size larger than the remaining data returns only the bytes
        /// that are left.
        /// </summary>
        private static byte[] GetFCMThumbnail(byte[] data, string type)
        {
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                // 識別子
                reader.ReadBytes(4);

                // 機種コード
                reader.ReadBytes(4);

                // 縦方向分割ニット数
                reader.ReadUInt32();

                // 横方向分割ニット数
                reader.ReadUInt32();

                // 編成幅入力設定(未使用)
                reader.ReadBytes(8);

                // Tube
                byte tubeCount = reader.ReadBytes(1)[0];
                // Each list is a one-byte count followed by two bytes per entry, so a count of 3
                // skips 6 bytes.
                reader.ReadBytes(tubeCount * 2);

                // NonTube
                byte nonTubeCount = reader.ReadBytes(1)[0];
                reader.ReadBytes(nonTubeCount * 2);

                // 糸
                byte threadCount = reader.ReadBytes(1)[0];
                reader.ReadBytes(threadCount * 2);

                // 未使用
                reader.ReadBytes(2);

                // ファイルヘッダーセクションサイズ
                int size = reader.ReadInt32();

                // サムネイル取得
                return reader.ReadBytes(size);
            }
        }
        #endregion

        /// <summary>
        /// Parsed by createBinaryFromString as hyphen-separated hex pairs: 32 pairs give a 256-bit
        /// key, matching KEY_SIZE.
        /// </summary>
        readonly static string keyString = "00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00";
        /// <summary>
        /// 16 pairs give a 16-byte IV, one 128-bit AES block.
        /// </summary>
        readonly static string ivString = "00-00-00-00-00-00-00-00-00-00-00-00-00-00-00-00";
        private const int KEY_SIZE = 256;//鍵長[bit]
        private const int BLOCK_SIZE = 128;
        private const int PROCESS_BYTE = 1024;

        #region FCMX Extract
        /// <summary>
        /// A missing FileHeaderSection or ThumbnailImage element falls back to "", which decodes to
        /// an empty array.
        /// </summary>
        private static byte[] GetFCMXThumbnail(byte[] data)
        {
            XElement element = XElement.Parse(DecryptToTextWithAES(data));
            string imgString = element.Element("FileHeaderSection")?.Element("ThumbnailImage")?.Value;
            return Convert.FromBase64String(imgString ?? "");
        }

        /// <summary>
        /// Maps an image's exact pixel size to the region to keep. For example, 112×132 keeps
        /// 62×122 starting at x 12, y 2, and 92×100 keeps the top-left 88×88. Unlisted sizes, and
        /// every "#FTN" image, keep the whole image.
        /// </summary>
        private static ScanCanvas.Structures.Rect GetTrimmingRect(int width, int height, bool isFTN)
        {
            if (isFTN)
                return new(0, 0, width, height);

            // FCMから作ったFCMXの縦編ニットサムネイル
            if (width == 92 && height == 100)
                return new(0, 0, 88, 88);
            if (width == 86 && height == 92)
                return new(0, 0, 88, 88);
            if (width == 88 && height == 88)
                return new(0, 0, 88, 88);

            // FCMから作ったFCMXの横編/丸編ニットサムネイル
            if (width == 174 && height == 152)
                return new(12, 2, 62, 122);
            if (width == 112 && height == 132)
                return new(12, 2, 62, 122);
            if (width == 88 && height == 182)
                return new(12, 2, 62, 122);
            if (width == 78 && height == 128)
                return new(12, 2, 62, 122);

            // FCMXの過去データまたはFCMからFCMXに変換できなかったデータ
            return new(0, 0, width, height);
        }
        #endregion

        #region Preview
        /// <summary>
        /// "#FCN"-style signatures and "#FTN" reuse the embedded thumbnail, with its crop and white
        /// background. The three "#xCM" types are converted from binary, and any other signature is
        /// decrypted as XML. Both of these paths are then rendered by the Manager, whose result
        /// comes back as a Base64 string.
        /// </summary>
        private static byte[] CreatePreview(byte[] data, ThumbnailSetting setting)
        {
            if (data.Length <= 4) return null;


            try
            {
                string type = new string(data.Take(4).Select(b => (char)b).ToArray());
                if (type is "#FCN" or "#RCN" or "#VCN" or "#FTN")
                {
                    return ExtractThumbnail(data);
                }
                else
                {
                    // A new Manager is built for every call, which also re-runs Global.Init.
                    var manager = CreateManager();
                    if (type == "#FCM" || type == "#RCM" || type == "#VCM")
                    {
                        LoadFCMData(data, manager);
                    }
                    else
                    {
                        LoadFCMXData(data, manager);
                    }
                    return Convert.FromBase64String(manager.ThumbnailCreator.CreateFCMXThumbnail(setting));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Uses the same decryption as GetFCMXThumbnail but loads the whole XML document into the
        /// Manager, not just the header.
        /// </summary>
        private static void LoadFCMXData(byte[] data, Manager manager)
        {
            XElement element = XElement.Parse(DecryptToTextWithAES(data));
            FcmxFile fcmxFile = new(manager);
            fcmxFile.FromXml(element, true);
        }

        /// <summary>
        /// Throws when the binary parse reports an error, so CreatePreview returns null. Otherwise
        /// it converts to the FCMX model, then picks the canvas type from the cut data's sheet id.
        /// </summary>
        private static void LoadFCMData(byte[] data, Manager manager)
        {
            FcmFile fcmData = FcmFile.Create(data);
            if (fcmData.IsReadError)
            {
                throw new ArgumentException("FCM Data Read Error");
            }

            FcmxFile fcmxFile = new(manager);
            fcmxFile.FromFcm(fcmData);

            switch (fcmData.CutData.CutDataHeader.SheetId)
            {
                case 1: //通常シート特編
                    manager.SetCanvasType(CanvasMatType.NormalSheetF, 0, 0, Unit.Inch);
                    break;
                case 2: //ロールフィーダ
                    {
                        // The sheet height is first converted from cut-area to canvas-area units,
                        // and the resulting size info supplies the canvas width and height in
                        // inches.
                        var size = CanvasSizeInfo.GetRollFeederPInfo(CanvasSizeInfo.ConvertRollFeederCutAreaToCanvasArea((int)fcmData.CutData.CutDataHeader.SheetHeight));
                        manager.SetCanvasType(CanvasMatType.RollFeederP, size.AllSizeSC.W, size.AllSizeSC.H, Unit.Inch);
                    }
                    break;
                case 0: //通常シート可変 また不明な種類の場合はこれ
                // Unknown sheet ids are treated like id 0.
                default:
                    manager.SetCanvasType(CanvasMatType.NormalSheetV, 0, 0, Unit.Inch);
                    break;
            }
        }

        /// <summary>
        /// Builds an off-screen rendering environment. It gives the thread a plain
        /// SynchronizationContext, lays out a 2000×2000 Grid as the drawing surface, initialises
        /// the ScanCanvas globals, and then creates a Manager with a normal variable sheet
        /// selected. LoadFCMData may later replace that sheet.
        /// </summary>
        private static Manager CreateManager()
        {
            // Replaces whatever context the calling thread had, so code reading
            // SynchronizationContext.Current finds a non-null one.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var grid = new Grid();
            // Measure and Arrange give the grid a laid-out size before it is passed to
            // DeviceDependentParameter and CanvasCreator.
            grid.Measure(new Size(2000, 2000));
            grid.Arrange(new Rect(0, 0, 2000, 2000));

            Global.Init(
                new NativeOperator(),
                new DeviceDependentParameter(grid),
                new ScanCanvas.InputDevices.InputDevices(),
                new FontCompatibilityConverter(),
                new FontCompatibilityConverter(),
                new SvgImportConfig());

            var manager = new Manager(
                CollectionOrder.First,
                new CanvasCreator(grid),
                new DependencyInjectionService(),
                new UnitVec2(6, 12, Unit.Pixel),
                (int)Unit.Pixel,
                0.036);

            // This is a singleton setting, so the value stays in force for all later calls in the
            // process.
            FreeFormCommonSetting.Instance.Pen.StrokeThickness = 35;
            manager.MessageCenter.Enabled = false;

            // A mat must be registered before SetCanvasType and CalcScaleForMat can act on it.
            manager.CanvasManager.AddMat(CanvasMatType.NormalSheetV, "", "");
            manager.SetCanvasType(CanvasMatType.NormalSheetV, 0, 0, Unit.Inch);

            //scaleを再計算
            manager.CanvasManager.CalcScaleForMat(0, 0, Unit.Inch);
            manager.CanvasManager.Show();

            return manager;
        }
        #endregion

        #region AESÉwÉãÉpÅ[ä÷êî
        /// <summary>
        /// Yields "" when the input is empty or decryption fails, so callers see a parse failure
        /// rather than null.
        /// </summary>
        private static string DecryptToTextWithAES(byte[] source)
        {
            byte[] binaryData = DecryptToByteWithAES(source);

            return binaryData == null ? "" : new System.Text.UTF8Encoding().GetString(binaryData);
        }

        /// <summary>
        /// AES-CBC with PKCS7 padding and the fixed key and IV above. Input whose length is not a
        /// multiple of 16, or whose padding is wrong after decryption, makes TransformFinalBlock
        /// throw, and that is returned as null.
        /// </summary>
        private static byte[] DecryptToByteWithAES(byte[] source)
        {
            //入力チェック
            if (source == null || source.Length == 0)
            {
                return null;
            }

            var aesCSP = new AesCryptoServiceProvider
            {
                KeySize = KEY_SIZE,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                Key = createBinaryFromString(keyString),
                IV = createBinaryFromString(ivString)
            };

            try
            {
                using var decryptor = aesCSP.CreateDecryptor();
                return decryptor.TransformFinalBlock(source, 0, source.Length);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Splits on '-' and parses each part as base-16, so "0A-FF" gives {0x0A, 0xFF}. Null or
        /// empty text gives null, and a part that is not hex throws FormatException.
        /// </summary>
        private static byte[] createBinaryFromString(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return null;
            }

            return data.Split('-').Select(b => Convert.ToByte(b, 16)).ToArray();
        }
        #endregion
        #endregion

        #region 画面用縮小
        /// <summary>
        /// 生成したサムネイルデータのPtrからbyte[]を取得する。
        /// </summary>
        /// <param name="_data">サムネイルデータのポインタ</param>
        /// <param name="len">サムネイルデータの大きさ</param>
        /// <returns>バイトデータ</returns>
        private static byte[] IntPtrToByteArray(IntPtr _data, int len)
        {
            // Copies exactly len bytes, so len must not exceed the block that _data points to.
            var buffer = new byte[len];
            Marshal.Copy(_data, buffer, 0, len);
            return buffer;
        }

        /// <summary>
        /// C#で取得したbyte[]をポインタに変換する。
        /// </summary>
        /// <param name="data">サムネイル画像のデータ</param>
        /// <returns>ポインタ</returns>
        private static IntPtr ByteArrayToIntPtr(byte[] data)
        {
            // The block lies outside the garbage collector's control and stays allocated until
            // FreeMemory is called on it.
            IntPtr ptr = Marshal.AllocHGlobal(data.Length);
            Marshal.Copy(data, 0, ptr, data.Length);
            return ptr;
        }

        /// <summary>
        /// サムネイルデータのPtrを開放する。
        /// </summary>
        /// <param name="_data">サムネイルデータのPtr</param>
        /// <returns>int</returns>
        public static int FreeMemory(IntPtr _data)
        {
            // Valid only for pointers returned by ByteArrayToIntPtr, and it always reports 0.
            Marshal.FreeHGlobal(_data);
            return 0;
        }

        /// <summary>
        /// Returns -1 on failure and writes nothing to _image or _imgSize. On success it writes the
        /// new block's pointer to _image and its length as an Int32 to _imgSize, and returns that
        /// length, which is 0 for an empty thumbnail.
        /// </summary>
        public static int ExtractThumbnail(IntPtr _data, int len, IntPtr _image, IntPtr _imgSize)
        {
            // Runs before any WPF or ScanCanvas type is touched, so their assemblies can be found
            // next to this one.
            SetAssemblyLocation();

            byte[] bytes = ExtractThumbnail(IntPtrToByteArray(_data, len));
            if (bytes == null)
                return -1;

            IntPtr ptr = ByteArrayToIntPtr(bytes);
            Marshal.WriteIntPtr(_image, ptr);
            Marshal.WriteInt32(_imgSize, bytes.Length);
            return bytes.Length;
        }

        /// <summary>
        /// Decodes the image and fills a Rectangle the size of the crop with an ImageBrush. The
        /// brush draws the bitmap at its pixel size, shifted by minus the crop origin, over a white
        /// Canvas. For a 174×152 image, the 62×122 result shows source pixels x 12–73, y 2–123.
        /// </summary>
        private static byte[] AddBorder(byte[] data, bool isFTN)
        {
            var bitmap = ImageUtil.ByteArrayToBitmapImage(data);

            // トリミング
            var trimmingRect = GetTrimmingRect(bitmap.PixelWidth, bitmap.PixelHeight, isFTN);
            var rect = new Rectangle()
            {
                Width = trimmingRect.Width,
                Height = trimmingRect.Height,
                Fill = new ImageBrush()
                {
                    ImageSource = bitmap,
                    Stretch = Stretch.None,
                    Transform = new TranslateTransform(-trimmingRect.X, -trimmingRect.Y),
                    AlignmentX = AlignmentX.Left,
                    AlignmentY = AlignmentY.Top,
                    Viewport = new(0, 0, bitmap.PixelWidth, bitmap.PixelHeight),
                    ViewportUnits = BrushMappingMode.Absolute
                }
            };

            var panel = new Canvas() { Width = rect.Width, Height = rect.Height, Background = Brushes.White };
            panel.Children.Add(rect);
            // The canvas and rectangle need a measured and arranged layout before
            // VisualToByteArray renders them.
            panel.UpdateLayout();

            return ImageUtil.VisualToByteArray(panel);
        }
        /// <summary>
        /// Draws the image at its pixel size and places the roll-feeder icon over its bottom-left
        /// corner.
        /// </summary>
        private static byte[] AddRollFeederIcon(byte[] data)
        {
            var bitmap = ImageUtil.ByteArrayToBitmapImage(data);
            var image = new Image { Source = bitmap, Width = bitmap.PixelWidth, Height = bitmap.PixelHeight };

            var panel = new Canvas { Width = image.Width, Height = image.Height };
            panel.Children.Add(image);

            // ロールフィーダアイコンを追加
            var icon = new Image()
            {
                Source = new BitmapImage(new Uri("pack://application:,,,/RenveLor.Thumbnail.Wpf;component/Resources/RollFeederIcon.png"))
            };
            panel.Children.Add(icon);
            Canvas.SetLeft(icon, 0);
            Canvas.SetBottom(icon, 0);

            panel.UpdateLayout();
            return ImageUtil.VisualToByteArray(panel);
        }

        /// <summary>
        /// Same pointer and length contract as the pointer-based ExtractThumbnail, but it renders a
        /// full preview.
        /// </summary>
        public static int CreatePreview(IntPtr _data, int len, IntPtr _image, IntPtr _imgSize)
        {
            SetAssemblyLocation();

            byte[] bytes = CreatePreview(IntPtrToByteArray(_data, len));
            if (bytes == null)
                return -1;

            IntPtr ptr = ByteArrayToIntPtr(bytes);
            Marshal.WriteIntPtr(_image, ptr);
            Marshal.WriteInt32(_imgSize, bytes.Length);
            return bytes.Length;
        }

        /// <summary>
        /// Previews use a MaxSize of 2000, a BorderColor of 0, and no alignment marks.
        /// </summary>
        private static byte[] CreatePreview(byte[] data)
        {
            var setting = new ThumbnailSetting()
            {
                MaxSize = 2000,
                BorderColor = 0,
                AlignMarkVisible = false
            };

            return CreatePreview(data, setting);
        }

        /// <summary>アセンブリの位置を解決できるようにして、 アセンブリを再帰的に読み込めるようにする</summary>
        private static void SetAssemblyLocation()
        {
            Application.ResourceAssembly = Assembly.GetExecutingAssembly();
            // Adds a handler that looks for "<simple name>.dll" in this assembly's folder.
            // Returning null when the file is absent leaves the load to fail normally.
            AppDomain.CurrentDomain.AssemblyResolve += (object sender, ResolveEventArgs args) =>
            {
                string folderPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string assemblyPath = System.IO.Path.Combine(folderPath, new AssemblyName(args.Name).Name + ".dll");
                if (!File.Exists(assemblyPath)) return null;

                Assembly assembly = Assembly.LoadFrom(assemblyPath);

                return assembly;
            };
        }

        /// <summary>
        /// 画面用縮小。
        /// </summary>
        /// <param name="_data">サムネイルイメージ</param>
        /// <param name="len">_dataの配列大きさ</param>
        /// <param name="width">表示領域の横サイズ</param>
        /// <param name="height">表示領域の縦サイズ</param>
        /// <param name="_image">サムネイルイメージ（縮小後）</param>
        /// <param name="_imgSize">_imageの配列大きさ</param>
        /// <returns></returns>
        public static int ScalePreview(IntPtr _data, int len, int width, int height, IntPtr _image, IntPtr _imgSize)
        {
            // Unlike the other pointer-based methods, this one shows exceptions in a MessageBox
            // before returning -1.
            try
            {
                byte[] bytes = ScalePreview(IntPtrToByteArray(_data, len), width, height);
                if (bytes == null)
                    return -1;

                IntPtr ptr = ByteArrayToIntPtr(bytes);
                Marshal.WriteIntPtr(_image, ptr);
                Marshal.WriteInt32(_imgSize, bytes.Length);
                return bytes.Length;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return -1;
            }
        }
        /// <summary>
        /// Scales the image uniformly to fit inside width−2 by height−2 and then adds a one-pixel
        /// border on each side. A 200×150 area therefore holds at most 198×148 of image, and at
        /// most 200×150 overall.
        /// </summary>
        private static byte[] ScalePreview(byte[] data, int width, int height)
        {
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());

            var image = new Image() { Source = ImageUtil.ByteArrayToBitmapImage(data), Stretch = Stretch.Uniform };

            var viewbox = new Viewbox() { Child = image, MaxWidth = width - 2, MaxHeight = height - 2 };
            var border = new Border() { Child = viewbox, BorderBrush = Util.ToBrush(0xFF474D59), BorderThickness = new Thickness(1), SnapsToDevicePixels = true };
            // High-quality bitmap scaling is applied to the border and everything inside it, so
            // the reduced image is resampled smoothly.
            RenderOptions.SetBitmapScalingMode(border, BitmapScalingMode.HighQuality);

            return ImageUtil.VisualToByteArray(border);
        }
        #endregion
    }
}
