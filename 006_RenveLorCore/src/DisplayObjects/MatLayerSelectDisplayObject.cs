/*
 * Pairs an image-text menu entry with a layer-selection type value.
 */
using RenveLor.Core.Services;

namespace RenveLor.Core.DisplayObjects
{
    public class MatLayerSelectDisplayObject : ImageTextDisplayObject
    {
        public MatLayerSelectTypes Type { get; set; }
    }
}
