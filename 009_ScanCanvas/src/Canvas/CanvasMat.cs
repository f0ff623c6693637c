/*
 * Draws a background mat behind a back canvas. It keeps a per-type table of brushes and margins.
 * The mat's size comes from the mat type and the back's current size info, plus a margin. The mat
 * is a WPF Canvas inserted as the first child of the back container's parent Panel. CreateMat is
 * the central call: it stores the type, clears the panel, creates it on first use, then sets
 * brush, size and offset, and setting Visible reruns it with the stored type. An A4H entry must be
 * registered through AddMat before CreateMat runs for a type with no entry of its own, because the
 * brush lookup falls back to A4H.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;

#pragma warning disable CS1591

namespace ScanCanvas.Canvas
{
    public class CanvasMat
    {
        /// <summary>
        /// When false, CreateMat stops right after clearing, so the panel stays empty with no
        /// background.
        /// </summary>
        private bool mVisible;

        private CanvasBack mBack;
        private PanelWrapper mCanvas;
        private IManager mManager;
        private ICanvasManager mCanvasManager;
        /// <summary>
        /// Holds one entry per mat type; AddMat replaces any existing entry for that type.
        /// </summary>
        private Dictionary<CanvasMatType, CanvasMatConfig> canvasMatConfig = new Dictionary<CanvasMatType, CanvasMatConfig>();

        /// <summary>
        /// Default margins, already in SC units, added to the mat size when the requested type has
        /// no entry in canvasMatConfig.
        /// </summary>
        public static double MAT_MARGIN_X => UnitConverter.MMToSC(41.5);
        public static double MAT_MARGIN_Y => UnitConverter.MMToSC(111.0);

        public void AddMat(CanvasMatType type, string filename, string resourceName)
        {
            // Passes the defaults with Unit.SC, so ToSC leaves them as they are.
            AddMat(type, filename, resourceName, MAT_MARGIN_X, MAT_MARGIN_Y, UnitConverter.Unit.SC);
        }
        public void AddMat(CanvasMatType type, string filename, string resourceName, double marginX, double marginY, UnitConverter.Unit unit, System.UriKind uriKind = System.UriKind.Relative)
        {
            var brush = Util.GetBrushFromXaml(filename, resourceName);
            // Removing first lets a second AddMat for the same type replace the entry, where
            // Dictionary.Add alone would throw on the duplicate key.
            if (canvasMatConfig.ContainsKey(type))
            {
                canvasMatConfig.Remove(type);
            }
            // Margins are stored in SC so GetMatBackSize can add them straight to SC sizes.
            canvasMatConfig.Add(type, new CanvasMatConfig(brush, UnitConverter.ToSC(marginX, unit), UnitConverter.ToSC(marginY, unit)));
        }

        public static DoubleSize GetMatSize(CanvasMatType type, ICanvasBack back)
        {
            // MatForAutoOn is resolved to a page type first; all other types pass through
            // unchanged.
            CanvasMatType matType = GetMatType(type, back);
            switch (matType)
            {
                case CanvasMatType.A3H:
                case CanvasMatType.A4H:
                case CanvasMatType.FCM_A3H:
                case CanvasMatType.FCM_A4H:
                    return CanvasSizeInfo.GetInfo(matType).AllSizeSC;

                // These variants have no size of their own and borrow the full size of a page
                // type.
                case CanvasMatType.V12inch:
                case CanvasMatType.LeftHalf12inch:
                case CanvasMatType.RightHalf12inch:
                case CanvasMatType.V12P_FCM1:
                case CanvasMatType.V12P_FCM2:
                case CanvasMatType.V12P_FCM3:
                    return CanvasSizeInfo.GetInfo(CanvasMatType.A4H).AllSizeSC;

                case CanvasMatType.V12P:
                    return CanvasSizeInfo.GetInfo(CanvasMatType.A3H).AllSizeSC;

                case CanvasMatType.V12P_90DEG:
                    return CanvasSizeInfo.GetInfo(CanvasMatType.FCM_A4H).AllSizeSC;

                case CanvasMatType.V12P_FCM1_90DEG:
                    return CanvasSizeInfo.GetInfo(CanvasMatType.A3H).AllSizeSC;

                case CanvasMatType.V12P_FCM2_90DEG:
                    return CanvasSizeInfo.GetInfo(CanvasMatType.FCM_A4H).AllSizeSC;

                case CanvasMatType.OnBack:
                    return back.CurrentSizeInfo.SizeSC;

                case CanvasMatType.MatForAutoOn:
                case CanvasMatType.MatForAutoOnMirror:
                case CanvasMatType.MatForAutoOnMirrorOnly:
                    return back.CurrentSizeInfo.AllSizeSC;
            }
            // Any type not listed, such as None, yields 0 x 0, which GetMatBackSize treats as "no
            // mat".
            return new DoubleSize(0, 0);
        }

        public DoubleSize GetMatBackSize(CanvasMatType type, ICanvasBack back)
        {
            DoubleSize size = GetMatSize(type, back);
            // The product is zero when either side is zero, so an empty size is returned without
            // margins.
            if (size.W * size.H == 0)
            {
                return size;
            }

            CanvasMatConfig config;
            // Margins are looked up by the requested type, while CreateMat picks the brush by the
            // resolved type. Example: size 100 x 200 with margins 10 and 20 gives 110 x 220.
            if (canvasMatConfig.TryGetValue(type, out config))
            {
                size.W = size.W + config.MarginX;
                size.H = size.H + config.MarginY;
            }
            else
            {
                size.W = size.W + MAT_MARGIN_X;
                size.H = size.H + MAT_MARGIN_Y;
            }
            return size;
        }

        public bool ContainsMatConfig(CanvasMatType type)
        {
            return canvasMatConfig.ContainsKey(type);
        }

        public static CanvasMatType GetMatType(CanvasMatType type, ICanvasBack back)
        {
            // The switch happens only when the back has no config of its own for MatForAutoOn. A
            // back whose AllHeight is exactly equal to Inch12P's gets A4H, because the comparison
            // is strict.
            if ((type == CanvasMatType.MatForAutoOn) && (!back.ContainsMatConfig(type)))
            {
                return (back.CurrentSizeInfo.AllHeight > CanvasSizeInfo.Inch12P.AllHeight) ? CanvasMatType.A3H : CanvasMatType.A4H;
            }
            return type;
        }

        /// <summary>
        /// Unlike GetMatType, this resolves MatForAutoOn without checking the back's config, and it
        /// also folds the twelve-inch variants into A4H or A3H.
        /// </summary>
        public static CanvasMatType GetMatTypeForFCM(CanvasMatType type, ICanvasBack back)
        {
            switch (type)
            {
                case CanvasMatType.MatForAutoOn:
                    return (back.CurrentSizeInfo.AllHeight > CanvasSizeInfo.Inch12P.AllHeight) ? CanvasMatType.A3H : CanvasMatType.A4H;

                case CanvasMatType.V12inch:
                case CanvasMatType.LeftHalf12inch:
                case CanvasMatType.RightHalf12inch:
                case CanvasMatType.V12P_FCM1:
                case CanvasMatType.V12P_FCM2:
                case CanvasMatType.V12P_FCM3:
                    return CanvasMatType.A4H;

                case CanvasMatType.V12P:
                case CanvasMatType.V12P_FCM1_90DEG:
                    return CanvasMatType.A3H;
            }
            return type;
        }

        public double X
        {
            get
            {
                return mCanvas.X;
            }
        }

        public double Y
        {
            get
            {
                return mCanvas.Y;
            }
        }
        public IPanelWrapper Canvas
        {
            get
            {
                return mCanvas;
            }
        }

        public CanvasMatType Type { get; private set; }

        public bool Visible
        {
            get
            {
                return this.mVisible;
            }
            set
            {
                this.mVisible = value;
                // Rebuilds the mat with the current type, so turning visibility off clears the
                // panel at once.
                CreateMat(Type);
            }
        }

        public double Scale
        {
            get
            {
                // Before the panel exists this reports the back's scale, and the setter does
                // nothing until the panel has been created.
                return (mCanvas ?? mBack).Scale;
            }
            set
            {
                if (mCanvas != null)
                {
                    mCanvas.Scale = value;
                }
            }
        }

        public CanvasMat(CanvasBack back)
        {
            mBack = back;
            mVisible = true;
        }

        /// <summary>
        /// Runs only once. It caches the owner chain from the back, which CreateMat checks before
        /// drawing.
        /// </summary>
        private void CreateCanvas()
        {
            if (mCanvas != null)
            {
                return;
            }

            mCanvas = new PanelWrapper(new System.Windows.Controls.Canvas());
            mCanvasManager = mBack?.Owner;
            mManager = mCanvasManager?.Owner;
            ((mBack?.Container)?.Parent as Panel)?.Children.Insert(0, mCanvas.Container);
            mCanvas.Scale = mBack.Scale;
        }

        /// <summary>
        /// Creates the panel if needed, so callers can clear before anything has been drawn.
        /// </summary>
        public void Clear()
        {
            if (mCanvas == null)
            {
                CreateCanvas();
            }

            mCanvas.Container.Background = null;
            if (mCanvas.Container.Children.Count < 1)
            {
                return;
            }
            mCanvas.Container.Children.Clear();
        }

        public void CreateMat(CanvasMatType type)
        {
            Type = type;
            // Clearing comes before the None and visibility checks, so those cases leave a
            // transparent, empty panel instead of a stale mat.
            Clear();

            if (Type == CanvasMatType.None || !mVisible)
            {
                return;
            }

            CreateCanvas();
            // Without an owner chain nothing is drawn, even though the panel already exists.
            if (mManager == null)
            {
                return;
            }

            var matType = GetMatType(Type, mBack);
            CanvasMatConfig config;
            // Falls back to the A4H brush; the indexer throws KeyNotFoundException if A4H was
            // never added.
            var brush = canvasMatConfig.TryGetValue(matType, out config) ? config.Brush : canvasMatConfig[CanvasMatType.A4H].Brush;
            mCanvas.Container.Background = brush;
            DoubleSize size = GetMatBackSize(Type, mBack);
            mCanvas.Width = size.W;
            mCanvas.Height = size.H;

            CanvasSizeInfo backSize = mBack.CurrentSizeInfo;
            // The four page types sit at the origin, and every other type is offset.
            if (Type == CanvasMatType.A3H || Type == CanvasMatType.A4H || Type == CanvasMatType.FCM_A3H || Type == CanvasMatType.FCM_A4H)
            {
                mCanvas.Container.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                DoubleSize SizeSC = GetMatSize(Type, mBack);
                // The offset is the gap between the mat size and the back's full size, scaled to
                // screen. Example: a mat width of 300, a back width of 280 and a Scale of 0.5 give
                // a left margin of 10.
                double dx = SizeSC.W - backSize.AllSizeSC.W;
                double dy = SizeSC.H - backSize.AllSizeSC.H;
                mCanvas.Container.Margin = new Thickness(dx * Scale, dy * Scale, 0, 0);
            }
            // Called last so the wrapper sees the final width, height and margin.
            mCanvas.Update();
        }

        /// <summary>
        /// An immutable record of a brush and its margins in SC units, built only by AddMat.
        /// </summary>
        private class CanvasMatConfig
        {
            internal CanvasMatConfig(DrawingBrush brush, double marginX, double marginY)
            {
                Brush = brush;
                MarginX = marginX;
                MarginY = marginY;
            }
            internal DrawingBrush Brush { get; }

            internal double MarginX { get; }

            internal double MarginY { get; }
        }
    }
}
