/*
 * Converts dash patterns to the nfloat arrays AppKit expects and renders a pattern preview: an
 * image 20 points high with one 2-point-wide dashed horizontal line drawn across its full width.
 */
using System;
using AppKit;
using CoreGraphics;
using RenveLor.Core.Services;
using Foundation;
using System.Linq;

namespace RenveLor.Mac.Services
{
    public class LinePatternService : LinePatternServiceBase
    {
        protected override object ConvertPatternToNative(double[] pattern)
        {
            return pattern.Select(v => (nfloat)v).ToArray();
        }

        public static NSImage DrawLinePatternToImage(nfloat[] pattern, double width)
        {
            var image = new NSImage(new CGSize(width, 20));
            // Drawing goes into the image only between LockFocus and UnlockFocus; y = 10 keeps the
            // line centred in the 20-point height.
            image.LockFocus();
            var path = new NSBezierPath();
            path.LineWidth = 2;
            path.SetLineDash(pattern, 0);
            path.MoveTo(new CGPoint(0, 10));
            path.LineTo(new CGPoint(width, 10));
            path.Stroke();
            image.UnlockFocus();
            return image;
        }
    }
}
