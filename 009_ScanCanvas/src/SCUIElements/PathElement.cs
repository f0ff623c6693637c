/*
 * Backs a vector shape with a WPF Path. Each style setter records or applies the value,
 * marshalling the change to the UI through Manager.UIContext.Invoke. Dash lengths are stored on
 * the Path relative to the figure's stroke thickness and converted back on read. Perforation
 * replaces the plain stroke with a brush painted from extra geometry. Image-related members return
 * empty strings or do nothing.
 */
using System;
using System.Linq;
using ScanCanvas.Figure;
using System.Windows.Media;
using Pen = System.Windows.Media.Pen;

namespace ScanCanvas.SCUIElements
{
    public class PathElement : SCUIElement
    {
        public PathElement(IManager manager)
            : base(manager, new System.Windows.Shapes.Path())
        {
        }
        private System.Windows.Shapes.Path path => mShape as System.Windows.Shapes.Path;

        public override string Base64Image => String.Empty;

        public override string Base64ImageTransformed => String.Empty;

        public override string Base64ThumbnailImage => String.Empty;

        /// <summary>
        /// Cached so the getter can answer without touching the Path from the calling thread.
        /// </summary>
        long strokeThickness;
        public override long StrokeThickness
        {
            get
            {
                return strokeThickness;
            }
            set
            {
                strokeThickness = value;
                Manager.UIContext.Invoke(() =>
                {
                    path.StrokeThickness = value;
                });
            }
        }
        /// <summary>
        /// WPF formats a colour as "#AARRGGBB". Dropping the '#' and parsing the rest as hex gives
        /// a value that includes alpha, for example "#FF0000FF" becomes 0xFF0000FF. Any fill that
        /// is not a solid colour reads as null.
        /// </summary>
        public override long? FillColor
        {
            get
            {
                var brush = this.path.Fill as SolidColorBrush;
                if (brush == null)
                {
                    return null;
                }
                return System.Convert.ToInt64(brush.Color.ToString().Substring(1), 16);
            }
            set
            {
                Manager.UIContext.Invoke(() =>
                {
                    var brush = value == null ? null : value.Value.ToBrush();
                    this.path.Fill = brush;
                    if (brush == null)
                    {
                        // A null fill marks the element as transparent. A non-null fill leaves the
                        // flag as it was.
                        transparency = true;
                    }
                });
            }
        }

        /// <summary>
        /// Stored values are per 100 units of stroke thickness. For example, with thickness 4 a
        /// dash of 8 is stored as 200 and read back as 200 × 4 / 100 = 8.
        /// </summary>
        public override double[] StrokeDashArray
        {
            get
            {
                var doubleCollection = path.StrokeDashArray;

                if (doubleCollection == null)
                {
                    return null;
                }
                else
                {
                    return doubleCollection.Select(v => v * mFreeForm.StrokeThickness / 100.0).ToArray();
                }
            }
            set
            {
                Manager.UIContext.Invoke(() =>
                {
                    path.StrokeDashArray = GetStrokeDashArray(value);
                });
            }
        }

        long strokeColor;
        public override long StrokeColor
        {
            get
            {
                return strokeColor;
            }
            set
            {
                strokeColor = value;
                Manager.UIContext.Invoke(() =>
                {
                    path.Stroke = value.ToBrush();
                });
            }
        }

        public override double StrokeMiterLimit
        {
            get
            {
                return path.StrokeMiterLimit;
            }
            set
            {
                Manager.UIContext.Invoke(() =>
                {
                    path.StrokeMiterLimit = value;
                });
            }
        }

        /// <summary>
        /// Only acts when the base call produced perforation geometry. The dash pattern is cleared,
        /// and the stroke becomes a brush that draws that geometry in the stroke colour and
        /// thickness, unscaled. The Path's stroke width is then doubled.
        /// </summary>
        public override void UpdatePerforating(PathSegmentCollections geo)
        {
            base.UpdatePerforating(geo);
            if (perforatingGeometry == null)
            { return; }
            Manager.UIContext.Invoke(() =>
            {
                StrokeDashArray = null;
                path.Stroke = new DrawingBrush(
                    new GeometryDrawing(path.Fill, new Pen(StrokeColor.ToBrush(), StrokeThickness),
                    perforatingGeometry.ToNativePathGeometry()))
                {
                    Stretch = Stretch.None
                };
                path.StrokeThickness = StrokeThickness * 2;
            });
        }

        private DoubleCollection GetStrokeDashArray(double[] dashArray)
        {
            if (dashArray == null)
            {
                return null;
            }
            var thick = mFreeForm.StrokeThickness;
            var ratio = 100.0 / thick;
            return new DoubleCollection(dashArray.Select(ValueType => ValueType * ratio));
        }

        public override bool IsImage => false;

        public override void ClipImage(double x, double y, double w, double h) { }

        public override void CropImage(ScanCanvas.Geometry.PathGeometry geo) { }

        public override void SetGeometryData(ScanCanvas.Geometry.PathGeometry pathGeometry, ScanCanvas.Geometry.FillRule fillRule)
        {
            Manager.UIContext.Invoke(() =>
            {
                path.Data = pathGeometry.ToNativePathGeometry(fillRule);
            });
        }

        /// <summary>
        /// Gives the clone its own copy of the figure collection.
        /// </summary>
        public override IFigure Clone(IManager manager, bool addToCanvas = true)
        {
            var info = (PathElement)base.Clone(manager, addToCanvas);
            info.figures = Figures.Clone();
            return info;
        }

        protected override IFigure AddFigure(IManager manager)
        {
            return manager.FigureBuilder.Build(FigureType.Path, "");
        }
    }
}
