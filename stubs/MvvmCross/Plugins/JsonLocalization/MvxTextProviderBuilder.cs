// Stand-in for MvvmCross's MvxTextProviderBuilder: reads "{root}/{folder}/{file}.json" through IMvxResourceLoader.
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.ResourceLoader;
using Newtonsoft.Json;

namespace MvvmCross.Plugins.JsonLocalization
{
    public abstract class MvxTextProviderBuilder : IMvxTextProviderBuilder
    {
        private readonly string _generalNamespaceKey;
        private readonly string _rootFolder;
        private readonly MvxJsonTextProvider _textProvider = new MvxJsonTextProvider();

        protected MvxTextProviderBuilder(string generalNamespaceKey, string rootFolder)
        {
            _generalNamespaceKey = generalNamespaceKey;
            _rootFolder = rootFolder;
        }

        public IMvxTextProvider TextProvider => _textProvider;

        /// <summary>Text set (type) name to file name without extension.</summary>
        protected abstract IDictionary<string, string> ResourceFiles { get; }

        /// <summary>
        /// A file missing from the folder leaves the texts loaded before for its text set.
        /// </summary>
        public void LoadResources(string whichLocalizationFolder)
        {
            var loader = Mvx.Resolve<IMvxResourceLoader>();
            foreach (var file in ResourceFiles)
            {
                var path = JoinPath(_rootFolder, whichLocalizationFolder, file.Value + ".json");
                if (!loader.ResourceExists(path))
                {
                    continue;
                }
                // Malformed JSON throws from here, where MvvmCross catches a file that fails to
                // load and logs a warning.
                var texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(loader.GetTextResource(path));
                _textProvider.Add(_generalNamespaceKey, file.Key, texts);
            }
        }

        private static string JoinPath(params string[] parts)
        {
            return string.Join("/", parts.SelectMany(p => (p ?? "").Split('/')).Where(p => p.Length > 0));
        }
    }
}
