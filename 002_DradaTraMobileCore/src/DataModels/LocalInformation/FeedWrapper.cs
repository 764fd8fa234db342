/*
 * Adapts one Feed for the local-information selection list, providing its title, its runtime type
 * and a command that asks LocalInfoViewModel to show it.
 */
using System;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    public class FeedWrapper : IFeedSelection
    {
        private readonly LocalInfoViewModel _localInfoViewModel;

        public FeedWrapper(Feed feed, LocalInfoViewModel localInfoViewModel)
        {
            _localInfoViewModel = localInfoViewModel;
            Feed = feed;
        }

        public Feed Feed { get; private set; }

        public IMvxCommand ShowFeedCommand
        {
            get
            {
                // A new command is created on every read, each one capturing this wrapper's Feed.
                return new MvxCommand(() => _localInfoViewModel.ShowFeed(Feed));
            }
        }
        public string Title
        {
            get { return Feed.Title; }
        }
        public Type Type
        {
            get { return Feed.GetType(); }
        }
    }
}
