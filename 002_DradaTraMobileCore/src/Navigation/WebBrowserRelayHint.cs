/*
 * A presentation hint holding a title, description and URL, each publicly settable and null until
 * assigned.
 */
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.Navigation
{
    public class WebBrowserRelayHint : MvxPresentationHint
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
    }
}
