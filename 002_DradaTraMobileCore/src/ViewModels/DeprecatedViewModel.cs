/*
 * Shows the deprecation message from ISupportMessages with a continue action. It uses the base
 * constructor that loads language resources, and Continue sends a ResetBackStackHint.
 */
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.JsonLocalization;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Navigation;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class DeprecatedViewModel : BaseViewModel
    {
        private readonly ISupportMessages _supportMessages;

        public string Message => _supportMessages.DeprecatedMessage;

        public string Language_Continue => TextSource.GetText("Language_Continue");

        public DeprecatedViewModel(
            ISupportMessages supportMessages, IConfiguration configuration, IMvxTextProviderBuilder builder) : base(builder, configuration)
        {
            _supportMessages = supportMessages;
        }

        /// <summary>
        /// The view model only sends the hint; what resetting the back stack does is up to the
        /// presenter that handles it.
        /// </summary>
        public IMvxCommand ContinueCommand => new MvxCommand(() => {
            ChangePresentation(new ResetBackStackHint());
        });
    }
}
