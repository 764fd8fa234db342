/*
 * Pairs a FeedItem with the view model that displays it and exposes a bindable command that hands
 * this item over.
 */
using DradaTra.Mobile.Core.ViewModels.Abstract;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.LocalInformation
{
    public class FeedItemWrapper
    {
        private readonly AbstractLocalEventsFeedItemViewModel _viewModel;

        public FeedItemWrapper(FeedItem feedItem, AbstractLocalEventsFeedItemViewModel viewModel)
        {
            _viewModel = viewModel;
            FeedItem = feedItem;
        }

        public FeedItem FeedItem { get; private set; }
        public IMvxCommand ShowFeedItemCommand
        {
            get
            {
                // A new command is built on each read; running it passes this item to
                // ShowFeedItemCommand.
                return new MvxCommand(() =>
                {
                    _viewModel.ShowFeedItemCommand(FeedItem);
                });
            }
        }
    }
}
