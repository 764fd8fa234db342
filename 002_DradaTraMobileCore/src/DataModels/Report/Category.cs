/*
 * JSON-mapped category data. A Category carries ordered Questions, and each question may offer
 * Choices.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class Choice
    {
        public int Id { get; set; }
        public int Order { get; set; }
        public string Title { get; set; }
    }

    public class Question
    {
        public List<Choice> Choices { get; set; }
        public bool EmployeeOnly { get; set; }
        public int Id { get; set; }
        public int Order { get; set; }
        public string Title { get; set; }
        public string ExternalLink { get; set; }

        /// <summary>
        /// True for the two mandatory question types only. Every other type is optional.
        /// </summary>
        public bool Mandatory
        {
            get
            {
                return Type == EQuestionType.MandatoryList || Type == EQuestionType.MandatoryStreetAddress;
            }
        }

        /// <summary>
        /// Json.NET reads this enum through TolerantEnumConverter instead of its default enum
        /// handling.
        /// </summary>
        [JsonConverter(typeof(Utility.TolerantEnumConverter))]
        public EQuestionType Type { get; set; }
    }

    public class Category
    {
        /// <summary>
        /// Both lists start empty rather than null, so code such as V1Category.ToCategory can add
        /// to them directly.
        /// </summary>
        public Category()
        {
            CategoryGroups = new List<CategoryGroup>();
            Questions = new List<Question>();
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public bool Positive { get; set; }
        public string Description { get; set; }
        public int Order { get; set; }
        public List<CategoryGroup> CategoryGroups { get; set; }
        public List<Question> Questions { get; set; }

        /// <summary>
        /// A null or empty Description falls back to Name.
        /// </summary>
        public string DescriptionAlways
        {
            get
            {
                return string.IsNullOrEmpty(Description) ? Name : Description;
            }
        }

        /// <summary>
        /// Equality compares Id only, so two objects with the same Id match even if their names
        /// differ. This is what list Contains, Remove and hash-based lookups use.
        /// </summary>
        public override bool Equals(object obj)
        {
            var c = obj as Category;
            return c != null && Id == c.Id;
        }

        public override int GetHashCode()
        {
            // Returns Id, consistent with Equals.
            return Id;
        }
    }
}
