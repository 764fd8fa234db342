/*
 * Mutable model of the report being composed: photos, an optional video, location, text fields,
 * category and answers. Changing Category clears Answers and raises a change notification, so
 * answers never outlive the category they were given for. Reset clears the report for reuse,
 * optionally keeping the location. CopyTo and CopyFrom move data to and from an IProgressReport. A
 * NearbyCategoryId other than -1 marks the report as an update.
 */
using System;
using System.Collections.Generic;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class Report : NotifyPropertyChanged
    {
        private Category _category;
        private string _resolvedAddress;

        public Report()
        {
            // Text fields start empty rather than null, and the lists start empty, so they can be
            // read or appended to straight away.
            Description = string.Empty;
            Tags = string.Empty;
            AssignTo = string.Empty;
            Images = new List<byte[]>();
            Answers = new List<Answer>();
        }

        public Guid Id { get; set; }
        public List<byte[]> Images { get; set; }
        public Video Video { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Description { get; set; }
        public string Tags { get; set; }
        public string AssignTo { get; set; }
        public bool Unjustified { get; set; }
        public bool Completed { get; set; }

        public Category Category
        {
            get { return _category; }
            set
            {
                // Assigning a category equal by != keeps the existing answers; only a different
                // category clears them.
                if(_category != value)
                {
                    _category = value;
                    Answers = new List<Answer>(0);
                    RaisePropertyChanged(() => Category);
                }
            }
        }

        public string Email { get; set; }
        public IList<Answer> Answers { get; set; }
        public DateTime DateTimeSaved { get; set; }
        
        public string ResolvedAddress
        {
            get { return _resolvedAddress; }
            set
            {
                _resolvedAddress = value;
                RaisePropertyChanged(() => ResolvedAddress);
            }
        }

        public int? AssetId { get; set; }

        public Guid NearbyReportGuid { get; set; }
        public int NearbyCategoryId { get; set; }

        public void Reset(bool keepLocation)
        {
            Answers = new List<Answer>();
            // Images is cleared in place rather than replaced, so anyone holding the same list
            // sees it emptied.
            Images.Clear();
            Video = null;
            Description = string.Empty;
            Tags = string.Empty;
            // Assigned through the property, so a notification fires if a category was set, and
            // Answers is replaced once more.
            Category = null;
            Unjustified = false;
            Completed = false;
            AssignTo = string.Empty;
            AssetId = null;
            // -1 means no nearby category, which makes IsReportUpdate false after a reset.
            NearbyCategoryId = -1;
            NearbyReportGuid = Guid.Empty;
            
            // When keepLocation is true, coordinates and ResolvedAddress are left as they are.
            if (!keepLocation)
            {
                Latitude = 0;
                Longitude = 0;
                ResolvedAddress = null;
            }
        }

        public virtual void CopyTo(IProgressReport progressReport)
        {
            // Images go through Helper.CopyListOfByteArrays, while Video and Answers are assigned
            // directly, so both objects share those two by reference.
            Helper.CopyListOfByteArrays(Images, progressReport.Images);
            progressReport.Video = Video;
            progressReport.Latitude = Latitude;
            progressReport.Longitude = Longitude;
            progressReport.Description = Description;
            progressReport.Tags = Tags;
            progressReport.AssignTo = AssignTo;
            progressReport.Unjustified = Unjustified;
            progressReport.Completed = Completed;
            progressReport.NearbyReportGuid = NearbyReportGuid;
            progressReport.NearbyCategoryId = NearbyCategoryId;
            // ResolvedAddress, Email, Id and DateTimeSaved are not passed to the progress report.
            progressReport.Category = Category;
            progressReport.Answers = Answers;
            progressReport.AssetId = AssetId;
        } 

        public virtual void CopyFrom(IProgressReport progressReport)
        {
            // Category is set first because its setter clears Answers; Answers is restored from
            // the progress report further down, so this order matters.
            Category = progressReport.Category;
            Description = progressReport.Description;
            Helper.CopyListOfByteArrays(progressReport.Images, Images);
            Video = progressReport.Video;
            Latitude = progressReport.Latitude;
            Longitude = progressReport.Longitude;
            Tags = progressReport.Tags;
            ResolvedAddress = progressReport.ResolvedAddress;
            // Stamped with the current UTC time rather than taken from the progress report.
            DateTimeSaved = DateTime.UtcNow;
            NearbyReportGuid = progressReport.NearbyReportGuid;
            NearbyCategoryId = progressReport.NearbyCategoryId;
            Completed = progressReport.Completed;
            AssignTo = progressReport.AssignTo;
            Unjustified = progressReport.Unjustified;
            Answers = progressReport.Answers;
            AssetId = progressReport.AssetId;
         }

        public bool IsReportUpdate
        {
            // For example, NearbyCategoryId 12 makes this true, while the -1 written by Reset
            // makes it false.
            get { return NearbyCategoryId != -1; }
        }

        /// <summary>
        /// Returns an empty string instead of null when no category is set, so bound text never
        /// receives null.
        /// </summary>
        public string Display_Category { get { return Category == null ? "" : Category.Name; } }

        public string Display_Description
        {
            get
            {
                return String.IsNullOrEmpty(Description) ? "" : Description;
            }
        }
    }
}
