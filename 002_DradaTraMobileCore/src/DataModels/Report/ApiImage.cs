/*
 * An image entry from the reports API: an id plus its Href string.
 */
using System;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class ApiImage
    {
        public Guid Id { get; set; }
        public string Href { get; set; }
    }
}
