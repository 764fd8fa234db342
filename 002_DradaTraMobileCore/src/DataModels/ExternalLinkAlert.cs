namespace DradaTra.Mobile.Core.DataModels
{
    public class ExternalLinkAlert : IAlert
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// Not read by any code shown here.
        /// </summary>
        public bool ShowWelcomeFirst { get; set; }
    }
}
