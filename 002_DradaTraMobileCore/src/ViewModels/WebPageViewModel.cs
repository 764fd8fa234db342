/*
 * Holds the address of a web page for a bound view. Init sets Url from its argument, and Url
 * raises a property change so the view picks it up.
 */
using System.Net.Http;
using System.Linq.Expressions;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Plugins.Messenger;

namespace DradaTra.Mobile.Core.ViewModels
{
    public class WebPageViewModel : BaseViewModel
    {
        private string _url;

        public string Url
        {
            get => _url;
            set
            {
                _url = value;
                RaisePropertyChanged(() => Url);
            }
        }

        public void Init(string url)
        {
            Url = url;
        }
    }
}
