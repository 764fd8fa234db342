/*
 * A report read from the API that is also shown as one row of a mixed list, through IListEntry.
 * Most of the display properties are derived on read. Images feeds ImageUrl and ImageUrlFormatted,
 * Description is shortened for DescriptionFormatted, and StatusId selects an indicator image path.
 * The row number comes from Order, which falls back to Pin until it is set, and it feeds
 * PinNumberWithDot, PinNumberWithCategoryName and Title.
 */
using System;
using System.Collections.Generic;
using DradaTra.Mobile.Core.Enums;
using DradaTra.Mobile.Core.Utility;
using DradaTra.Mobile.Core.ViewModels.Abstract;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class ApiReport : IListEntry
    {
        public ApiReport()
        {
            // Both lists start empty rather than null, so callers can add to them straight away.
            // Readers of Images[0] still need at least one image, or they throw
            // ArgumentOutOfRangeException.
            Images = new List<ApiImage>(0);
            History = new List<ApiReportHistory>(0);
        }

        public string ImageUrl
        {
            get { return Images[0].Href; }
            // The setter inserts at the front instead of replacing the first entry. Each
            // assignment adds one more image with a fresh Guid, and the getter then returns the
            // value set most recently.
            set { Images.Insert(0, new ApiImage {Href = value, Id = Guid.NewGuid()}); }
        }

        public Guid Id { get; set; }
        public List<ApiImage> Images { get; set; }
        public string Address { get; set; }
        public string Description { get; set; }
        public DateTime DateTimeRecorded { get; set; }
        public int? StatusId { get; set; }
        public int CategoryId { get; set; }
        public bool Completed { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public List<ApiReportHistory> History { get; set; }
        public double DistanceFromTarget { get; set; }

        public string CategoryName { get; set; }

        public int Pin { get; set; }

        public string PinNumberWithDot
        {
            // Uses Order rather than Pin, so an explicit order wins. With Pin 4 and no order set,
            // this gives "4.".
            get { return string.Format("{0}.", Order); }
        }

        public string PinNumberWithCategoryName
        {
            get { return string.Format("{0}. {1}", Order, CategoryName); }
        }

        public string DateTimeRecordedFormatted
        {
            // Two-digit day, month and year. The "/" is the current culture's date separator, not
            // a literal slash.
            get { return string.Format("{0:dd/MM/yy}", DateTimeRecorded); }
        }

        public string ImageUrlFormatted
        {
            // Has the same first-image precondition as ImageUrl. The size query is appended to
            // Href exactly as written.
            get { return Images[0].Href + "?w=160&h=160"; }
        }

        public string DescriptionFormatted
        {
            get
            {
                // A null description is treated as empty, and each Environment.NewLine becomes ".
                // " so the text stays on one line.
                var replaceNewLine = (Description ?? string.Empty).Replace(Environment.NewLine, ". ");
                // Text of 86 characters or more keeps its first 85 and gains "...". A
                // 100-character text becomes 88 characters, while an 85-character text is returned
                // whole.
                if (replaceNewLine.Length >= 86)
                    return replaceNewLine.Substring(0, 85) + "...";
                return replaceNewLine;
            }
        }

        public string IndicatorColourPath
        {
            get
            {
                // A null status, or any value not matched below, falls through to the empty
                // string.
                if (StatusId != null)
                {
                    switch (StatusId.Value)
                    {
                        case (int) EStatus.ACTION_FIRST:
                            return
                                "/DradaTra.LoveCleanStreets.WP;component/Images/Other/indicatorRed.png";
                        case 3:
                            return
                                "/DradaTra.LoveCleanStreets.WP;component/Images/Other/indicatorAmber.png";
                        case (int) EStatus.ACTION_COMPLETE:
                            return
                                "/DradaTra.LoveCleanStreets.WP;component/Images/Other/indicatorGreen.png";
                    }
                }
                return "";
            }
        }

        public bool ShowNudgeButton
        {
            get { return !Completed; }
        }

        public string NudgeButtonText
        {
            get { return Completed ? "Completed" : "Nudge"; }
        }
        
        /// <summary>
        /// Public field behind Order. While it is null, Order reads Pin.
        /// </summary>
        public int? _order;
        
        public int Order {
            get
            {
                // With Pin 7 and nothing assigned, this gives 7. After Order = 2 it gives 2. The
                // Order setter cannot return to Pin, because only clearing _order does that.
                return _order ?? Pin;
            }
            set
            {
                _order = value;
            }
        }

        /// <summary>
        /// Title, DescriptionTruncated and Date forward to the formatted properties, so the list
        /// row matches the report's own formatting.
        /// </summary>
        public string Title
        {
            get { return PinNumberWithCategoryName; }
        }

        public string DescriptionTruncated
        {
            get { return DescriptionFormatted; }
        }

        public string Date
        {
            get { return DateTimeRecordedFormatted; }
        }

        public ListEntryType Type { get { return ListEntryType.ApiReport; } }
    }
}
