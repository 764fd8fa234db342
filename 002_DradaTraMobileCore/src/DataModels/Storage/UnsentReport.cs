/*
 * Flat storage row for a saved report. It stores Guids as strings and the category as separate
 * columns marked by HasCategory. The conversion constructor flattens a Report.UnsentReport, and
 * ToDataModel rebuilds one.
 */
using System;

namespace DradaTra.Mobile.Core.DataModels.Storage
{
    public class UnsentReport
    {
        public UnsentReport()
        {
        }

        public UnsentReport(Report.UnsentReport unsentReport)
        {
            // Guids are stored in their string form and parsed back in ToDataModel.
            UnsentReportId = unsentReport.UnsentReportId.ToString();
            Id = unsentReport.Id.ToString();
            ApiId = unsentReport.ApiId;

            if (unsentReport.Category != null)
            {
                // HasCategory records whether the category columns hold real data. Without it, a
                // report with no category would come back with a default Category.
                HasCategory = true;
                CategoryId = unsentReport.Category.Id;
                CategoryName = unsentReport.Category.Name;
                CategoryDescription = unsentReport.Category.Description;
                PositiveCategory = unsentReport.Category.Positive;
            }
            else
            {
                HasCategory = false;
            }

            Description = unsentReport.Description;
            Latitude = unsentReport.Latitude;
            Longitude = unsentReport.Longitude;
            Tags = unsentReport.Tags;
            ResolvedAddress = unsentReport.ResolvedAddress;
            DateTimeSaved = unsentReport.DateTimeSaved;
            NearbyReportGuid = unsentReport.NearbyReportGuid.ToString();
            Completed = unsentReport.Completed;
            AssignTo = unsentReport.AssignTo;
            Unjustified = unsentReport.Unjustified;
            NearbyCategoryId = unsentReport.NearbyCategoryId;
        }

        /// <summary>
        /// The conversion constructor does not set this, so it keeps its default 0 there.
        /// </summary>
        public int SqlLiteId { get; set; }

        public string UnsentReportId { get; set; }
        public string Id { get; set; }
        public Guid? ApiId { get; set; }

        public bool HasCategory { get; set; }
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string CategoryDescription { get; set; }
        public bool PositiveCategory { get; set; }

        public string Description { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Tags { get; set; }
        public string ResolvedAddress { get; set; }
        public DateTime DateTimeSaved { get; set; }

        public string NearbyReportGuid { get; set; }
        public bool Completed { get; set; }
        public string AssignTo { get; set; }
        public bool Unjustified { get; set; }
        public int NearbyCategoryId { get; set; }

        // Video stored separately
        // Images stored separately

        public Report.UnsentReport ToDataModel()
        {
            // Guid.Parse throws on a null or malformed stored string, so all three id columns must
            // hold valid Guid text.
            var report = new Report.UnsentReport
            {
                // Model Specific
                UnsentReportId = Guid.Parse(UnsentReportId),
                Id = Guid.Parse(Id),
                ApiId = ApiId,

                // Report Values
                Description = Description ?? string.Empty,
                Latitude = Latitude,
                Longitude = Longitude,
                Tags = Tags ?? string.Empty,
                ResolvedAddress = ResolvedAddress,
                DateTimeSaved = DateTimeSaved,

                // Nearby Values
                NearbyReportGuid = Guid.Parse(NearbyReportGuid),
                Completed = Completed,
                AssignTo = AssignTo,
                Unjustified = Unjustified,
                NearbyCategoryId = NearbyCategoryId
            };

            // The rebuilt category has only Id, Name, Description and Positive. Questions and
            // groups stay as the empty lists made by its constructor, and Order is 0.
            if (HasCategory)
            {
                report.Category = new Report.Category
                {
                    Id = CategoryId,
                    Name = CategoryName,
                    Description = CategoryDescription,
                    Positive = PositiveCategory
                };
            }

            return report;
        }
    }
}
