/*
 * Report data types. CategoryGroup is a named group with ordering. V1Category is a flat category
 * shape that ToCategory turns into a Category. Answer is one answer to a question, and Asset is a
 * located item that appears in mixed lists through IListEntry.
 */
using System.Collections.Generic;
using System.Linq;
using DradaTra.Mobile.Core.Utility;
using Newtonsoft.Json;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class CategoryGroup
    {
        public int GroupId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Order { get; set; }
        public int GroupOrder { get; set; }

        public override bool Equals(object obj)
        {
            var c = obj as CategoryGroup;

            // Equality uses Name and Description only. Groups with different GroupId or ordering
            // but the same text count as equal.
            return c != null && Name == c.Name && Description == c.Description;
        }

        public override int GetHashCode()
        {
            // An anonymous type over the same two fields gives a hash consistent with Equals.
            var hashCode = new { Name, Description };
            return hashCode.GetHashCode();
        }
    }

    public class V1Category
    {
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
        public bool PositiveCategory { get; set; }
        public string Description { get; set; }
        public string CategoryGroup { get; set; }
        public List<Question> Questions { get; set; }

        public string DescriptionAlways
        {
            get
            {
                return string.IsNullOrEmpty(Description) ? CategoryName : Description;
            }
        }

        public override bool Equals(object obj)
        {
            var c = obj as V1Category;

            // Equality uses CategoryId alone, as Category does with Id.
            return c != null && CategoryId == c.CategoryId;
        }

        public override int GetHashCode()
        {
            return CategoryId;
        }

        /// <summary>
        /// Order is not copied, so the new Category has Order 0.
        /// </summary>
        public Category ToCategory()
        {
            var category = new Category
            {
                Id = CategoryId,
                Name = CategoryName,
                Positive = PositiveCategory,
                Description = Description,
            };

            if (Questions != null && Questions.Any())
            {
                // The question objects are shared with this V1Category, not cloned. A null or
                // empty list leaves the empty list from the Category constructor.
                category.Questions.AddRange(Questions);
            }

            // The single group has only its Name set. GroupId, Order and GroupOrder stay 0.
            category.CategoryGroups.Add(new CategoryGroup
            {
                Name = CategoryGroup
            });

            return category;
        }
    }

    public class Answer
    {
        public int QuestionId { get; set; }
        public string Text { get; set; }
        public int ChoiceId { get; set; }
    }

    public class Asset : IListEntry
    {
        public Asset()
        {
            // Starts empty rather than null.
            CategoryIds = new List<int>();
        }

        public int AssetId { get; set; }
        public string SiteName { get; set; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public int AssetLayerId { get; set; }
        public string AssetLayerName { get; set; }
        public string ImageUrl { get; set; }

        public IList<int> CategoryIds { get; set; }
        public int Order { get; set; }

        public string Title
        {
            get
            {
                return AssetLayerName;
            }
        }

        public string Description
        {
            get
            {
                return SiteName;
            }
        }

        public string DescriptionTruncated
        {
            get
            {
                // Same 85-character cut as ApiReport.DescriptionFormatted, but SiteName is not
                // null-guarded and a null SiteName throws.
                var description = SiteName.Replace(System.Environment.NewLine, ". ");
                if (description.Length >= 86)
                {
                    // A 90-character site name becomes its first 85 characters plus "...".
                    description = description.Substring(0, 85) + "...";
                }

                return description;
            }
        }

        public string Address
        {
            get
            {
                return SiteName;
            }
        }

        public string Date
        {
            get
            {
                return string.Empty;
            }
        }

        public int? StatusId
        {
            get
            {
                // Assets carry no status, so list code that reads StatusId gets null here.
                return null;
            }
        }

        public string ImageUrlFormatted
        {
            get
            {
                return ImageUrl;
            }
        }

        public ListEntryType Type
        {
            get
            {
                return ListEntryType.Asset;
            }
        }
    }
}
