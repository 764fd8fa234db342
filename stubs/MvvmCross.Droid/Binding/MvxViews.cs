// Stand-in for MvvmCross's bindable Android views: MvxImageView (keeps its ImageUrl), MvxLinearLayout (one bound item view per ItemsSource element), MvxSpinner (pick one of ItemsSource), list item views and their adapter.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Platform.Droid.Platform;

namespace MvvmCross.Binding.Droid.Views
{
    public interface IMvxLayoutInflaterHolder
    {
        LayoutInflater LayoutInflater { get; }
    }

    public interface IMvxListItemView
    {
        int TemplateId { get; }

        View Content { get; }
    }

    /// <summary>Loads nothing over the network: the URL is only kept.</summary>
    public class MvxImageView : ImageView
    {
        public MvxImageView(Context context) : base(context)
        {
        }

        public MvxImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string ImageUrl { get; set; }
    }

    /// <summary>A frame holding the item template inflated and bound to one data context.</summary>
    public class MvxListItemView : FrameLayout, IMvxListItemView, IMvxBindingContextOwner
    {
        public MvxListItemView(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext, int templateId)
            : base(context)
        {
            TemplateId = templateId;
            BindingContext = new MvxAndroidBindingContext(context, layoutInflaterHolder, dataContext);
            ((IMvxAndroidBindingContext)BindingContext).BindingInflate(templateId, this, true);
            Content = GetChildAt(0);
        }

        public int TemplateId { get; }

        public View Content { get; }

        public IMvxBindingContext BindingContext { get; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }

        /// <summary>A tap lands on the template's content first (its Click binding), else on this item (ItemClick).</summary>
        public override bool PerformClick() => (Content?.PerformClick() ?? false) || base.PerformClick();
    }

    /// <summary>Makes the item views of an ItemsSource; DataSetChanged tells when the source or its contents change.</summary>
    public class MvxAdapterWithChangedEvent : Java.Lang.Object
    {
        private IEnumerable _itemsSource;

        public MvxAdapterWithChangedEvent(Context context)
            : this(context, MvxAndroidBindingContext.Current ?? new MvxAndroidBindingContext(context, new InflaterHolder(context)))
        {
        }

        public MvxAdapterWithChangedEvent(Context context, IMvxAndroidBindingContext bindingContext)
        {
            Context = context;
            BindingContext = bindingContext;
        }

        /// <summary>
        /// This event carries only EventArgs.Empty, whereas MvvmCross's version passes the
        /// NotifyCollectionChangedEventArgs of the change that raised it.
        /// </summary>
        public event EventHandler DataSetChanged;

        public Context Context { get; }

        public IMvxAndroidBindingContext BindingContext { get; }

        public int ItemTemplateId { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged oldCollection)
                {
                    oldCollection.CollectionChanged -= OnCollectionChanged;
                }
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newCollection)
                {
                    newCollection.CollectionChanged += OnCollectionChanged;
                }
                NotifyDataSetChanged();
            }
        }

        public int Count => _itemsSource?.Cast<object>().Count() ?? 0;

        public object GetRawItem(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

        public View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is ignored, so every call builds and binds a new item view; MvvmCross's
            // adapter instead reuses a convertView made from the same template and gives it the
            // new data context.
            return (View)CreateBindableView(GetRawItem(position), ItemTemplateId);
        }

        public void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);

        protected virtual IMvxListItemView CreateBindableView(object dataContext, int templateId)
        {
            return new MvxListItemView(Context, BindingContext.LayoutInflaterHolder, dataContext, templateId);
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => MvxMainThread.Run(NotifyDataSetChanged);

        private sealed class InflaterHolder : IMvxLayoutInflaterHolder
        {
            private readonly Context _context;

            public InflaterHolder(Context context)
            {
                _context = context;
            }

            public LayoutInflater LayoutInflater => LayoutInflater.From(_context);
        }
    }

    /// <summary>
    /// Holds one item view per ItemsSource element (template from local:MvxItemTemplate), rebuilt when the
    /// source changes; a tap on an item view runs ItemClick with its element.
    /// </summary>
    public class MvxLinearLayout : LinearLayout
    {
        private MvxAdapterWithChangedEvent _adapter;
        private ICommand _itemClick;

        public MvxLinearLayout(Context context, IAttributeSet attrs)
            : this(context, attrs, new MvxAdapterWithChangedEvent(context))
        {
        }

        public MvxLinearLayout(Context context, IAttributeSet attrs, MvxAdapterWithChangedEvent adapter)
            : base(context, attrs)
        {
            adapter.ItemTemplateId = attrs?.GetAttributeResourceValue(null, "MvxItemTemplate", 0) ?? 0;
            Adapter = adapter;
        }

        public MvxAdapterWithChangedEvent Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.DataSetChanged -= OnDataSetChanged;
                }
                _adapter = value;
                if (_adapter != null)
                {
                    _adapter.DataSetChanged += OnDataSetChanged;
                }
                Refill();
            }
        }

        public IEnumerable ItemsSource
        {
            get => Adapter.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public ICommand ItemClick
        {
            get => _itemClick;
            set
            {
                if (_itemClick != value)
                {
                    _itemClick = value;
                    Refill();
                }
            }
        }

        private void OnDataSetChanged(object sender, EventArgs e) => Refill();

        private void Refill()
        {
            // Every change rebuilds all item views from scratch, while MvvmCross's MvxLinearLayout
            // applies an add, remove, replace or move to just the affected children and rebuilds
            // them all only on a reset.
            for (var i = 0; i < ChildCount; i++)
            {
                (GetChildAt(i) as IMvxBindingContextOwner)?.BindingContext.ClearAllBindings();
            }
            RemoveAllViews();
            if (_adapter == null || _adapter.ItemTemplateId == 0)
            {
                return;
            }
            for (var position = 0; position < _adapter.Count; position++)
            {
                var item = _adapter.GetRawItem(position);
                var view = _adapter.GetView(position, null, this);
                if (_itemClick != null)
                {
                    view.Click += (s, e) =>
                    {
                        var command = _itemClick;
                        if (command != null && command.CanExecute(item))
                        {
                            command.Execute(item);
                        }
                    };
                }
                AddView(view);
            }
        }
    }

    /// <summary>
    /// A spinner with its choices opened: one item per ItemsSource element, the SelectedItem's
    /// checked; a tap on an item selects it and raises ItemSelected.
    /// </summary>
    public class MvxSpinner : LinearLayout
    {
        private IEnumerable _itemsSource;
        private object _selectedItem;

        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                _itemsSource = value;
                Refill();
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                _selectedItem = value;
                Refill();
            }
        }

        public event EventHandler ItemSelected;

        private void Refill()
        {
            RemoveAllViews();
            foreach (var item in _itemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var view = new ToggleButton(Context, null) { Text = item?.ToString(), Checked = Equals(item, _selectedItem) };
                view.Click += (s, e) =>
                {
                    SelectedItem = item;
                    ItemSelected?.Invoke(this, EventArgs.Empty);
                };
                AddView(view);
            }
        }
    }
}
