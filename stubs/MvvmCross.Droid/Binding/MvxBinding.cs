// Stand-in for MvvmCross's binding engine: MvxBind text parsing, source paths followed through INotifyPropertyChanged, converters by name, and view targets (two-way Text/Checked/SelectedItem, Click commands, Visibility, properties by reflection).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Android.Views;
using Android.Widget;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Droid.Platform;
using MvvmCross.Platform.Platform;

namespace MvvmCross.Platform.Converters
{
    /// <summary>Converters by name: the class name, and the name less a "ValueConverter" or "Converter" suffix.</summary>
    public class MvxValueConverterRegistry
    {
        private readonly Dictionary<string, IMvxValueConverter> _converters = new Dictionary<string, IMvxValueConverter>(StringComparer.OrdinalIgnoreCase);

        public void AddOrOverwrite(string name, IMvxValueConverter converter)
        {
            lock (_converters)
            {
                _converters[name] = converter;
            }
        }

        public IMvxValueConverter Find(string name)
        {
            lock (_converters)
            {
                return _converters.TryGetValue(name, out var converter) ? converter : null;
            }
        }

        /// <summary>Registers every concrete IMvxValueConverter with a parameterless constructor in the assemblies.</summary>
        public void Fill(IEnumerable<Assembly> assemblies)
        {
            foreach (var type in assemblies.Distinct().SelectMany(a => a.GetTypes()))
            {
                if (type.IsAbstract || type.ContainsGenericParameters || !typeof(IMvxValueConverter).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }
                var converter = (IMvxValueConverter)Activator.CreateInstance(type);
                AddOrOverwrite(type.Name, converter);
                foreach (var suffix in new[] { "ValueConverter", "Converter" })
                {
                    if (type.Name.Length > suffix.Length && type.Name.EndsWith(suffix, StringComparison.Ordinal))
                    {
                        AddOrOverwrite(type.Name.Substring(0, type.Name.Length - suffix.Length), converter);
                        break;
                    }
                }
            }
        }
    }
}

namespace MvvmCross.Binding
{
    /// <summary>
    /// This stub has only three modes, while MvvmCross's MvxBindingMode also has OneTime and
    /// OneWayToSource. So Mode=OneTime in a layout makes Enum.Parse throw under the Mode key below,
    /// and the exception ends the inflation of that layout.
    /// </summary>
    internal enum MvxBindingMode
    {
        Default,
        OneWay,
        TwoWay
    }

    internal sealed class MvxBindingDescription
    {
        public string TargetName;
        public string SourcePath = "";
        public string ConverterName;
        public IMvxValueConverter Converter;
        public object ConverterParameter;

        /// <summary>Set when a converter call's second argument is a path: its value is the parameter.</summary>
        public string ConverterParameterPath;

        public MvxBindingMode Mode;
    }

    /// <summary>
    /// Reads "Target Path[, Converter=Name][, ConverterParameter=x][, Mode=TwoWay]; ..." and the call form
    /// "Target Converter(Path[, parameter or path])"; a path may be ".", dotted, with [index] steps.
    /// </summary>
    internal static class MvxBindingParser
    {
        private static readonly Regex Call = new Regex(@"^(\w+)\s*\((.*)\)$", RegexOptions.Singleline);

        public static List<MvxBindingDescription> Parse(string text)
        {
            var result = new List<MvxBindingDescription>();
            foreach (var part in Split(text, ';').Select(p => p.Trim()).Where(p => p.Length > 0))
            {
                var space = part.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
                var description = new MvxBindingDescription { TargetName = space < 0 ? part : part.Substring(0, space) };
                var pieces = Split(space < 0 ? "" : part.Substring(space + 1), ',').Select(p => p.Trim()).ToList();
                ReadSource(description, pieces[0]);
                foreach (var piece in pieces.Skip(1))
                {
                    var equals = piece.IndexOf('=');
                    var key = equals < 0 ? piece : piece.Substring(0, equals).Trim();
                    var value = equals < 0 ? "" : piece.Substring(equals + 1).Trim();
                    // Only these three keys are read. Any other key, such as the FallbackValue or
                    // CommandParameter keys that MvvmCross's binding text accepts, is dropped here
                    // without a trace message.
                    switch (key)
                    {
                        case "Converter":
                            description.ConverterName = value;
                            break;
                        case "ConverterParameter":
                            description.ConverterParameter = Literal(value, out _);
                            break;
                        case "Mode":
                            description.Mode = (MvxBindingMode)Enum.Parse(typeof(MvxBindingMode), value, true);
                            break;
                    }
                }
                result.Add(description);
            }
            return result;
        }

