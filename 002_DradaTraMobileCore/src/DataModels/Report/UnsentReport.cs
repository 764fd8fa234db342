/*
 * A report saved locally to send later. The progress-report constructor gives it a new
 * UnsentReportId and copies the report's values in through CopyFrom.
 */
using System;
using System.Collections.Generic;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class UnsentReport : Report
    {
        public Guid UnsentReportId { get; set; }
        public bool ClearedToSend { get; set; }
        public Guid? ApiId { get; set; }

        public UnsentReport()
        {
        }

        public UnsentReport(IProgressReport report)
        {
            // Each copy gets a new id, so saving the same progress report twice gives two distinct
            // entries.
            UnsentReportId = Guid.NewGuid();
            CopyFrom(report);
        }

        public override void CopyTo(IProgressReport progressReport)
        {
            base.CopyTo(progressReport);
        }

        public bool DrawTheImageCount
        {
            get
            {
                // True only for two or more images. Zero images, one image, or a null list gives
                // false.
                return Images != null && Images.Count >= 2;
            }
        }
    }
}
