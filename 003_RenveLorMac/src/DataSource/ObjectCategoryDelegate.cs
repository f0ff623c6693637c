using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using RenveLor.Core.ViewModels;
using Foundation;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Custom Collection View Delegate for Object Category.
    /// </summary>
    public class ObjectCategoryDelegate : CustomCollectionViewDelegate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenveLor.Mac.DataSource.ObjectCategoryDelegate"/> class.
        /// </summary>
        /// <param name="viewModel">Object View Model.</param>
        /// <param name="collectionView">Collection View, which will display Object Category.</param>
        public ObjectCategoryDelegate(ObjectViewModel viewModel, NSCollectionView collectionView)
            : base(
            (i) => viewModel.ObjectCategoryCollection[i].IsActivated,
            (i) => viewModel.ObjectCategoryCollection[i].IsItemEnabled,
            (i) => { viewModel.SelectedCategory = viewModel.ObjectCategoryCollection[i]; }
        )
        {
            // Set so the inherited PropertyChanged handler can reload this view.
            CollectionView = collectionView;
            // Only categories present now are watched, and the handlers are never removed here.
            foreach (var item in viewModel.ObjectCategoryCollection)
            {
                item.PropertyChanged += PropertyChanged;
            }
        }

        /// <summary>
        /// Clicked a list.
        /// </summary>
        /// <param name="collectionView">Collection view.</param>
        /// <param name="indexPaths">Selected Indexpaths.</param>
        public override void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
        {
            // The base runs first: it applies or restores the selection and reloads the data.
            base.ItemsSelected(collectionView, indexPaths);
            // The same first index path is used again, so the view scrolls to the clicked item
            // even when the base rejected it.
            int index = (int)indexPaths.OfType<NSIndexPath>().First().Item;
            CGRect frame = collectionView.FrameForItemAtIndex(index);
            // Scrolling after the reload uses the frame of the refreshed layout.
            collectionView.ScrollRectToVisible(frame);
        }

    }
}
