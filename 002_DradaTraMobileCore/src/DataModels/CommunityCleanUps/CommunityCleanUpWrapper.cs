/*
 * Presents a clean-up category as a selectable list item, deriving its date, label and image
 * address from the category and the authority id it was given.
 */
using System;
using MvvmCross.Core.ViewModels;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.DataModels.CommunityCleanUps
{
    public class CommunityCleanUpWrapper : ISelectable<CommunityCleanUpWrapper>
    {
        public CommunityCleanUpWrapper(Category category, int authorityId, MvxCommand<CommunityCleanUpWrapper> selectedCommand)
        {
            Category = category;
            AuthorityId = authorityId;
            SelectedCommand = selectedCommand;
        }

        public Category Category { get; private set; }

        /// <summary>
        /// The category's Description is parsed as a date. Text that does not parse yields
        /// DateTime.MinValue, the smallest possible date.
        /// </summary>
        public DateTime OrderBy
        {
            get
            {
                DateTime dateTime;
                return DateTime.TryParse(Category.Description, out dateTime) ? dateTime : DateTime.MinValue;
            }
        }

        public string ImageUrl => CommunityCleanUp.GenerateImageUrl(AuthorityId, Category.Id);

        /// <summary>
        /// Uses the current culture's general short date and time format. It gives an empty string
        /// whenever OrderBy fell back to MinValue.
        /// </summary>
        public string Description => OrderBy == DateTime.MinValue ? string.Empty : OrderBy.ToString("g");

        public int AuthorityId { get; private set; }

        public MvxCommand<CommunityCleanUpWrapper> SelectedCommand { get; private set; }
    }
}
