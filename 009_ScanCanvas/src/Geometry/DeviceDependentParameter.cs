/*
 * Reports display scaling for a WPF visual and the system screen DPI. ScreenScale reads the
 * horizontal factor of the device transform of the visual's composition target. It falls back to 1
 * when there is no visual, no presentation source (for example, before the visual is shown) or no
 * composition target. DPI reads the screen resolution through GDI+ and throws
 * InvalidOperationException when the horizontal and vertical values differ.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media;

namespace ScanCanvas.Geometry
{
    /// <summary>
    /// デバイス依存パラメータの提供クラス
    /// </summary>
    public class DeviceDependentParameter : IDeviceDependentParameters
    {
        /// <summary>
        /// サイズ不正時のメッセージ
        /// </summary>
        public const string ERROR_INVALID_SIZE = "Can not get logical / physical size.";
        /// <summary>
        /// 論理モニター不一致時のメッセージ
        /// </summary>
        public const string ERROR_DPI_MISMATCH = "Can not create because horizontal and vertical resolution are different";

        private Visual mVisual;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="visual">初期化元Visual</param>
        public DeviceDependentParameter(Visual visual)
        {
            mVisual = visual;
        }

        /// <summary>
        /// スクリーン倍率
        /// </summary>
        public double ScreenScale
        {
            get
            {
                if (mVisual != null)
                {
                    PresentationSource source = PresentationSource.FromVisual(mVisual);
                    if (source != null && source.CompositionTarget != null)
                    {
                        // M11 is the horizontal device scale; a 144 DPI display gives 1.5.
                        return source.CompositionTarget.TransformToDevice.M11;
                    }
                }
                return 1;
            }          
        }

        /// <summary>
        /// モニターdpi
        /// </summary>
        public double DPI
        {
            get
            {
                // IntPtr.Zero yields a Graphics for the desktop, so the DPI is the screen's, not a
                // specific window's.
                Graphics g = Graphics.FromHwnd(IntPtr.Zero);
                float dpiX = g.DpiX;
                float dpiY = g.DpiY;
                if (dpiX != dpiY)
                {
                    // A non-square resolution is rejected rather than returning one axis.
                    throw new InvalidOperationException(ERROR_DPI_MISMATCH);
                }
                return dpiX;
            }
        }
    }
}
