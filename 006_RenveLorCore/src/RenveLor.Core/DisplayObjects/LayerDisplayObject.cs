/*
 * Enumerations classifying layers, mat layers, mat sizes and object categories.
 */
namespace RenveLor.Core.DisplayObjects
{
    public enum LayerTypes
    {             
        ArtBoard,
        Group,
        Attach,
        Object,        
        Mat,

        /// <summary>
        /// Aliases share the values of Attach, Group and Object, so each pair compares equal.
        /// </summary>
        ROOT = Attach, GROUP = Group, CAD = Object,
    }

    public enum MatLayerTypes
    {
        Group,
        Object,
    }

    public enum MatSize
    {
        Inch12,
        Inch24,
    }

    public enum ObjectCategoryId
    {
        /// <summary>
        /// Numbering starts at 1, so VinylBlade is 12 and zero names no category.
        /// </summary>
        Shape = 1,
        Border,
        Logo,
        Text,
        RhineStone,
        Stamp,
        LineEmbossing,
        RegionEmbossing,
        Foiling,
        RollFeeder,
        Perforating,
        VinylBlade,
    }
}
