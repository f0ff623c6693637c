/*
 * Left-aligns the items of an NSCollectionView flow layout. It takes the attributes the base
 * layout computed and copies each one. It then repacks the items of each row from the left section
 * inset, and leaves headers and footers where the base placed them.
 */
using System;
using AppKit;
using CoreGraphics;

namespace RenveLor.Mac.DataSource
{
    public class LeftAlignFlowLayout : NSCollectionViewFlowLayout
    {
        public override NSCollectionViewLayoutAttributes[] GetLayoutAttributesForElements(CGRect rect)
        {
            var attributes = base.GetLayoutAttributesForElements(rect);
            if (attributes == null || attributes.Length == 0)
            {
                return attributes;
            }

            var newAttributesArray = new NSCollectionViewLayoutAttributes[attributes.Length];

            // Running X for the next item in the current row. For example, an inset of 5, widths
            // of 62 and spacing of 0 place a row at X 5, 67 and 129.
            nfloat leftMargin = this.SectionInset.Left;
            nfloat currentY = attributes[0].Frame.Y;
            int i = 0;
            foreach (NSCollectionViewLayoutAttributes attribute in attributes)
            {
                // The copy is what gets edited, so the instances returned by the base layout keep
                // their own frames.
                newAttributesArray[i] = (NSCollectionViewLayoutAttributes)attribute.Copy();
                // サプリメンタリービュー以外は結合、left、状態の関係ない場所でも僅かに上下する為、yの値だけは判定しておく
                if (attribute.RepresentedElementKind == null)
                {
                    // A new row or section is detected only when Y grows, and that resets X to the
                    // inset.
                    if (attribute.Frame.Y > currentY)
                    {
                        leftMargin = this.SectionInset.Left;
                        currentY = attribute.Frame.Y;
                    }
                    var itemFrame = attribute.Frame;
                    itemFrame.X = leftMargin;
                    newAttributesArray[i].Frame = itemFrame;
                    leftMargin += (newAttributesArray[i].Frame.Width + this.MinimumInteritemSpacing);
                }
                i++;
            }
            return newAttributesArray;
        }
    }

}
