/*
 * Describes the report being built, with category, location, address, description, images, video,
 * answers and asset, raising property-change notifications, plus a three-way outcome of sent,
 * saved or reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public interface IProgressReport : INotifyPropertyChanged
    {
        /// <summary>
        /// Clears the report; passing true keeps the current location, while omitting the argument
        /// does not.
        /// </summary>
        void ResetReport(bool keepLocation = false);
        bool IsFromASavedReport { get; set; }
        /// <summary>
        /// IsReportUpdate has only a getter, unlike the settable IsFromASavedReport.
        /// </summary>
        bool IsReportUpdate { get; }
        Guid UnsentReportId { get; set; }
        Task RefreshAuthorityCategories();
        Task RefreshAddresses(string postcode);

        string Display_Category { get; }
        double Latitude { get; set; }
        double Longitude { get; set; }
        string ResolvedAddress { get; set; }
        string Description { get; set; }
        string Tags { get; set; }
        string AssignTo { get; set; }
        Category Category { get; set; }
        /// <summary>
        /// Images are held as raw byte arrays in a list.
        /// </summary>
        List<byte[]> Images { get; set; }
        Video Video { get; set; }
        int NearbyCategoryId { get; set; }
        Guid NearbyReportGuid { get; set; }
        bool Completed { get; set; }
        bool Unjustified { get; set; }
        IList<Answer> Answers { get; set; }
        int? AssetId { get; set; }
        bool RefreshingAuthorityCategories { get; }

        /// <summary>
        /// These have only getters, so callers cannot replace them directly.
        /// </summary>
        AuthorityCategories AuthorityCategories { get; }
        AddressesWrapper Addresses { get; }
        Location Location { get; set; }
    }

    public enum ReportCompleteStatus
    {
        Sent,
        Saved,
        Reset
    }
}