        private static void ReadSource(MvxBindingDescription description, string source)
        {
            var call = Call.Match(source);
            if (!call.Success)
            {
                description.SourcePath = source;
                return;
            }
            description.ConverterName = call.Groups[1].Value;
            var arguments = Split(call.Groups[2].Value, ',').Select(a => a.Trim()).ToList();
            description.SourcePath = arguments[0];
            if (arguments.Count > 1)
            {
                var literal = Literal(arguments[1], out var isLiteral);
                if (isLiteral)
                {
                    description.ConverterParameter = literal;
                }
                else
                {
                    description.ConverterParameterPath = arguments[1];
                }
            }
        }

        /// <summary>A quoted string, number, true/false or null; anything else is not a literal (and is returned as text).</summary>
        private static object Literal(string text, out bool isLiteral)
        {
            isLiteral = true;
            if (text.Length >= 2 && (text[0] == '\'' || text[0] == '"') && text[text.Length - 1] == text[0])
            {
                return text.Substring(1, text.Length - 2);
            }
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number))
            {
                return number;
            }
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var real))
            {
                return real;
            }
            switch (text)
            {
                case "true":
                    return true;
                case "false":
                    return false;
                case "null":
                    return null;
            }
            isLiteral = false;
            return text;
        }

        /// <summary>Splits on the separator outside quotes, brackets and parentheses.</summary>
        internal static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var depth = 0;
            char quote = '\0';
            var start = 0;
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quote != '\0')
                {
                    quote = c == quote ? '\0' : quote;
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '(' || c == '[')
                {
                    depth++;
                }
                else if (c == ')' || c == ']')
                {
                    depth--;
                }
                else if (c == separator && depth == 0)
                {
                    parts.Add(text.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(text.Substring(start));
            return parts;
        }
    }

    /// <summary>Follows a path from a root object, re-subscribing along the chain when a step changes.</summary>
    internal sealed class MvxPathObserver : IDisposable
    {
        private readonly List<object> _steps = new List<object>();
        private readonly List<(INotifyPropertyChanged Source, PropertyChangedEventHandler Handler)> _subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        private object _root;

        /// <summary>Each step is a property name (string) or an index key (IndexKey).</summary>
        public MvxPathObserver(string path)
        {
            path = path?.Trim() ?? "";
            var i = 0;
            while (i < path.Length)
            {
                if (path[i] == '.' || char.IsWhiteSpace(path[i]))
                {
                    i++;
                }
                else if (path[i] == '[')
                {
                    var end = path.IndexOf(']', i);
                    var key = path.Substring(i + 1, end - i - 1).Trim();
                    _steps.Add(new IndexKey(key.Length >= 2 && (key[0] == '\'' || key[0] == '"') ? key.Substring(1, key.Length - 2) : int.TryParse(key, out var n) ? (object)n : key));
                    i = end + 1;
                }
                else
                {
                    var start = i;
                    while (i < path.Length && path[i] != '.' && path[i] != '[')
                    {
                        i++;
                    }
                    _steps.Add(path.Substring(start, i - start).Trim());
                }
            }
        }

        public event Action Changed;

        /// <summary>The declared type of the last step once resolved (object until then).</summary>
        public Type ValueType { get; private set; } = typeof(object);

        public void SetRoot(object root)
        {
            _root = root;
            Subscribe();
        }

        /// <summary>The value at the end of the path; null when a step is null or missing.</summary>
        public object GetValue()
        {
            var current = _root;
            foreach (var step in _steps)
            {
                if (current == null || !TryGet(current, step, out current, out _))
                {
                    return null;
                }
            }
            return current;
        }

        public void SetValue(object value)
        {
            if (_steps.Count == 0)
            {
                return;
            }
            var current = _root;
            foreach (var step in _steps.Take(_steps.Count - 1))
            {
                if (current == null || !TryGet(current, step, out current, out _))
                {
                    return;
                }
            }
            if (current == null)
            {
                return;
            }
            var last = _steps[_steps.Count - 1];
            if (last is string name)
            {
                var property = FindProperty(current.GetType(), name);
                property?.SetValue(current, MvxValues.To(value, property.PropertyType));
            }
            else if (current is IList list && ((IndexKey)last).Key is int index)
            {
                list[index] = value;
            }
            else
            {
                var indexer = FindIndexer(current.GetType(), ((IndexKey)last).Key);
                indexer?.SetValue(current, MvxValues.To(value, indexer.PropertyType), new[] { MvxValues.To(((IndexKey)last).Key, indexer.GetIndexParameters()[0].ParameterType) });
            }
        }

        public void Dispose()
        {
            Unsubscribe();
            Changed = null;
        }

        private void Subscribe()
        {
            Unsubscribe();
            var current = _root;
            foreach (var step in _steps)
            {
                if (current == null)
                {
                    return;
                }
                if (current is INotifyPropertyChanged notifying)
                {
                    var name = step as string ?? "Item[]";
                    PropertyChangedEventHandler handler = (s, e) =>
                    {
                        if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                        {
                            Subscribe();
                            Changed?.Invoke();
                        }
                    };
                    notifying.PropertyChanged += handler;
                    _subscriptions.Add((notifying, handler));
                }
                if (!TryGet(current, step, out current, out var type))
                {
                    return;
                }
                ValueType = type;
            }
        }

        private void Unsubscribe()
        {
            foreach (var (source, handler) in _subscriptions)
            {
                source.PropertyChanged -= handler;
            }
            _subscriptions.Clear();
        }

        private static bool TryGet(object current, object step, out object value, out Type type)
        {
            value = null;
            type = typeof(object);
            if (step is string name)
            {
                var property = FindProperty(current.GetType(), name);
                if (property == null)
                {
                    return false;
                }
                type = property.PropertyType;
                try
                {
                    value = property.GetValue(current);
                }
                catch (TargetInvocationException)
                {
                    // A getter that throws (e.g. on data not loaded yet) reads as unset, not as a crash.
                    return false;
                }
                return true;
            }
            var key = ((IndexKey)step).Key;
            if (current is IList list && key is int index)
            {
                value = index >= 0 && index < list.Count ? list[index] : null;
                return true;
            }
            var indexer = FindIndexer(current.GetType(), key);
            if (indexer == null)
            {
                return false;
            }
            type = indexer.PropertyType;
            value = indexer.GetValue(current, new[] { MvxValues.To(key, indexer.GetIndexParameters()[0].ParameterType) });
            return true;
        }

        /// <summary>The most derived public instance property of that name.</summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            return null;
        }

        private static PropertyInfo FindIndexer(Type type, object key)
        {
            var indexers = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 1).ToList();
            return indexers.FirstOrDefault(p => p.GetIndexParameters()[0].ParameterType.IsInstanceOfType(key)) ?? indexers.FirstOrDefault();
        }

        private sealed class IndexKey
        {
            public IndexKey(object key)
            {
                Key = key;
            }

            public object Key { get; }
        }
    }

    internal static class MvxValues
    {
        /// <summary>The value as the given type (null becomes the type's default).</summary>
        public static object To(object value, Type type)
        {
            if (type == typeof(object) || (value != null && type.IsInstanceOfType(value)))
            {
                return value;
            }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || (value is string empty && empty.Length == 0 && target != typeof(string) && type != target))
            {
                return type.IsValueType && type == target ? Activator.CreateInstance(type) : null;
            }
            if (target == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            if (target.IsEnum)
            {
                return value is string name ? Enum.Parse(target, name, true) : Enum.ToObject(target, value);
            }
            if (value is string text)
            {
                return TypeDescriptor.GetConverter(target).ConvertFromString(null, CultureInfo.CurrentCulture, text);
            }
            return Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
        }

        public static void Trace(string message)
        {
            if (Mvx.TryResolve<IMvxTrace>(out var trace) && trace != null)
            {
                trace.Trace(MvxTraceLevel.Warning, "MvxBind", message);
            }
        }
    }

    /// <summary>One binding between a source path (with its converter) and a target property of a view or object.</summary>
    internal sealed class MvxBinding : IDisposable
    {
        private readonly MvxBindingDescription _description;
        private readonly MvxTargetBinding _target;
        private readonly MvxPathObserver _source;
        private readonly MvxPathObserver _parameter;
        private readonly IMvxValueConverter _converter;
        private bool _updatingTarget;
        private bool _disposed;

        public MvxBinding(object target, MvxBindingDescription description)
        {
            _description = description;
            _target = MvxTargetBinding.Create(target, description.TargetName);
            _converter = description.Converter;
            if (_converter == null && description.ConverterName != null)
            {
                _converter = Mvx.TryResolve<MvxValueConverterRegistry>(out var registry) ? registry?.Find(description.ConverterName) : null;
                if (_converter == null)
                {
                    MvxValues.Trace("No converter named " + description.ConverterName);
                }
            }
            _source = new MvxPathObserver(description.SourcePath);
            _source.Changed += OnSourceChanged;
            if (description.ConverterParameterPath != null)
            {
                _parameter = new MvxPathObserver(description.ConverterParameterPath);
                _parameter.Changed += OnSourceChanged;
            }
            var twoWay = description.Mode == MvxBindingMode.TwoWay || (description.Mode == MvxBindingMode.Default && _target.DefaultTwoWay);
            if (twoWay)
            {
                _target.ValueChanged += OnTargetChanged;
            }
        }

        public void SetDataContext(object dataContext)
        {
            _source.SetRoot(dataContext);
            _parameter?.SetRoot(dataContext);
            UpdateTarget();
        }

        public void Dispose()
        {
            _disposed = true;
            _source.Dispose();
            _parameter?.Dispose();
            _target.Dispose();
        }

        private object Parameter => _parameter != null ? _parameter.GetValue() : _description.ConverterParameter;

        private void OnSourceChanged()
        {
            MvxMainThread.Run(UpdateTarget);
        }

        private void UpdateTarget()
        {
            if (_disposed)
            {
                return;
            }
            try
            {
                var value = _source.GetValue();
                if (_converter != null)
                {
                    value = _converter.Convert(value, _target.TargetType, Parameter, CultureInfo.CurrentUICulture);
                }
                _updatingTarget = true;
                _target.SetValue(value);
            }
            catch (Exception e)
            {
                MvxValues.Trace($"{_description.TargetName} <- {_description.SourcePath}: {e.GetBaseException().Message}");
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        private void OnTargetChanged(object value)
        {
            if (_updatingTarget || _disposed)
            {
                return;
            }
            try
            {
                if (_converter != null)
                {
                    value = _converter.ConvertBack(value, _source.ValueType, Parameter, CultureInfo.CurrentUICulture);
                }
                _source.SetValue(value);
            }
            catch (Exception e)
            {
                MvxValues.Trace($"{_description.TargetName} -> {_description.SourcePath}: {e.GetBaseException().Message}");
            }
        }
    }

    /// <summary>The target side of a binding: a named property (or the Click event) of a view or any object.</summary>
    internal abstract class MvxTargetBinding : IDisposable
    {
        public event Action<object> ValueChanged;

        public virtual Type TargetType => typeof(object);

        public virtual bool DefaultTwoWay => false;

        public abstract void SetValue(object value);

        public virtual void Dispose()
        {
            ValueChanged = null;
        }

        protected void RaiseValueChanged(object value) => ValueChanged?.Invoke(value);

        public static MvxTargetBinding Create(object target, string name)
        {
            switch (name)
            {
                case "Text" when target is TextView textView:
                    return new TextTarget(textView);
                case "Checked" when target is CompoundButton button:
                    return new CheckedTarget(button);
                case "Click" when target is View view:
                    return new ClickTarget(view);
                case "Visibility" when target is View view:
                    return new VisibilityTarget(view);
                case "DrawableId" when target is ImageView imageView:
                    return new DrawableIdTarget(imageView);
                case "SelectedItem" when target is MvvmCross.Binding.Droid.Views.MvxSpinner spinner:
                    return new SelectedItemTarget(spinner);
            }
            // A target name that has no case above and no matching property throws here, and the
            // exception leaves OnCreateView and stops the whole inflation. MvvmCross instead
            // traces a warning and goes on without that one binding.
            var property = MvxPathObserver.FindProperty(target.GetType(), name) ?? throw new ArgumentException($"No bindable property {name} on {target.GetType().Name}");
            return new PropertyTarget(target, property);
        }

        private sealed class PropertyTarget : MvxTargetBinding
        {
            private readonly object _target;
            private readonly PropertyInfo _property;

            public PropertyTarget(object target, PropertyInfo property)
            {
                _target = target;
                _property = property;
            }

            public override Type TargetType => _property.PropertyType;

            public override void SetValue(object value) => _property.SetValue(_target, MvxValues.To(value, _property.PropertyType));
        }

        /// <summary>Two-way by default on EditText (TextChanged back to the source).</summary>
        private sealed class TextTarget : MvxTargetBinding
        {
            private readonly TextView _view;

            public TextTarget(TextView view)
            {
                _view = view;
                _view.TextChanged += OnTextChanged;
            }

            public override Type TargetType => typeof(string);

            public override bool DefaultTwoWay => _view is EditText;

            public override void SetValue(object value) => _view.Text = (string)MvxValues.To(value, typeof(string)) ?? "";

            public override void Dispose()
            {
                _view.TextChanged -= OnTextChanged;
                base.Dispose();
            }

            private void OnTextChanged(object sender, EventArgs e) => RaiseValueChanged(_view.Text);
        }

        private sealed class CheckedTarget : MvxTargetBinding
        {
            private readonly CompoundButton _view;

            public CheckedTarget(CompoundButton view)
            {
                _view = view;
                _view.CheckedChange += OnCheckedChange;
            }

            public override Type TargetType => typeof(bool);

            public override bool DefaultTwoWay => true;

            public override void SetValue(object value) => _view.Checked = (bool)MvxValues.To(value, typeof(bool));

            public override void Dispose()
            {
                _view.CheckedChange -= OnCheckedChange;
                base.Dispose();
            }

            private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) => RaiseValueChanged(e.IsChecked);
        }

        /// <summary>A tap runs the command when CanExecute allows; Enabled follows CanExecute.</summary>
        private sealed class ClickTarget : MvxTargetBinding
        {
            private readonly View _view;
            private ICommand _command;

            public ClickTarget(View view)
            {
                _view = view;
                _view.Click += OnClick;
            }

            public override Type TargetType => typeof(ICommand);

            public override void SetValue(object value)
            {
                if (_command != null)
                {
                    _command.CanExecuteChanged -= OnCanExecuteChanged;
                }
                _command = value as ICommand;
                if (_command != null)
                {
                    _command.CanExecuteChanged += OnCanExecuteChanged;
                }
                RefreshEnabled();
            }

            public override void Dispose()
            {
                _view.Click -= OnClick;
                if (_command != null)
                {
                    _command.CanExecuteChanged -= OnCanExecuteChanged;
                }
                base.Dispose();
            }

            private void OnClick(object sender, EventArgs e)
            {
                var command = _command;
                if (command != null && command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }

            private void OnCanExecuteChanged(object sender, EventArgs e) => MvxMainThread.Run(RefreshEnabled);

            private void RefreshEnabled() => _view.Enabled = _command != null && _command.CanExecute(null);
        }

        /// <summary>ViewStates as given; true/false as Visible/Gone; null as Gone, any other object as Visible.</summary>
        private sealed class VisibilityTarget : MvxTargetBinding
        {
            private readonly View _view;

            public VisibilityTarget(View view)
            {
                _view = view;
            }

            public override Type TargetType => typeof(ViewStates);

            public override void SetValue(object value)
            {
                _view.Visibility = value is ViewStates state ? state
                    : value is bool visible ? (visible ? ViewStates.Visible : ViewStates.Gone)
                    : value == null ? ViewStates.Gone : ViewStates.Visible;
            }
        }

        /// <summary>Two-way by default (ItemSelected back to the source).</summary>
        private sealed class SelectedItemTarget : MvxTargetBinding
        {
            private readonly MvvmCross.Binding.Droid.Views.MvxSpinner _view;

            public SelectedItemTarget(MvvmCross.Binding.Droid.Views.MvxSpinner view)
            {
                _view = view;
                _view.ItemSelected += OnItemSelected;
            }

            public override bool DefaultTwoWay => true;

            public override void SetValue(object value) => _view.SelectedItem = value;

            public override void Dispose()
            {
                _view.ItemSelected -= OnItemSelected;
                base.Dispose();
            }

            private void OnItemSelected(object sender, EventArgs e) => RaiseValueChanged(_view.SelectedItem);
        }

        private sealed class DrawableIdTarget : MvxTargetBinding
        {
            private readonly ImageView _view;

            public DrawableIdTarget(ImageView view)
            {
                _view = view;
            }

            public override Type TargetType => typeof(int);

            public override void SetValue(object value) => _view.SetImageResource(value == null ? 0 : (int)MvxValues.To(value, typeof(int)));
        }
    }
}
