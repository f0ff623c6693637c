// Plain stand-in for Xamarin.Mac's Foundation.NSAffineTransform (macOS only): a 2D affine matrix that applies
// to the current graphics context (Concat) and to paths.
using System;
using AppKit;
using CoreGraphics;
using SkiaSharp;

namespace Foundation
{
    public class NSAffineTransform : NSObject
    {
        // m11 m12 / m21 m22 / tX tY: a point (x, y) goes to (m11 x + m21 y + tX, m12 x + m22 y + tY)
        private double m11 = 1, m12, m21, m22 = 1, tX, tY;

        public NSAffineTransform()
        {
        }

        public NSAffineTransform(NSAffineTransform transform)
        {
            m11 = transform.m11;
            m12 = transform.m12;
            m21 = transform.m21;
            m22 = transform.m22;
            tX = transform.tX;
            tY = transform.tY;
        }

        // this transform applied after the other (AppKit's "prepend")
        private void Prepend(double a, double b, double c, double d, double x, double y)
        {
            var n11 = a * m11 + b * m21;
            var n12 = a * m12 + b * m22;
            var n21 = c * m11 + d * m21;
            var n22 = c * m12 + d * m22;
            var nx = x * m11 + y * m21 + tX;
            var ny = x * m12 + y * m22 + tY;
            m11 = n11;
            m12 = n12;
            m21 = n21;
            m22 = n22;
            tX = nx;
            tY = ny;
        }

        public void Translate(nfloat deltaX, nfloat deltaY) => Prepend(1, 0, 0, 1, deltaX, deltaY);

        public void Scale(nfloat scale) => Prepend(scale, 0, 0, scale, 0, 0);

        public void Scale(nfloat scaleX, nfloat scaleY) => Prepend(scaleX, 0, 0, scaleY, 0, 0);

        public void RotateByDegrees(nfloat angle) => RotateByRadians((nfloat)(angle * Math.PI / 180));

        public void RotateByRadians(nfloat angle)
        {
            var c = Math.Cos(angle);
            var s = Math.Sin(angle);
            Prepend(c, s, -s, c, 0, 0);
        }

        public void Invert()
        {
            var det = m11 * m22 - m12 * m21;
            var n11 = m22 / det;
            var n12 = -m12 / det;
            var n21 = -m21 / det;
            var n22 = m11 / det;
            var nx = -(tX * n11 + tY * n21);
            var ny = -(tX * n12 + tY * n22);
            m11 = n11;
            m12 = n12;
            m21 = n21;
            m22 = n22;
            tX = nx;
            tY = ny;
        }

        // the other transform applied after this one
        public void AppendTransform(NSAffineTransform transform)
        {
            var a = new NSAffineTransform(transform);
            a.Prepend(m11, m12, m21, m22, tX, tY);
            m11 = a.m11;
            m12 = a.m12;
            m21 = a.m21;
            m22 = a.m22;
            tX = a.tX;
            tY = a.tY;
        }

        public void PrependTransform(NSAffineTransform transform) => Prepend(transform.m11, transform.m12, transform.m21, transform.m22, transform.tX, transform.tY);

        public CGPoint TransformPoint(CGPoint aPoint) => new CGPoint(m11 * aPoint.X + m21 * aPoint.Y + tX, m12 * aPoint.X + m22 * aPoint.Y + tY);

        public CGAffineTransform TransformStruct
        {
            get { return new CGAffineTransform((nfloat)m11, (nfloat)m12, (nfloat)m21, (nfloat)m22, (nfloat)tX, (nfloat)tY); }
            set
            {
                m11 = value.xx;
                m12 = value.yx;
                m21 = value.xy;
                m22 = value.yy;
                tX = value.x0;
                tY = value.y0;
            }
        }

        public CGSize TransformSize(CGSize aSize) => new CGSize(m11 * aSize.Width + m21 * aSize.Height, m12 * aSize.Width + m22 * aSize.Height);

        internal SKMatrix ToSKMatrix() => new SKMatrix((float)m11, (float)m21, (float)tX, (float)m12, (float)m22, (float)tY, 0, 0, 1);

        public void Concat()
        {
            var canvas = NSGraphicsContext.CurrentContext?.Canvas;
            if (canvas != null)
            {
                var m = ToSKMatrix();
                canvas.Concat(in m);
            }
        }

        /// <summary>
        /// Multiplies into the canvas like Concat, unlike AppKit's set, which replaces the
        /// context's current transformation matrix with this one.
        /// </summary>
        public void Set()
        {
            Concat();
        }
    }
}
