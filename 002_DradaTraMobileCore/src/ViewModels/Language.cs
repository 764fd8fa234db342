using System;

namespace DradaTra.Mobile.Core.ViewModels
{
    /// <summary>
    /// A language offered for the app's texts.
    /// </summary>
    public class Language
    {
        public string Description { get; set; }

        public string Locale { get; set; }

        public Uri FlagUri { get; set; }
    }
}
