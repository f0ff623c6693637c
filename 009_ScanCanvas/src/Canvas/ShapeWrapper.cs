/*
 * Wraps WPF shapes behind the canvas interfaces, and each wrapper also hands back its shape
 * through NativeShape as a plain object. ShapeWrapper only forwards Tag to the shape.
 * SelectingRect reads its bounds from the shape's Canvas position and size, and resizes it in
 * place.
 */
using ScanCanvas.Structures;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace ScanCanvas.Canvas
{
    class ShapeWrapper : IShapeWrapper, INativeShapeOwner
    {
        private Shape shape;

        public object NativeShape
        {
            get
            {
                return shape;
            }
        }

        public ShapeWrapper(Shape shape)
        {
            this.shape = shape;
        }

        public object Tag
        {
            get
            {
                return shape.Tag;
            }
            set
            {
                shape.Tag = value;
            }
        }
    }

    internal class SelectingRect : ISelectingRect, INativeShapeOwner
    {
        private Shape shape;

        public object NativeShape
        {
            get
            {
                return shape;
            }
        }

        public SelectingRect(Shape shape)
        {
            this.shape = shape;
        }

        /// <summary>
        /// Position comes from the attached Canvas.Left and Canvas.Top values. If they were never
        /// set on the shape, WPF returns NaN for them, so the Rect gets NaN coordinates.
        /// </summary>
        public Rect Bounds { get
            {
                var x = System.Windows.Controls.Canvas.GetLeft(shape);
                var y = System.Windows.Controls.Canvas.GetTop(shape);
                return new Rect(x, y, shape.Width, shape.Height);
            }
        }

        /// <summary>
        /// Only Width and Height change, so the left and top that Bounds reads stay where they
        /// were.
        /// </summary>
        public void SetSize(double width, double height)
        {
            shape.Width = width;
            shape.Height = height;
        }

    }

}
