/*
 * One collapsible group of categories for a picker. The group's categories are sorted and cached
 * once. Categories shows either that cache or an empty list depending on Show, and Toggle flips
 * Show. Every change raises PropertyChanged, so bound lists expand and collapse.
 */
using System.Linq;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using System.Collections.Generic;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class CategoryGroupSelection : MvxNotifyPropertyChanged, ICategorySelection
    {
        private IList<Category> _cachedCategories;
        private IList<Category> _categories;
        private bool _show;

        public CategoryGroupSelection(CategoryGroup group, IEnumerable<Category> categories)
        {
            Name = group.Name;
            Order = group.GroupOrder;

            // Sorts by each category's Order within this group, found by GroupId. First throws
            // InvalidOperationException if any category has no membership in this group.
            _cachedCategories = categories.OrderBy(c => c.CategoryGroups.First(cg => cg.GroupId == group.GroupId).Order).ToList<Category>();
            // Going through the setter, rather than the field, makes Categories an empty list, so
            // the group starts collapsed.
            Show = false;
        }

        public int Order { get; private set; }

        public string Name { get; private set; }
        public string Description { get { return Name; } }
        public System.Type Type { get { return GetType(); } }
        public IList<Category> Categories
        {
            get
            {
                return _categories;
            }
            private set
            {
                _categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        public bool Show
        {
            get
            {
                return _show;
            }
            set
            {
                _show = value;
                // Collapsing gives an empty list instead of null. Expanding exposes the cached
                // list itself, not a copy.
                if (value == false)
                {
                    Categories = new List<Category>(0);
                }
                else
                {
                    Categories = _cachedCategories;
                }

                RaisePropertyChanged(() => Show);
            }
        }

        public int Count
        {
            get
            {
                // Counts the cache, so it reports the group size even while collapsed.
                return _cachedCategories.Count;
            }
        }

        public ICommand Toggle
        {
            get
            {
                // A new command on each read. Each run inverts Show, which goes through the setter
                // and its change notifications.
                return new MvxCommand(() => Show = !Show);
            }
        }
    }
}
