using System;
using AppKit;
using CoreGraphics;
using RenveLor.Core.ViewModels;
using Foundation;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Custom Collection View Delegate for Object Mode.
    /// </summary>
    public class ObjectModeDelegate : CustomCollectionViewDelegate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenveLor.Mac.DataSource.ObjectModeDelegate"/> class.
        /// </summary>
        /// <param name="viewModel">Main View Model.</param>
        /// <param name="collectionView">Collection for the Object Mode.</param>
        public ObjectModeDelegate(MainViewModel viewModel, NSCollectionView collectionView)
            : base(
            (i) => viewModel.ObjectModeCollection[i].IsActivated,
            (i) => viewModel.ObjectModeCollection[i].IsItemEnabled,
            (i) => { viewModel.SelectedObjectMode = viewModel.ObjectModeCollection[i]; }
        )
        {
            // Set so the inherited PropertyChanged handler can reload this view.
            CollectionView = collectionView;
            // Selection stores the mode object, which ObjectDataSource compares by object. Only
            // modes present now are watched.
            foreach (var item in viewModel.ObjectModeCollection)
            {
                item.PropertyChanged += PropertyChanged;
            }
        }
    }
}
