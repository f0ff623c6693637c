/*
 * Four collection layouts share one left-aligned base and differ only in their fixed item size in
 * points. Each one uses the same section insets: 1 top, 5 left, 1 bottom and 10 right. Only the
 * shape layout also reserves space above and below each section, with a 30-point header and a
 * 20-point footer.
 */
using AppKit;
using CoreGraphics;

namespace RenveLor.Mac.DataSource
{
    public class ShapeDataFlowLayout : LeftAlignFlowLayout
    {
        public ShapeDataFlowLayout()
        {
            ItemSize = new CGSize(62, 62);
            SectionInset = new NSEdgeInsets(1, 5, 1, 10);
            // Only the heights of 30 and 20 are given here, and the widths are left at zero.
            HeaderReferenceSize = new CGSize(0, 30);
            FooterReferenceSize = new CGSize(0, 20);
        }
    }

    public class LogoDataFlowLayout : LeftAlignFlowLayout
    {
        public LogoDataFlowLayout()
        {
            ItemSize = new CGSize(138, 76);
            SectionInset = new NSEdgeInsets(1, 5, 1, 10);
        }
    }

    public class BorderDataFlowLayout : LeftAlignFlowLayout
    {
        public BorderDataFlowLayout()
        {
            ItemSize = new CGSize(206, 59);
            SectionInset = new NSEdgeInsets(1, 5, 1, 10);
        }
    }

    public class RollFeederFlowLayout : LeftAlignFlowLayout
    {
        public RollFeederFlowLayout()
        {
            ItemSize = new CGSize(214, 214);
            SectionInset = new NSEdgeInsets(1, 5, 1, 10);
        }
    }

}
