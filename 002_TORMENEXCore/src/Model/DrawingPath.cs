/*
 * Carries the fill, stroke, stroke width and untyped geometry value of one drawn path, all set by
 * the constructor and changeable afterwards.
 */
namespace TORMENEX.Core.Model
{
    public class DrawingPath
    {
        public string Fill { get; set; }

        public string Stroke { get; set; }

        public double StrokeWidth { get; set; }

        public object Data { get; set; }

        public DrawingPath(string fill, string stroke, double strokeWidth, object data)
        {
            this.Fill = fill;
            this.Stroke = stroke;
            this.StrokeWidth = strokeWidth;
            this.Data = data;
        }
    }
}
