using System;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    /// <summary>
    /// Items that can be bound to a list of selectable feed categories
    /// </summary>
    public interface IFeedSelection
    {
        /// <summary>
        /// Type is the type to show when the feed is chosen.
        /// </summary>
        string Title { get; }
        Type Type { get; }
        IMvxCommand ShowFeedCommand { get; }
    }
}
