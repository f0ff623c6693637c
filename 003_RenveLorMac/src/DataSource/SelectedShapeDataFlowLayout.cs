/*
 * Configures the left-aligned flow layout for one shape category. The item size comes from a
 * per-category table, and items touch with no spacing between them. Only the ins-and-line category
 * reserves header and footer space.
 */
using AppKit;
using CoreGraphics;
using RenveLor.Core.Services;
using RenveLor.Core.ViewModels;

namespace RenveLor.Mac.DataSource
{
    public class SelectedShapeDataFlowLayout : LeftAlignFlowLayout
    {
        public SelectedShapeDataFlowLayout(MajorShapeTypes type)
            : base()
        {
            ItemSize = GetFlowLayoutItemSize(type);
            // Insets are top 1, left 5, bottom 1 and right 10. The left value is where
            // LeftAlignFlowLayout starts every row.
            SectionInset = new NSEdgeInsets(1, 5, 1, 10);
            MinimumInteritemSpacing = 0;
            MinimumLineSpacing = 0;
            if (type == MajorShapeTypes.CATEGORY_INS_AND_LINE)
            {
                HeaderReferenceSize = new CGSize(0, 30f);
                FooterReferenceSize = new CGSize(0, 20f);
            }
        }

        private static CGSize GetFlowLayoutItemSize(MajorShapeTypes type)
        {
            switch (type)
            {
                case MajorShapeTypes.CATEGORY_INS_AND_LINE:
                    return new CGSize(62f, 62f);
                case MajorShapeTypes.CATEGORY_BLOCK_ARROW:
                    return new CGSize(206f, 59f);
                case MajorShapeTypes.CATEGORY_ARROW:
                    return new CGSize(138f, 76f);
                case MajorShapeTypes.CATEGORY_BARCODE:
                    return new CGSize(214f, 214f);
                case MajorShapeTypes.CATEGORY_HAND_WRITING:
                    return new CGSize(46f, 46f);
                // Any other category gets a 96 by 96 cell.
                default:
                    return new CGSize(96f, 96f);

            }
        }
    }


}
