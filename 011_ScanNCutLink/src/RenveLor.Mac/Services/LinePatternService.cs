/*
 * Converts dash patterns from doubles into the nfloat array that AppKit expects, and renders a
 * pattern as a small banner image showing a single dashed horizontal line across the given width.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using RenveLor.Core.Services;

namespace RenveLor.Mac.Services
{
    /// <summary>
    /// 点線パターンの表示とパターンへの変換をmacOS向けに行うサービス
    /// </summary>
    public class LinePatternService : LinePatternServiceBase
    {
        /// <summary>
        /// 点線パターン情報をネイティブ点線パターン情報に変換
        /// </summary>
        /// <param name="pattern">点線パターン情報</param>
        /// <returns>num[]のnfloat[]変換後のオブジェクト</returns>
        protected override object ConvertPatternToNative(double[] pattern)
        {
            // Each element is cast to nfloat in order, keeping the dash and gap lengths unchanged.
            return pattern.Select(v => (nfloat)v).ToArray();
        }

        /// <summary>
        /// 点線パターン画像生成
        /// </summary>
        /// <param name="pattern">点線パターン情報</param>
        /// <param name="width">バナー幅</param>
        /// <returns>点線パターンのバナー画像</returns>
        public static NSImage DrawLinePatternToImage(nfloat[] pattern, double width)
        {
            // The banner is 20 points high, and the line at y = 10 keeps the 2-point stroke
            // vertically centered.
            var image = new NSImage(new CGSize(width, 20d));
            // LockFocus makes the image the drawing target until UnlockFocus, so the stroke must
            // happen between the two calls.
            image.LockFocus();

            var path = new NSBezierPath()
            {
                LineWidth = 2f,
            };
            // A phase of 0 starts the line at the beginning of the first dash.
            path.SetLineDash(pattern, 0);
            path.MoveTo(new CGPoint(0f, 10f));
            path.LineTo(new CGPoint(width, 10d));
            path.Stroke();

            image.UnlockFocus();
            return image;
        }
    }
}
