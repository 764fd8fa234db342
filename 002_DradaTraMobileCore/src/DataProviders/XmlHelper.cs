/*
 * Reads a named child element's text as a string, bool or int, looking the element up in the
 * service namespace from Constants and returning a default when it is missing.
 */
using System.Xml.Linq;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class XmlHelper
    {
        public static string GetStringValue(XElement element, string key)
        {
            var node = element.Element(Constants.LCSNameSpace + key);
            return node != null ? node.Value : string.Empty;
        }

        public static bool GetBool(XElement root, string fieldName, bool defaultValue = false)
        {
            var node = root.Element(Constants.LCSNameSpace + fieldName);
            // bool.Parse accepts true or false in any letter case; other text, even in an element
            // that is present, throws FormatException.
            return (node != null)  ?  bool.Parse(node.Value) : defaultValue;
        }

        public static int GetInt(XElement root, string fieldName, int defaultValue = 0)
        {
            var node = root.Element(Constants.LCSNameSpace + fieldName);
            // int.Parse likewise throws on text that isn't a whole number or is out of range.
            return (node != null) ? int.Parse(node.Value) : defaultValue;
        }
    }
}
