using System.Linq;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// Shows one of the assets found near the location; reporting it ties the report to the asset
    /// and its position.
    /// </summary>
    public class AssetDetailsViewModel : BaseViewModel
    {
        private readonly IAssetService _assetService;
        private readonly IProgressReport _progressReport;
        private Asset _asset;

        public IMvxCommandCollection Commands { get; private set; }

        public AssetDetailsViewModel(IAssetService assetService, IProgressReport progressReport)
        {
            _assetService = assetService;
            _progressReport = progressReport;

            Commands = new MvxCommandCollectionBuilder().BuildCollectionFor(this);
        }

        public void Init(int assetId)
        {
            Asset = _assetService.Assets.FirstOrDefault(a => a.AssetId == assetId);
        }

        public Asset Asset
        {
            get { return _asset; }
            set
            {
                _asset = value;
                RaisePropertyChanged(() => Asset);
            }
        }

        /// <summary>
        /// DetailsViewModel then offers only the asset's categories.
        /// </summary>
        public void ReportAssetCommand()
        {
            _progressReport.Location = new Location(Asset.Latitude, Asset.Longitude);
            _progressReport.AssetId = Asset.AssetId;
            ShowViewModel<PhotoViewModel>();
        }
    }
}
