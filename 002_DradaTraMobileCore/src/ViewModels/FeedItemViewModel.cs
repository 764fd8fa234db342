/*
 * Holds the title and description of one feed entry for binding. Init fills both through the
 * property setters, so each assignment raises its own change notice and any bound view updates.
 */
using System.Linq.Expressions;
using MvvmCross.Core.ViewModels;


namespace DradaTra.Mobile.Core.ViewModels
{
    public class FeedItemViewModel : BaseViewModel
    {
        private string _title;
        private string _description;

        /// <summary>
        /// Title is set first, then Description, so bound views get two separate change notices,
        /// one per property.
        /// </summary>
        public void Init(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                RaisePropertyChanged(() => Description);
            }
        }
    }
}
