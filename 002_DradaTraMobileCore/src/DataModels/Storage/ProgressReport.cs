/*
 * Flattens an in-progress report into one storable row and restores it. The selected category and
 * the report authority are spread into columns, with Has flags recording whether each was present,
 * and the nearby report Guid is kept as text. The constructor reads from a live report, and
 * CopyToDataModel writes back into an existing one.
 */
using System;
using MvvmCross.Platform;
using DradaTra.Mobile.Core.DataModels.Report;

namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class ProgressReport
    {
        /// <summary>
        /// This parameterless constructor lets the type meet the new() constraint that
        /// DatabaseConnection puts on stored types.
        /// </summary>
        public ProgressReport()
        {
        }

        public ProgressReport(IProgressReport progressReport)
        {
            Address = progressReport.ResolvedAddress;
            AssignedTo = progressReport.AssignTo;

            if (progressReport.Category != null)
            {
                HasCategory = true;
                CategoryId = progressReport.Category.Id;
                CategoryName = progressReport.Category.Name;
                CategoryDescription = progressReport.Category.Description;
                PositiveCategory = progressReport.Category.Positive;
            }
            else
            {
                HasCategory = false;
            }

            Completed = progressReport.Completed;
            Description = progressReport.Description;
            Latitude = progressReport.Latitude;
            Longitude = progressReport.Longitude;

            // The null-conditional check treats a missing AuthorityCategories and a missing
            // Authority alike; both leave HasReportAuthority false.
            if (progressReport.AuthorityCategories?.Authority != null)
            {
                HasReportAuthority = true;
                ReportAuthorityId = progressReport.AuthorityCategories.Authority.Id;
                ReportAuthorityName = progressReport.AuthorityCategories.Authority.Name;
            }
            else
            {
                HasReportAuthority = false;
            }

            NearbyCategoryId = progressReport.NearbyCategoryId;
            // Stored as the Guid's text so the column is a plain string; CopyToDataModel parses it
            // back.
            NearbyReportGuid = progressReport.NearbyReportGuid.ToString();
            Tags = progressReport.Tags;
            Unjustified = progressReport.Unjustified;
        }

        public string Address { get; set; }

        public string AssignedTo { get; set; }

        public bool HasCategory { get; set; }

        public int CategoryId { get; set; }

        public string CategoryName { get; set; }

        public string CategoryDescription { get; set; }

        public bool PositiveCategory { get; set; }

        public bool Completed { get; set; }

        public string Description { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public bool HasReportAuthority { get; set; }

        public int ReportAuthorityId { get; set; }

        public string ReportAuthorityName { get; set; }

        public int NearbyCategoryId { get; set; }

        public string NearbyReportGuid { get; set; }

        public string Tags { get; set; }

        public bool Unjustified { get; set; }

        public void CopyToDataModel(IProgressReport progressReport)
        {
            progressReport.ResolvedAddress = Address;
            progressReport.AssignTo = AssignedTo;

            // Only a stored category is rebuilt, as a new Category instance. When HasCategory is
            // false, the target report keeps the category it already had.
            if (HasCategory)
            {
                progressReport.Category = new Category
                {
                    Id = CategoryId,
                    Name = CategoryName,
                    Description = CategoryDescription,
                    Positive = PositiveCategory
                };
            }

            progressReport.Completed = Completed;
            progressReport.Description = Description;
            progressReport.Latitude = Latitude;
            progressReport.Longitude = Longitude;
            progressReport.NearbyCategoryId = NearbyCategoryId;

            // A null, empty or whitespace column skips parsing and leaves the report's existing
            // value. Any other text must be a valid Guid, or Guid.Parse throws.
            if (!string.IsNullOrWhiteSpace(NearbyReportGuid))
            {
                progressReport.NearbyReportGuid = Guid.Parse(NearbyReportGuid);
            }

            progressReport.Tags = Tags;
            progressReport.Unjustified = Unjustified;
        }
    }
}
