/*
 * Shows help text and a "more info" web address, both read from ISupportMessages when the view
 * model is built. The constructor first gathers the command methods into Commands for binding. It
 * then fixes the address, falling back to a fixed one, and then sets the text.
 * VisitHelpPageCommand later opens that address through IWebBrowserService.
 */
using System;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Core.ViewModels;


namespace DradaTra.Mobile.Core.ViewModels
{
    public class HelpViewModel : BaseViewModel
    {
        private readonly ISupportMessages _supportMessages;
        private readonly IWebBrowserService _webBrowserService;
        private string _helpPageText;
        private Uri _helpPageMoreInfoUrl;

        public IMvxCommandCollection Commands
        {
            get;
            set;
        }

        public HelpViewModel(ISupportMessages supportMessages, IWebBrowserService webBrowserService)
        {
            _supportMessages = supportMessages;
            _webBrowserService = webBrowserService;

            Commands = new MvxCommandCollectionBuilder().BuildCollectionFor(this);

            // Because the fallback replaces any string that fails to parse, HelpPageMoreInfoUrl
            // holds a Uri once construction ends, which VisitHelpPageCommand relies on when it
            // calls ToString.
            PopulateHelpPageMoreInfoUrl();

            HelpPageText = _supportMessages.HelpPageText;
        }

        public string HelpPageText
        {
            get { return _helpPageText; }
            set
            {
                _helpPageText = value;
                RaisePropertyChanged(() => HelpPageText);
            }
        }

        public Uri HelpPageMoreInfoUrl
        {
            get { return _helpPageMoreInfoUrl; }
            set
            {
                _helpPageMoreInfoUrl = value;
                RaisePropertyChanged(() => HelpPageMoreInfoUrl);
            }
        }

        public string Language_HelpWebsiteLink
        {
            // Looked up again on every read, using a key equal to the property name.
            get { return TextSource.GetText("Language_HelpWebsiteLink"); }
        }

        public void VisitHelpPageCommand()
        {
            // The page is opened with an empty title.
            _webBrowserService.ShowWebPage(string.Empty, HelpPageMoreInfoUrl.ToString());
        }

        private void PopulateHelpPageMoreInfoUrl()
        {
            Uri uri;
            if (!UriHelper.TryParse(_supportMessages.HelpPageMoreInfoUrl, out uri))
                uri = new Uri("http://www.streetreports.example/Help/PrivacyPolicy");
            HelpPageMoreInfoUrl = uri;
        }
    }
}
