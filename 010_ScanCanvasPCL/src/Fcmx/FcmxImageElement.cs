/*
 * Moves an image free form to and from the Fcmxcore ImageElement record. The picture is carried as
 * its Base64 text and the figure's placement as a six-value matrix.
 */
using ScanCanvas.Figure;

namespace ScanCanvas.Fcmx
{
    public class FcmxImageElement
    {
        public IFreeForm FreeForm { get; private set; }

        public FcmxImageElement(IFreeForm freeForm)
        {
            FreeForm = freeForm;
        }

        /// <summary>
        /// GetMatrixValue returns a tuple that is read in the order M11, M12, M21, M22, offsetX,
        /// offsetY. DpiAware is always written as true.
        /// </summary>
        public static Fcmxcore.ImageElement ToXml(IFreeForm freeForm)
        {
            var t = freeForm.Figure.GetMatrixValue();
            return new Fcmxcore.ImageElement()
            {
                Base64image = freeForm.Figure.Base64Image,
                Matrix = new Fcmxcore.MatrixTransform()
                {
                    M11 = t.Item1,
                    M12 = t.Item2,
                    M21 = t.Item3,
                    M22 = t.Item4,
                    offsetX = t.Item5,
                    offsetY = t.Item6,
                },
                DpiAware = true
            };
        }

        public static IFreeForm FromXml(Fcmxcore.ImageElement image, IManager manager)
        {
            var builder = new FreeFormBuilder(FigureType.image, image.Base64image);
            var freeform = builder.Build(manager, true);
            // The stored DpiAware flag is passed back together with the matrix, so a record
            // carrying false is applied as it was read.
            freeform.Figure.SetMatrixTransform(image.Matrix.M11, image.Matrix.M12, image.Matrix.M21, image.Matrix.M22,
                image.Matrix.offsetX, image.Matrix.offsetY, image.DpiAware);
            return freeform;
        }
    }
}
