using RenveLor.Core.ViewModels;
using RenveLor.Core.DisplayObjects;
using AppKit;

namespace RenveLor.Mac.DataSource
{
    /// <summary>
    /// Custom Delegate for Control Mode Collection view.
    /// </summary>
    public class ControlModeDelegate : CustomCollectionViewDelegate
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:RenveLor.Mac.DataSource.ControlModeDelegate"/> class.
        /// </summary>
        /// <param name="viewModel">Control View Model.</param>
        /// <param name="collectionView">Collection for Control Mode.</param>
        public ControlModeDelegate(ControlViewModel viewModel, NSCollectionView collectionView)
            : base(
            (i) => viewModel.ControlModeCollection[i].IsActivated,
            (i) => viewModel.ControlModeCollection[i].IsItemEnabled,
            (i) => { viewModel.SelectedControlModeIndex = i; }
        )
        {
            // Set so the inherited PropertyChanged handler can reload this view.
            CollectionView = collectionView;
            // Only items present now are watched; items added later do not trigger reloads.
            foreach (var item in viewModel.ControlModeCollection)
            {
                // These handlers are never removed here, so every item keeps a reference to this
                // delegate.
                item.PropertyChanged += PropertyChanged;
            }
        }
    }
}
