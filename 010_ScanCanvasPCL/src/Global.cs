/*
 * Holds engine-wide objects in static properties, which stay null until Init runs. Init copies in
 * the platform's native operator, device parameters, keyboard, mouse, the two font converters and
 * the SVG import config, and it creates a new ArrangeManager and ArrangeImplementer. Most setters
 * are private or internal, so outside code sets those only through Init. The two font name
 * properties are public and independent of Init.
 */
using ScanCanvas.Arrange;
using ScanCanvas.Text;

namespace ScanCanvas
{
    /// <summary>
    /// プラットフォーム側のSetupが初期化し、エンジンが参照する共通オブジェクト
    /// </summary>
    public static class Global
    {
        public static INativeOperator NativeOperator { get; private set; }
        public static IDeviceDependentParameters DeviceDependentParameters { get; private set; }
        /// <summary>
        /// 入力デバイス（using static ScanCanvas.Global.InputDevices で Keyboard/Mouse を直接参照される）
        /// </summary>
        public static class InputDevices
        {
            /// <summary>
            /// The internal setter means only this assembly can replace the keyboard and mouse;
            /// Init copies both from the IInputDevices argument.
            /// </summary>
            public static IKeyboardDevice Keyboard { get; internal set; }
            public static IMouseDevice Mouse { get; internal set; }
        }
        public static FontCompatibilityConverter OsFontCompatibilityConverter { get; private set; }
        public static FontCompatibilityConverter SvgFontCompatibilityConverter { get; private set; }
        public static ISvgImportConfig SvgImportConfig { get; private set; }
        public static IArrangeManager ArrangeManager { get; private set; }
        public static UIOperationImplementer.ArrangeImplementer ArrangeImpl { get; private set; }

        // SVGを開くときはDefault(Arial)で開く
        public static string WindowsDefaultTextBoxFont { get; set; } = "Arial";
        /// <summary>
        /// Unlike WindowsDefaultTextBoxFont, this has no initializer, so it is null until something
        /// assigns it.
        /// </summary>
        public static string MacDefaultFontName { get; set; }

        /// <summary>
        /// inputDevices must not be null, because its Keyboard and Mouse are read directly.
        /// </summary>
        public static void Init(INativeOperator nativeOperator, IDeviceDependentParameters deviceDependentParameter, IInputDevices inputDevices,
            FontCompatibilityConverter osFontConverter, FontCompatibilityConverter svgFontConverter, ISvgImportConfig svgImportConfig)
        {
            NativeOperator = nativeOperator;
            DeviceDependentParameters = deviceDependentParameter;
            InputDevices.Keyboard = inputDevices.Keyboard;
            InputDevices.Mouse = inputDevices.Mouse;
            OsFontCompatibilityConverter = osFontConverter;
            SvgFontCompatibilityConverter = svgFontConverter;
            SvgImportConfig = svgImportConfig;
            // These two are created here rather than passed in, so each Init call replaces them
            // with fresh instances.
            ArrangeManager = new ArrangeManager();
            ArrangeImpl = new UIOperationImplementer.ArrangeImplementer();
        }
    }
}
