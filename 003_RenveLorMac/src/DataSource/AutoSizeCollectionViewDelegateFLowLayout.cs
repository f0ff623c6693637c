using System.Linq;
using AppKit;
using CoreGraphics;
using RenveLor.Core.ViewModels;
using RenveLor.Core.Services;
using RenveLor.Core.DisplayObjects;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Delegate for object category collection view.
    /// Models the auto size property of collection's cell.
    /// </summary>
    public class AutoSizeCollectionViewDelegateFLowLayout : NSCollectionViewDelegateFlowLayout
    {
        /// <summary>
        /// Resolved once in the constructor; later changes to ObjectCategoryCollection are not
        /// picked up.
        /// </summary>
        private ObjectCategory objects;

        /// <summary>
        /// Subcategory type of the delegate.
        /// </summary>
        public MajorShapeTypes SubCategoryType { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenveLor.Mac.DataSource.AutoSizeCollectionViewDelegateFLowLayout"/> class.
        /// </summary>
        /// <param name="vm">Object view model.</param>
        /// <param name="type">Subcategory type of the delegate.</param>
        public AutoSizeCollectionViewDelegateFLowLayout(ObjectViewModel vm, MajorShapeTypes type)
        {
            SubCategoryType = type;
            // First throws InvalidOperationException if no category has this type.
            objects = vm.ObjectCategoryCollection.First(x => x.Type == SubCategoryType);
        }

        /// <summary>
        /// Gets the size for item.
        /// </summary>
        /// <returns>Size of the thumbnail.</returns>
        /// <param name="collectionView">The collection view.</param>
        /// <param name="collectionViewLayout">Layout of the collection view.</param>
        /// <param name="indexPath">The item's Index path.</param>
        public override CGSize SizeForItem(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, Foundation.NSIndexPath indexPath)
        {
            if (null != objects)
            {
                // Section indexes SubCategories and item indexes that subcategory's ObjectDatas.
                var current = objects.SubCategories[(int)indexPath.Section].ObjectDatas[(int)indexPath.Item];
                // 14 points are added to each dimension in total; a 64 x 48 thumbnail gives a 78 x
                // 62 cell.
                return new CGSize(current.ThumbnailWidth + 14, current.ThumbnailHeight + 14);
            }
            // The cast assumes the layout is an NSCollectionViewFlowLayout.
            return (collectionViewLayout as NSCollectionViewFlowLayout).ItemSize;
        }
    }
}
