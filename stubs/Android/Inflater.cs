// Stand-in for Xamarin.Android's LayoutInflater, MenuInflater and menus: builds view trees and menus from the app's Resources/layout and Resources/menu XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// Inflates layout XML. Element names resolve to View types by: a [Register] java name, a dotted
    /// name matching a C# full name, a bare name in Android.Widget/Views/Webkit, then a simple class
    /// name in any loaded assembly (all case-insensitive). Factory (if set) is asked first for each
    /// element; it may call CreateView to get the default view and then read the attributes.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly object Gate = new object();
        private static Dictionary<string, Type> _byRegister;
        private static Dictionary<string, Type> _byFullName;
        private static Dictionary<string, Type> _bySimpleName;
        private static int _assemblyCount;

        public LayoutInflater(Context context)
        {
            Context = context;
        }

        protected LayoutInflater(LayoutInflater original, Context newContext) : this(newContext)
        {
            Factory = original.Factory;
        }

        public Context Context { get; }

        /// <summary>Asked first for each element; returning null falls back to CreateView.</summary>
        public IFactory Factory { get; set; }

        public static LayoutInflater From(Context context)
        {
            return context is Android.App.Activity activity ? activity.LayoutInflater : new LayoutInflater(context);
        }

        public virtual LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(this, newContext);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var path = (Context?.Resources ?? Resources.Shared).GetFilePath(resource);
            if (path == null)
            {
                throw new InflateException("No layout file for resource 0x" + resource.ToString("x"));
            }
            return Inflate(XDocument.Load(path, LoadOptions.SetLineInfo).Root, System.IO.Path.GetFileName(path), root, attachToRoot);
        }

        private View Inflate(XElement element, string file, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                InflateChildren(element, file, root);
                return root;
            }
            var attrs = Attributes(element, file);
            var view = CreateViewFromTag(element, attrs);
            if (view is ViewGroup group)
            {
                InflateChildren(element, file, group);
            }
            view.FinishInflate();
            if (root != null)
            {
                var layoutParams = root.GenerateLayoutParams(attrs);
                if (attachToRoot)
                {
                    root.AddView(view, layoutParams);
                    return root;
                }
                view.LayoutParameters = layoutParams;
            }
            return view;
        }

        private void InflateChildren(XElement element, string file, ViewGroup parent)
        {
            foreach (var child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    // The tag is skipped here, whereas Android gives focus to the parent element.
                    case "requestFocus":
                        continue;
                    case "include":
                        // Only the include tag's id carries over, while Android also applies the
                        // include's layout_* attributes and visibility. A layout whose root is
                        // merge throws here, where Android adds its children to the parent.
                        var layout = ResourceTable.ResolveReference((string)child.Attribute("layout"));
                        var included = Inflate(layout, parent, false);
                        var id = new XmlAttributeSet(child, file).GetAttributeResourceValue(XmlAttributeSet.AndroidNamespace, "id", 0);
                        if (id != 0)
                        {
                            included.Id = id;
                        }
                        parent.AddView(included);
                        continue;
                }
                Inflate(child, file, parent, true);
            }
        }

        private static XmlAttributeSet Attributes(XElement element, string file)
        {
            var line = ((System.Xml.IXmlLineInfo)element).HasLineInfo() ? ((System.Xml.IXmlLineInfo)element).LineNumber : 0;
            return new XmlAttributeSet(element, $"{file}:{line} <{element.Name.LocalName}>");
        }

        private View CreateViewFromTag(XElement element, IAttributeSet attrs)
        {
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            try
            {
                return Factory?.OnCreateView(name, Context, attrs) ?? CreateView(name, null, attrs);
            }
            catch (InflateException)
            {
                throw;
            }
            catch (Exception e)
            {
                var inner = e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e;
                throw new InflateException($"Binary XML file {attrs.PositionDescription}: Error inflating class {name}: {inner.Message}", inner);
            }
        }

        /// <summary>Creates the View type an element name stands for, through its (Context, IAttributeSet) constructor.</summary>
        public View CreateView(string name, string prefix, IAttributeSet attrs)
        {
            var type = ResolveViewType(prefix + name) ?? throw new InflateException($"Binary XML file {attrs?.PositionDescription}: Error inflating class {name}: no such view type");
            var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (withAttrs != null)
            {
                return (View)withAttrs.Invoke(new object[] { Context, attrs });
            }
            // Android requires the (Context, IAttributeSet) constructor, while this stub falls
            // back to a (Context) one and applies the attributes afterwards.
            var plain = type.GetConstructor(new[] { typeof(Context) }) ?? throw new InflateException($"{name} has no (Context, IAttributeSet) constructor");
            var view = (View)plain.Invoke(new object[] { Context });
            if (attrs != null)
            {
                view.ApplyAttributes(attrs);
            }
            return view;
        }

        /// <summary>The View type a layout element name stands for, or null.</summary>
        public static Type ResolveViewType(string name)
        {
            EnsureTypes();
            // Names match without regard to case here, unlike Android, where class names are
            // case-sensitive.
            var key = name.ToLowerInvariant();
            lock (Gate)
            {
                if (_byRegister.TryGetValue(key, out var type) || _byFullName.TryGetValue(key, out type))
                {
                    return type;
                }
                if (!key.Contains('.'))
                {
                    foreach (var ns in new[] { "android.widget.", "android.views.", "android.webkit." })
                    {
                        if (_byFullName.TryGetValue(ns + key, out type))
                        {
                            return type;
                        }
                    }
                }
                return _bySimpleName.TryGetValue(key.Substring(key.LastIndexOf('.') + 1), out type) ? type : null;
            }
        }

        private static void EnsureTypes()
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            lock (Gate)
            {
                if (_byRegister != null && assemblies.Length == _assemblyCount)
                {
                    return;
                }
                _assemblyCount = assemblies.Length;
                _byRegister = new Dictionary<string, Type>();
                _byFullName = new Dictionary<string, Type>();
                _bySimpleName = new Dictionary<string, Type>();
                foreach (var assembly in assemblies.Where(a => !a.IsDynamic))
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types.Where(t => t != null).ToArray();
                    }
                    foreach (var type in types)
                    {
                        if (type.IsAbstract || type.ContainsGenericParameters || !typeof(View).IsAssignableFrom(type))
                        {
                            continue;
                        }
                        var register = type.GetCustomAttribute<RegisterAttribute>(false);
                        if (register != null)
                        {
                            _byRegister[register.Name.Replace('/', '.').ToLowerInvariant()] = type;
                        }
                        _byFullName[type.FullName.Replace('+', '.').ToLowerInvariant()] = type;
                        var simple = type.Name.ToLowerInvariant();
                        if (!_bySimpleName.ContainsKey(simple) || type.Assembly == typeof(View).Assembly)
                        {
                            _bySimpleName[simple] = type;
                        }
                    }
                }
            }
        }

        public interface IFactory
        {
            View OnCreateView(string name, Context context, IAttributeSet attrs);
        }
    }

    [Flags]
    public enum ShowAsAction
    {
        Never = 0,
        IfRoom = 1,
        Always = 2,
        WithText = 4,
        CollapseActionView = 8
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        bool IsVisible { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetActionView(View view);
        void SetShowAsAction(ShowAsAction actionEnum);
        bool ExpandActionView();
        bool CollapseActionView();
    }

    /// <summary>An action view told when its menu item expands or collapses it (SearchView).</summary>
    public interface ICollapsibleActionView
    {
        void OnActionViewExpanded();
        void OnActionViewCollapsed();
    }

    /// <summary>The IMenu behind an activity's options menu.</summary>
    public class OptionsMenu : Java.Lang.Object, IMenu
    {
        private readonly List<IMenuItem> _items = new List<IMenuItem>();

        public OptionsMenu(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public int Size() => _items.Count;
        public IMenuItem GetItem(int index) => _items[index];
        public IMenuItem FindItem(int id) => _items.FirstOrDefault(i => i.ItemId == id);

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            // The order argument is ignored, so items stay in insertion order, where Android sorts
            // them by order.
            var item = new OptionsMenuItem(itemId, title) { GroupId = groupId };
            _items.Add(item);
            return item;
        }
    }

    public class OptionsMenuItem : Java.Lang.Object, IMenuItem
    {
        public OptionsMenuItem(int itemId, string title)
        {
            ItemId = itemId;
            Title = title;
        }

        public int ItemId { get; }
        public int GroupId { get; internal set; }
        public string Title { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsCheckable { get; private set; }
        public int IconResourceId { get; private set; }
        public ShowAsAction ShowAsAction { get; private set; }
        public View ActionView { get; private set; }
        public bool IsActionViewExpanded { get; private set; }

        /// <summary>Listener told when the action view expands or collapses (MenuItemCompat).</summary>
        internal Func<bool, bool> ExpandListener { get; set; }

        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetIcon(int iconRes) { IconResourceId = iconRes; return this; }
        public IMenuItem SetActionView(View view) { ActionView = view; return this; }
        public void SetShowAsAction(ShowAsAction actionEnum) => ShowAsAction = actionEnum;

        public bool ExpandActionView()
        {
            // Android also requires the collapseActionView show flag before expanding, but here
            // any item with an action view can expand.
            if (ActionView == null || IsActionViewExpanded || !(ExpandListener?.Invoke(true) ?? true))
            {
                return false;
            }
            IsActionViewExpanded = true;
            (ActionView as ICollapsibleActionView)?.OnActionViewExpanded();
            return true;
        }

        public bool CollapseActionView()
        {
            if (!IsActionViewExpanded || !(ExpandListener?.Invoke(false) ?? true))
            {
                return false;
            }
            IsActionViewExpanded = false;
            (ActionView as ICollapsibleActionView)?.OnActionViewCollapsed();
            return true;
        }
    }

    /// <summary>Reads Resources/menu XML into an IMenu.</summary>
    public class MenuInflater : Java.Lang.Object
    {
        private const string AndroidNs = XmlAttributeSet.AndroidNamespace;
        private const string Auto = XmlAttributeSet.AutoNamespace;

        public MenuInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public void Inflate(int menuRes, IMenu menu)
        {
            var resources = Context?.Resources ?? Resources.Shared;
            var path = resources.GetFilePath(menuRes) ?? throw new InflateException("No menu file for resource 0x" + menuRes.ToString("x"));
            // Items inside submenus and groups are flattened into one list with group 0, whereas
            // Android builds submenus and keeps group ids.
            foreach (var element in XDocument.Load(path).Root.Descendants().Where(e => e.Name.LocalName == "item"))
            {
                var attrs = new XmlAttributeSet(element, path);
                var title = attrs.GetAttributeValue(AndroidNs, "title");
                var titleId = ResourceTable.ResolveReference(title);
                var item = menu.Add(0, attrs.GetAttributeResourceValue(AndroidNs, "id", 0), 0, titleId != 0 ? resources.GetString(titleId) : title);
                item.SetVisible(attrs.GetAttributeBooleanValue(AndroidNs, "visible", true));
                item.SetEnabled(attrs.GetAttributeBooleanValue(AndroidNs, "enabled", true));
                item.SetCheckable(attrs.GetAttributeBooleanValue(AndroidNs, "checkable", false));
                item.SetIcon(attrs.GetAttributeResourceValue(AndroidNs, "icon", 0));
                var show = attrs.GetAttributeValue(Auto, "showAsAction") ?? attrs.GetAttributeValue(AndroidNs, "showAsAction");
                if (show != null)
                {
                    item.SetShowAsAction(ParseShowAsAction(show));
                }
                var actionViewClass = attrs.GetAttributeValue(Auto, "actionViewClass") ?? attrs.GetAttributeValue(AndroidNs, "actionViewClass");
                var viewType = actionViewClass == null ? null : LayoutInflater.ResolveViewType(actionViewClass);
                if (viewType != null)
                {
                    item.SetActionView((View)Activator.CreateInstance(viewType, Context));
                }
            }
        }

        private static ShowAsAction ParseShowAsAction(string value)
        {
            var result = ShowAsAction.Never;
            foreach (var part in value.Split('|'))
            {
                switch (part.Trim())
                {
                    case "ifRoom": result |= ShowAsAction.IfRoom; break;
                    case "always": result |= ShowAsAction.Always; break;
                    case "withText": result |= ShowAsAction.WithText; break;
                    case "collapseActionView": result |= ShowAsAction.CollapseActionView; break;
                }
            }
            return result;
        }
    }
}
