// Stand-in for Xamarin.Android's Android.Content.Res: resource ids from the app's Resource designer class, values/*.xml, drawables and Assets read from beside the app's dll.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
    /// <summary>
    /// Maps resource ids to kind and name through the class named by the app's
    /// [assembly: ResourceDesigner] (and Android.Resource for "@android:" references), and finds
    /// the files under BaseDirectory/Resources and BaseDirectory/Assets.
    /// </summary>
    public static class ResourceTable
    {
        private static readonly Dictionary<string, string> KindByClass = new Dictionary<string, string>
        {
            { "Id", "id" }, { "Layout", "layout" }, { "Menu", "menu" }, { "Drawable", "drawable" }, { "String", "string" },
            { "Color", "color" }, { "Style", "style" }, { "Attribute", "attr" }, { "Dimension", "dimen" }, { "Boolean", "bool" },
            { "Integer", "integer" }, { "Array", "array" }, { "Mipmap", "mipmap" }, { "Raw", "raw" }, { "Xml", "xml" }, { "Animation", "anim" }
        };

        private static readonly object Gate = new object();
        private static Type _designer;
        private static Dictionary<int, (string Kind, string Name)> _byId;
        private static Dictionary<string, int> _byName;
        private static Dictionary<string, string> _values;
        private static string _baseDirectory;

        /// <summary>The app's Resource class, or null while its assembly is not loaded.</summary>
        public static Type DesignerType
        {
            get
            {
                EnsureLoaded();
                return _designer;
            }
        }

        /// <summary>Folder holding Resources/ and Assets/ (default: beside the app's dll, else AppContext.BaseDirectory).</summary>
        public static string BaseDirectory
        {
            get
            {
                if (_baseDirectory != null)
                {
                    return _baseDirectory;
                }
                var location = DesignerType?.Assembly.Location;
                var dir = string.IsNullOrEmpty(location) ? null : System.IO.Path.GetDirectoryName(location);
                return dir != null && Directory.Exists(System.IO.Path.Combine(dir, "Resources")) ? dir : AppContext.BaseDirectory;
            }
            set => _baseDirectory = value;
        }

        /// <summary>The package name: the Resource class's namespace in lower case.</summary>
        public static string PackageName => DesignerType?.Namespace?.ToLowerInvariant() ?? "app";

        public static bool TryGetName(int id, out string kind, out string name)
        {
            EnsureLoaded();
            lock (Gate)
            {
                if (_byId.TryGetValue(id, out var entry))
                {
                    kind = entry.Kind;
                    name = entry.Name;
                    return true;
                }
            }
            kind = name = null;
            return false;
        }

        /// <summary>The id of kind/name (names with dots match fields with underscores), or 0.</summary>
        public static int GetId(string kind, string name)
        {
            EnsureLoaded();
            lock (Gate)
            {
                return _byName.TryGetValue(kind + "/" + name.Replace('.', '_'), out var id) ? id : 0;
            }
        }

        /// <summary>Resolves "@kind/name", "@+id/name" or "@android:kind/name" to an id, or 0.</summary>
        public static int ResolveReference(string reference)
        {
            if (string.IsNullOrEmpty(reference) || (reference[0] != '@' && reference[0] != '?'))
            {
                return 0;
            }
            var text = reference.Substring(1).TrimStart('+');
            var slash = text.IndexOf('/');
            if (slash < 0)
            {
                return 0;
            }
            var kind = text.Substring(0, slash);
            var name = text.Substring(slash + 1);
            if (kind.StartsWith("android:", StringComparison.Ordinal))
            {
                return GetId("android:" + kind.Substring(8), name);
            }
            var colon = kind.IndexOf(':');
            return GetId(colon >= 0 ? kind.Substring(colon + 1) : kind, name);
        }

        /// <summary>Raw text of a values/*.xml entry (kind/name), or null.</summary>
        internal static string GetValue(string kind, string name)
        {
            EnsureValues();
            return _values.TryGetValue(kind + "/" + name.Replace('.', '_'), out var v) ? v : null;
        }

        /// <summary>The first file named after the resource in Resources/KIND*/ (any extension), or null.</summary>
        internal static string FindFile(string kind, string name)
        {
            var root = System.IO.Path.Combine(BaseDirectory, "Resources");
            if (!Directory.Exists(root))
            {
                return null;
            }
            return Directory.GetDirectories(root, kind + "*")
                .OrderBy(d => d.Length)
                .SelectMany(d => Directory.GetFiles(d, name + ".*"))
                .FirstOrDefault();
        }

        private static void EnsureLoaded()
        {
            lock (Gate)
            {
                if (_byId != null && _designer != null)
                {
                    return;
                }
                _byId = new Dictionary<int, (string, string)>();
                _byName = new Dictionary<string, int>(StringComparer.Ordinal);
                AddClass(typeof(Android.Resource), "android:");
                _designer = FindDesigner();
                if (_designer != null)
                {
                    AddClass(_designer, string.Empty);
                }
            }
        }

        private static Type FindDesigner()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }
                foreach (var attribute in assembly.GetCustomAttributes<ResourceDesignerAttribute>())
                {
                    if (attribute.IsApplication)
                    {
                        var type = assembly.GetType(attribute.FullName);
                        if (type != null)
                        {
                            return type;
                        }
                    }
                }
            }
            return null;
        }

        private static void AddClass(Type designer, string prefix)
        {
            foreach (var nested in designer.GetNestedTypes())
            {
                if (!KindByClass.TryGetValue(nested.Name, out var kind))
                {
                    continue;
                }
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType != typeof(int))
                    {
                        continue;
                    }
                    var id = (int)field.GetValue(null);
                    _byName[prefix + kind + "/" + field.Name] = id;
                    if (prefix.Length == 0 || !_byId.ContainsKey(id))
                    {
                        _byId[id] = (prefix + kind, field.Name);
                    }
                }
            }
        }

        private static void EnsureValues()
        {
            lock (Gate)
            {
                if (_values != null)
                {
                    return;
                }
                var values = new Dictionary<string, string>();
                var dir = System.IO.Path.Combine(BaseDirectory, "Resources", "values");
                if (Directory.Exists(dir))
                {
                    foreach (var file in Directory.GetFiles(dir, "*.xml"))
                    {
                        foreach (var element in XDocument.Load(file).Root.Elements())
                        {
                            var name = (string)element.Attribute("name");
                            if (name == null)
                            {
                                continue;
                            }
                            var kind = element.Name.LocalName == "item" ? (string)element.Attribute("type") ?? "item" : element.Name.LocalName;
                            kind = kind.EndsWith("-array", StringComparison.Ordinal) ? "array" : kind;
                            var text = kind == "array"
                                ? string.Join("\n", element.Elements("item").Select(e => Unescape(e.Value)))
                                : Unescape(element.Value);
                            values[kind + "/" + name.Replace('.', '_')] = text;
                        }
                    }
                }
                _values = values;
            }
        }

        private static string Unescape(string text)
        {
            text = text.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                text = text.Substring(1, text.Length - 2);
            }
            return text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n").Replace("\\t", "\t");
        }
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Shared = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message) { }
        }

        private (string Kind, string Name) Entry(int id)
        {
            if (!ResourceTable.TryGetName(id, out var kind, out var name))
            {
                throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            }
            return (kind, name);
        }

        private string Value(int id, string kind)
        {
            var entry = Entry(id);
            var value = ResourceTable.GetValue(kind, entry.Name) ?? ResourceTable.GetValue("item", entry.Name);
            if (value == null)
            {
                throw new NotFoundException($"Resource {kind}/{entry.Name} (0x{id:x}) has no value");
            }
            var reference = ResourceTable.ResolveReference(value);
            return reference != 0 && reference != id ? Value(reference, Entry(reference).Kind) : value;
        }

        public string GetString(int id) => Value(id, "string");

        public int GetColor(int id) => Color.ParseColor(Value(id, "color")).ToArgb();

        /// <summary>
        /// resolveRefs is ignored and references are always followed, unlike Android, which leaves
        /// a reference unresolved when it is false.
        /// </summary>
        public void GetValue(int id, TypedValue outValue, bool resolveRefs)
        {
            var entry = Entry(id);
            var text = Value(id, entry.Kind);
            outValue.ResourceId = id;
            outValue.String = text;
            // Float and Data hold the text read as a dimension in pixels for every kind, so "16dp"
            // gives 32 at the default density and a string gives 0, unlike Android, where their
            // meaning depends on the value's type.
            outValue.Float = TypedValue.ParseDimension(text, DisplayMetrics);
            outValue.Data = (int)outValue.Float;
        }

        /// <summary>A BitmapDrawable when the drawable file decodes, else a blank placeholder.</summary>
        public Drawable GetDrawable(int id)
        {
            var entry = Entry(id);
            if (entry.Kind == "color")
            {
                return new ColorDrawable(new Color(GetColor(id)));
            }
            var bitmap = BitmapFactory.DecodeResource(this, id);
            // A drawable that does not decode becomes a transparent placeholder here, unlike
            // Android, which throws Resources.NotFoundException.
            return bitmap != null ? (Drawable)new BitmapDrawable(this, bitmap) : new ColorDrawable(Color.Transparent);
        }

        /// <summary>Path of the resource's file under Resources/ (layout, menu, drawable ...), or null.</summary>
        internal string GetFilePath(int id)
        {
            var entry = Entry(id);
            return ResourceTable.FindFile(entry.Kind, entry.Name);
        }
    }

    /// <summary>Reads BaseDirectory/Assets.</summary>
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Shared = new AssetManager();

        private static string Root => System.IO.Path.Combine(ResourceTable.BaseDirectory, "Assets");

        public Stream Open(string fileName)
        {
            var path = System.IO.Path.Combine(Root, fileName.TrimStart('/'));
            if (!File.Exists(path))
            {
                throw new Java.IO.FileNotFoundException(fileName);
            }
            return File.OpenRead(path);
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// Density and ScaledDensity default to 2 and ignore any screen or font scale, unlike
        /// Android, where they come from the device.
        /// </summary>
        public float Density { get; set; } = 2f;
        public float ScaledDensity { get; set; } = 2f;
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2
    }

    public class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }
        public int Data { get; set; }
        public float Float { get; set; }
        public string String { get; set; }

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip:
                    return value * metrics.Density;
                case ComplexUnitType.Sp:
                    return value * metrics.ScaledDensity;
                default:
                    return value;
            }
        }

        /// <summary>Reads "12", "1.5", "16dp", "14sp" or "3px" into pixels (plain numbers stay as they are).</summary>
        internal static float ParseDimension(string text, DisplayMetrics metrics)
        {
            text = (text ?? string.Empty).Trim();
            var unit = ComplexUnitType.Px;
            foreach (var (suffix, u) in new[] { ("dip", ComplexUnitType.Dip), ("dp", ComplexUnitType.Dip), ("sp", ComplexUnitType.Sp), ("px", ComplexUnitType.Px) })
            {
                if (text.EndsWith(suffix, StringComparison.Ordinal))
                {
                    unit = u;
                    text = text.Substring(0, text.Length - suffix.Length);
                    break;
                }
            }
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value)
                ? ApplyDimension(unit, value, metrics)
                : 0f;
        }
    }

    /// <summary>Log lines go to Log.Output when the device sets it, else nowhere.</summary>
    public static class Log
    {
        public static TextWriter Output { get; set; }

        /// <summary>
        /// Always returns 0, unlike Android's Log methods, which return the number of bytes
        /// written.
        /// </summary>
        private static int Write(string level, string tag, string message)
        {
            Output?.WriteLine($"{level}/{tag}: {message}");
            return 0;
        }

        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
    }

    /// <summary>The raw attributes of one layout element.</summary>
    public interface IAttributeSet
    {
        string PositionDescription { get; }

        /// <summary>The value of namespace:name; a null namespace matches any namespace.</summary>
        string GetAttributeValue(string namespaceURI, string name);
        bool GetAttributeBooleanValue(string namespaceURI, string attribute, bool defaultValue);
        int GetAttributeIntValue(string namespaceURI, string attribute, int defaultValue);
        int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue);
    }

    /// <summary>IAttributeSet over an XML element (what LayoutInflater hands to view constructors).</summary>
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
        public const string AutoNamespace = "http://schemas.android.com/apk/res-auto";

        private readonly XAttribute[] _attributes;

        public XmlAttributeSet(XElement element, string position)
        {
            Element = element;
            PositionDescription = position;
            _attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        public XElement Element { get; }
        public string PositionDescription { get; }

        public string GetAttributeValue(string namespaceURI, string name)
        {
            return _attributes.FirstOrDefault(a => a.Name.LocalName == name && (namespaceURI == null || a.Name.NamespaceName == namespaceURI))?.Value;
        }

        public bool GetAttributeBooleanValue(string namespaceURI, string attribute, bool defaultValue)
        {
            // Only text that bool.TryParse accepts, such as "true" or "False", is read; Android
            // also reads "1" as true, which gives the default here.
            return bool.TryParse(GetAttributeValue(namespaceURI, attribute), out var v) ? v : defaultValue;
        }

        public int GetAttributeIntValue(string namespaceURI, string attribute, int defaultValue)
        {
            // Only decimal text parses here; Android also reads hexadecimal forms such as "0x10"
            // or "#10".
            return int.TryParse(GetAttributeValue(namespaceURI, attribute), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        }

        public int GetAttributeResourceValue(string namespaceURI, string attribute, int defaultValue)
        {
            var id = Android.Content.Res.ResourceTable.ResolveReference(GetAttributeValue(namespaceURI, attribute));
            return id != 0 ? id : defaultValue;
        }
    }
}
