// Stand-in for MvvmCross's binding contexts: a data context shared by a set of bindings, and binding inflation (layouts whose local:MvxBind attributes become bindings).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Binding.Droid.Views;

namespace MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        /// <summary>Setting it points every binding of the context at the new source.</summary>
        object DataContext { get; set; }

        /// <summary>Stops every binding (they no longer follow the source or the views).</summary>
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<MvxBinding> _bindings = new List<MvxBinding>();
        private object _dataContext;

        public MvxBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        public object DataContext
        {
            get => _dataContext;
            // Setting the data context raises no DataContextChanged event in this stub, because it
            // declares none; MvvmCross's binding context has that event and raises it when its
            // data context is set.
            set
            {
                _dataContext = value;
                foreach (var binding in _bindings.ToArray())
                {
                    binding.SetDataContext(value);
                }
            }
        }

        internal void Add(MvxBinding binding)
        {
            _bindings.Add(binding);
            binding.SetDataContext(_dataContext);
        }

        public void ClearAllBindings()
        {
            foreach (var binding in _bindings)
            {
                binding.Dispose();
            }
            _bindings.Clear();
        }
    }
}

namespace MvvmCross.Binding.Droid.BindingContext
{
    using MvvmCross.Binding.BindingContext;

    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }

        View BindingInflate(int resourceId, ViewGroup viewGroup);

        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        [ThreadStatic]
        private static Stack<IMvxAndroidBindingContext> _inflating;

        private readonly Context _context;

        public MvxAndroidBindingContext(Context context, IMvxLayoutInflaterHolder layoutInflaterHolder, object dataContext = null)
            : base(dataContext)
        {
            _context = context;
            LayoutInflaterHolder = layoutInflaterHolder;
        }

        public IMvxLayoutInflaterHolder LayoutInflaterHolder { get; }

        /// <summary>The context inflating on this thread (views built during inflation, e.g. adapters, join it), or null.</summary>
        internal static IMvxAndroidBindingContext Current => _inflating != null && _inflating.Count > 0 ? _inflating.Peek() : null;

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingInflate(resourceId, viewGroup, viewGroup != null);

        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var holderInflater = LayoutInflaterHolder?.LayoutInflater ?? LayoutInflater.From(_context);
            var inflater = holderInflater.CloneInContext(holderInflater.Context ?? _context);
            inflater.Factory = new BindingFactory(this, inflater);
            var stack = _inflating ?? (_inflating = new Stack<IMvxAndroidBindingContext>());
            stack.Push(this);
            try
            {
                return inflater.Inflate(resourceId, viewGroup, attachToRoot);
            }
            finally
            {
                stack.Pop();
            }
        }

        /// <summary>Creates each view as the inflater would, then binds its local:MvxBind attribute.</summary>
        private sealed class BindingFactory : LayoutInflater.IFactory
        {
            private readonly MvxAndroidBindingContext _bindingContext;
            private readonly LayoutInflater _inflater;

            public BindingFactory(MvxAndroidBindingContext bindingContext, LayoutInflater inflater)
            {
                _bindingContext = bindingContext;
                _inflater = inflater;
            }

            public View OnCreateView(string name, Context context, IAttributeSet attrs)
            {
                if (name.StartsWith("Mvx.", StringComparison.Ordinal))
                {
                    name = "MvvmCross.Binding.Droid.Views." + name.Substring(4);
                }
                var view = _inflater.CreateView(name, null, attrs);
                var bind = attrs?.GetAttributeValue(null, "MvxBind");
                if (!string.IsNullOrWhiteSpace(bind))
                {
                    foreach (var description in MvxBindingParser.Parse(bind))
                    {
                        _bindingContext.Add(new MvxBinding(view, description));
                    }
                }
                return view;
            }
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        /// <summary>Inflates the layout with the owner's binding context (attached to viewGroup when it is given).</summary>
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
        {
            return ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);
        }
    }
}
