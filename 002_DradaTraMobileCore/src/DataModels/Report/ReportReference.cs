/*
 * An id paired with an Href string.
 */
using System;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class ReportReference
    {
        public Guid Id { get; set; }
        public string Href { get; set; }
    }
}
