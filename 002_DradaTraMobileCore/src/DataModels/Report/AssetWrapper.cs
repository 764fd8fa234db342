/*
 * Wraps an Asset as a selectable list entry. Selecting it tells the owning LocationViewModel which
 * asset was chosen, by its AssetId.
 */
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class AssetWrapper : IListEntryWrapper
    {
        readonly LocationViewModel _viewModel;

        public IListEntry ListEntry
        {
            get
            {
                return Asset;
            }
        }
        public Asset Asset { get; private set; }

        public AssetWrapper(Asset asset, LocationViewModel viewModel)
        {
            Asset = asset;
            _viewModel = viewModel;
        }

        public IMvxCommand SelectCommand
        {
            get
            {
                // Only the id is passed, not the Asset object. The asset is read at execution
                // time, so a replaced Asset is the one used.
                return new MvxCommand(() => _viewModel.SelectAsset(Asset.AssetId));
            }
        }
    }

}
