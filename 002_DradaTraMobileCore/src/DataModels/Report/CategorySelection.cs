/*
 * One category as a picker entry. Running SelectMeCommand stores the category on the
 * DetailsViewModel and closes the selector.
 */
using System;
using System.Windows.Input;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Core.ViewModels;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class CategorySelection : ICategorySelection
    {
        readonly DetailsViewModel _parent;

        public CategorySelection(Category category, DetailsViewModel parent)
        {
            _parent = parent;
            Category = category;
        }

        public Category Category { get; set; }

        public string Name
        {
            get
            {
                return Category != null ? Category.Name : string.Empty;
            }
        }

        public string Description
        {
            get
            {
                // When Category is null, both branches give the empty string. When
                // DescriptionAlways is blank, this returns Name. Otherwise it returns Description.
                return string.IsNullOrWhiteSpace(Category?.DescriptionAlways) ? Category != null ? Category.Name : string.Empty : Category != null ? Category.Description : string.Empty;
            }
        }
        public Type Type { get { return GetType(); } }
        public int Count { get { return 1; } }
        public int Order
        {
            get
            {
                // Unlike Name and Description, this has no null guard. A null Category throws
                // NullReferenceException.
                return Category.Order;
            }
        }


        public ICommand SelectMeCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    // Sets the category on the parent first, then hides the selector.
                    _parent.Category = Category;
                    _parent.ShowingCategorySelector = false;
                });
            }
        }
    }
}
