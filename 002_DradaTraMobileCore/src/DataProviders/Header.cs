/*
 * Immutable name and value pair for an HTTP header; both are set only in the constructor.
 */
namespace DradaTra.Mobile.Core.DataProviders
{
    public class Header
    {
        public Header(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }
}
