/*
 * Gives a draggable image-text entry a default drop position and an optional explicit one that
 * stays null until assigned; scan-canvas DoublePoint values convert implicitly into the read-only
 * DropPoint struct.
 */
using MvvmCross.Core.ViewModels;
using RenveLor.Core.Services;
using RenveLor.Core.Models;
using TORMENEX.Core.DisplayObject;

namespace RenveLor.Core.DisplayObjects
{
    public struct DropPoint
    {
        public DropPoint(double x, double y)
        {
            this.X = x;
            this.Y = y;
        }

        public double X { get; }

        public double Y { get; }

        public static implicit operator DropPoint(ScanCanvas.Structures.DoublePoint point) => new DropPoint(point.X, point.Y);
    }

    public class DraggableImageTextDisplayObject : ImageTextDisplayObject
    {
        public DropPoint DefaultDropPoint { get; set; }

        public DropPoint? DropPoint { get; set; }
    }
}
