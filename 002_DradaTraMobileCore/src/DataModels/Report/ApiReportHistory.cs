/*
 * One entry in a report's History. It records when and where it was logged, its text, flags for
 * approval and for who raised it, and its own images.
 */
using System;
using System.Collections.Generic;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class ApiReportHistory
    {
        public DateTime DateTimeRecorded { get; set; }
        public string Description { get; set; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public bool IsApproved { get; set; }
        public bool RaisedByReporter { get; set; }
        public bool ReporterWorksForLa { get; set; }

        /// <summary>
        /// The constructor does not set this list, so it can be null when it is not supplied.
        /// ApiReportHistoryWrapper passes it on as is.
        /// </summary>
        public List<ApiImage> Images { get; set; }

        public string DateTimeRecordedFormatted
        {
            get
            {
                return string.Format("{0:dd/MM/yy}", DateTimeRecorded);
            }
        }
    }
}
