/*
 * Describes a list row backed by either an API report or an asset, with text, image, coordinates
 * and a settable sort order.
 */
namespace DradaTra.Mobile.Core.DataModels.Report
{
    public enum ListEntryType
    {
        /// <summary>
        /// Starts at one, so the default value zero matches neither member.
        /// </summary>
        ApiReport = 1,
        Asset
    }

    public interface IListEntry
    {
        int Order { get; set; }
        string Title { get; }
        string Description { get; }
        string DescriptionTruncated { get; }
        string Address { get; }
        string Date { get; }
        string ImageUrl { get; }
        string ImageUrlFormatted { get; }
        int? StatusId { get; }
        double Latitude { get; }
        double Longitude { get; }
        ListEntryType Type { get; }
    }
}
