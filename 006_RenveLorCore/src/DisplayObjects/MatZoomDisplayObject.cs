/*
 * Pairs an image-text menu entry with a zoom type value.
 */
using RenveLor.Core.Services;

namespace RenveLor.Core.DisplayObjects
{
    public class MatZoomDisplayObject : ImageTextDisplayObject
    {
        public MatZoomTypes Type { get; set; }
    }
}
