/*
 * Shows privacy text and a link for more information, both taken from ISupportMessages, and opens
 * that link in the browser on request. The URL is built once in the constructor through
 * PopulatePrivacyUrl. VisitPrivacyPageCommand passes the URL's string form to IWebBrowserService,
 * with an empty string as the first argument.
 */
using System;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Utility;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class PrivacyViewModel : BaseViewModel
	{
		private readonly ISupportMessages _supportMessages;
		private readonly IWebBrowserService _webBrowserService;
		private Uri _privacyUrl;

		public IMvxCommandCollection Commands { get; set; }

		public PrivacyViewModel(ISupportMessages supportMessages, IWebBrowserService webBrowserService)
		{
			_supportMessages = supportMessages;
			_webBrowserService = webBrowserService;
			Commands = new MvxCommandCollectionBuilder().BuildCollectionFor(this);

			PrivacyUrl = PopulatePrivacyUrl.Execute(_supportMessages.PrivacyPageMoreInfoUrl);
		}

		public Uri PrivacyUrl
		{
			get{return _privacyUrl;}
			set { _privacyUrl = value;
				RaisePropertyChanged(nameof(PrivacyUrl));
				}
		}

		/// <summary>
		/// Read from ISupportMessages on every access rather than cached.
		/// </summary>
		public string PrivacyText => _supportMessages.PrivacyPageText;


		public void VisitPrivacyPageCommand()
		{
			// Relies on PrivacyUrl being non-null, since ToString is called on it directly.
			_webBrowserService.ShowWebPage(string.Empty, PrivacyUrl.ToString());
		}


	}
}
