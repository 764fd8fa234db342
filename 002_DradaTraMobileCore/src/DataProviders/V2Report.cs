/*
 * Describes a report and its attached images, answers and videos as plain settable data, with each
 * image held as text in V2Image.Data.
 */
using System;
using System.Collections.Generic;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class V2Image
    {
        public string Data { get; set; }

        public V2Image()
        {

        }
    }

    public class V2Report
    {
        public V2Report()
        {
            // The three attachment lists start empty rather than null; Tags has no initializer and
            // stays null until it is set.
            Images = new List<V2Image>(0);

            Answers = new List<V2Answer>(0);

            Videos = new List<V2Video>(0);
        } 

        public int CategoryId { get; set; }

        public DateTime DateTimeRecorded { get; set; }

        public string Description { get; set; }

        public List<V2Image> Images { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public bool NotifyEmail { get; set; }

        public Guid Id { get; set; }

        public bool ResponseRequired { get; set; }

        public List<string> Tags { get; set; }

        public int StatusId { get; set; }

        public string AssignedTo { get; set; }

        public string Email { get; set; }

        public bool Completed { get; set; }

        /// <summary>
        /// Null when no completion date is set; nothing here ties it to Completed.
        /// </summary>
        public DateTime? CompletedDate { get; set; }

        public int? AssetId { get; set; }

        public List<V2Answer> Answers { get; set; }

        public List<V2Video> Videos { get; set; }
    }
}
