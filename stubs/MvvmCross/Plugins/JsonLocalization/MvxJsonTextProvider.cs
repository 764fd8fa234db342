// Stand-in for the JsonLocalization plugin's text provider: texts loaded from flat JSON objects.
using System.Collections.Concurrent;
using System.Collections.Generic;
using MvvmCross.Localization;

namespace MvvmCross.Plugins.JsonLocalization
{
    public class MvxJsonTextProvider : IMvxTextProvider
    {
        private readonly ConcurrentDictionary<string, string> _texts = new ConcurrentDictionary<string, string>();

        /// <summary>Adds or replaces the given texts of one text set.</summary>
        public void Add(string namespaceKey, string typeKey, IDictionary<string, string> texts)
        {
            foreach (var text in texts)
            {
                _texts[Key(namespaceKey, typeKey, text.Key)] = text.Value;
            }
        }

        /// <summary>An unknown name returns the name itself.</summary>
        public string GetText(string namespaceKey, string typeKey, string name)
        {
            return _texts.TryGetValue(Key(namespaceKey, typeKey, name), out var text) ? text : name;
        }

        private static string Key(string namespaceKey, string typeKey, string name)
        {
            return namespaceKey + "|" + typeKey + "|" + name;
        }
    }
}
