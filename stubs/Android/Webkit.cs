// Stand-in for Xamarin.Android's Android.Webkit: a WebView that keeps its URL, history, settings and clients and tells the clients about page loads; no page is fetched or drawn.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool JavaScriptCanOpenWindowsAutomatically { get; set; }
        public bool GeolocationEnabled { get; private set; }

        public void SetGeolocationEnabled(bool flag) => GeolocationEnabled = flag;
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual void OnProgressChanged(WebView view, int newProgress) { }
        public virtual void OnGeolocationPermissionsShowPrompt(string origin, GeolocationPermissions.ICallback callback) { }
    }

    public class GeolocationPermissions : Java.Lang.Object
    {
        public interface ICallback
        {
            void Invoke(string origin, bool allow, bool retain);
        }
    }

    public class WebView : ViewGroup
    {
        private readonly List<string> _history = new List<string>();
        private int _index = -1;

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; private set; }
        public WebChromeClient WebChromeClient { get; private set; }
        public string Url => _index >= 0 ? _history[_index] : null;

        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        public void SetWebChromeClient(WebChromeClient client) => WebChromeClient = client;

        /// <summary>Loads the URL: the clients hear OnPageStarted, progress 100 and OnPageFinished on the main looper.</summary>
        public void LoadUrl(string url)
        {
            _history.RemoveRange(_index + 1, _history.Count - _index - 1);
            _history.Add(url);
            _index = _history.Count - 1;
            NotifyLoad(url);
        }

        public void Reload()
        {
            if (Url != null)
            {
                NotifyLoad(Url);
            }
        }

        public bool CanGoBack() => _index > 0;

        public void GoBack()
        {
            if (CanGoBack())
            {
                _index--;
                NotifyLoad(Url);
            }
        }

        /// <summary>
        /// Does nothing here; on Android it stops the load in progress, while here the already
        /// posted notifications still run.
        /// </summary>
        public void StopLoading() { }

        private void NotifyLoad(string url)
        {
            Post(() =>
            {
                WebViewClient?.OnPageStarted(this, url, null);
                WebChromeClient?.OnProgressChanged(this, 100);
                WebViewClient?.OnPageFinished(this, url);
            });
        }
    }
}
