/*
 * Unit tests for each validation rule on a real ProgressReport. A rule's CheckForIssue returns
 * null when the report passes, or else a ReportError or a ReportWarning. Reports are built by
 * NewReport around PlaceCategories, a stub that offers its list for whatever location is asked.
 * When Fails is set, the stub answers null. This lets the location rule meet categories that are
 * current, stale, wrong or never loaded.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataModels.Validation;
using DradaTra.Mobile.Core.Services.Interfaces;
using Xunit;

namespace DradaTra.Tests.Core
{
    /// <summary>
    /// The checks SendViewModel runs before a report is sent, on a real ProgressReport whose
    /// categories come from a category service answering for the location asked.
    /// </summary>
    public class ValidationRulesTests
    {
        /// <summary>
        /// Id 7 is the value later set as NearbyCategoryId.
        /// </summary>
        private static readonly Category Litter = new Category { Id = 7, Name = "Litter" };

        private class PlaceCategories : ICategoryService
        {
            public IList<Category> Offered = new List<Category> { Litter };
            /// <summary>
            /// When set, GetCategories returns null, as if loading the place's categories failed.
            /// </summary>
            public bool Fails;

            public IList<V1Category> AllCategories => new List<V1Category>();

            public Task<AuthorityCategories> GetCategories(Location location)
            {
                // A FullLocation at the asked coordinates is built, so the report's categories
                // match the place asked for.
                return Task.FromResult(Fails ? null : new AuthorityCategories
                {
                    Location = new FullLocation(location.Latitude, location.Longitude, "High Street"),
                    Authority = new LocalAuthority(1, "Council"),
                    Categories = Offered
                });
            }

            public Task RefreshAllCategories() => Task.CompletedTask;
        }

        private static ProgressReport NewReport(PlaceCategories categories = null)
        {
            var report = new ProgressReport(categories ?? new PlaceCategories(), null, null);
            // ResetReport puts the report into its empty starting state before any rule reads it.
            report.ResetReport();
            return report;
        }

        [Fact]
        public void NeedsLocation_FailsWithoutOrAtZeroZero_PassesAtAPlace()
        {
            var report = NewReport();
            var rule = new ReportNeedsLocation(report, "where?");

            Assert.IsType<ReportError>(rule.CheckForIssue());
            report.Location = new Location(0, 0);
            // A location at exactly 0, 0 counts as no location at all.
            Assert.IsType<ReportError>(rule.CheckForIssue());
            report.Location = new Location(53.8, -1.55);
            Assert.Null(rule.CheckForIssue());
        }

        [Fact]
        public void NeedsCategory_FailsForNewReportOnly()
        {
            var report = NewReport();
            var rule = new ReportNeedsCategory(report, "category?");

            Assert.Equal("category?", rule.CheckForIssue().Message);
            // Once NearbyCategoryId is set, the rule passes without a chosen category.
            report.NearbyCategoryId = 7;
            Assert.Null(rule.CheckForIssue());
        }

        [Fact]
        public void CategoryForLocation_PassesWhenOfferedHere_FailsWhenStaleMissingOrNotLoaded()
        {
            var categories = new PlaceCategories();
            var report = NewReport(categories);
            var rule = new ReportCategoryNotForCurrentLocation(report, "wrong place");
            report.Location = new Location(53.8, -1.55);
            // No category is left to ReportNeedsCategory.
            Assert.Null(rule.CheckForIssue());
            report.Category = Litter;
            Assert.Null(rule.CheckForIssue());

            // Moving the latitude by 0.01 leaves the loaded categories belonging to the old place,
            // so they count as stale.
            report.Latitude = 53.81;
            Assert.IsType<ReportError>(rule.CheckForIssue());

            report.Location = new Location(53.8, -1.55);
            // Id 99 is not among the offered categories.
            report.Category = new Category { Id = 99 };
            Assert.IsType<ReportError>(rule.CheckForIssue());

            // The service now answers null for the new place, so no categories are loaded.
            categories.Fails = true;
            report.Location = new Location(51.5, -0.12);
            report.Category = Litter;
            Assert.IsType<ReportError>(rule.CheckForIssue());

            // With NearbyCategoryId set, the rule passes even though loading failed.
            report.NearbyCategoryId = 7;
            Assert.Null(rule.CheckForIssue());
        }

        [Fact]
        public void Description_BlankIsErrorOrWarningByConfiguration()
        {
            var report = NewReport();
            var configuration = new Configuration();
            var rule = new ReportShouldHaveDescription(report, configuration, "error", "warning");

            // Whitespace-only text counts as a blank description.
            report.Description = "  ";
            Assert.IsType<ReportError>(rule.CheckForIssue());
            configuration.DescriptionOptional = true;
            // With DescriptionOptional set, the same blank description drops from error to
            // warning.
            Assert.IsType<ReportWarning>(rule.CheckForIssue());
            report.Description = "Broken bench";
            Assert.Null(rule.CheckForIssue());
        }

        [Fact]
        public void Media_WarnsWithoutImageOrVideo_RejectsVideoOver20Seconds()
        {
            var report = NewReport();
            var image = new ReportShouldHaveImage(report, "photo?");
            var length = new ReportVideoTooLong(report, "too long");

            Assert.IsType<ReportWarning>(image.CheckForIssue());
            report.Images.Add(new byte[] { 1 });
            Assert.Null(image.CheckForIssue());

            report.Images.Clear();
            // Duration is in milliseconds: 20000 (20 s) passes and 20001 fails, so the limit is
            // inclusive. A video alone also satisfies the picture rule.
            report.Video = new Video { Duration = 20000 };
            Assert.Null(image.CheckForIssue());
            Assert.Null(length.CheckForIssue());
            report.Video.Duration = 20001;
            Assert.IsType<ReportError>(length.CheckForIssue());
        }

        [Fact]
        public void MandatoryQuestion_FailsUntilItIsAnswered_NamingIt_OnlyMandatoryKindsCount()
        {
            var question = new Question { Id = 3, Title = "Size" };
            var answers = new List<Answer>();
            var rule = new ExtraQuestionIsMandatory(question, answers, "Please answer: ");

            Assert.Equal("Please answer: Size", rule.CheckForIssue().Message);
            // An answer to another question does not count, while a text answer to question 3
            // does.
            answers.Add(new Answer { QuestionId = 4, ChoiceId = 41 });
            Assert.NotNull(rule.CheckForIssue());
            answers.Add(new Answer { QuestionId = 3, Text = "Large" });
            Assert.Null(rule.CheckForIssue());

            // The send adds this rule only for the two mandatory kinds of question.
            Assert.Equal(new[] { EQuestionType.MandatoryList, EQuestionType.MandatoryStreetAddress },
                System.Enum.GetValues(typeof(EQuestionType)).Cast<EQuestionType>().Where(t => new Question { Type = t }.Mandatory));
        }

        [Fact]
        public void ProfileNeedsEmail_FailsUntilTheAddressIsWellFormed()
        {
            var profile = new Profile(new Configuration());
            var rule = new ProfileNeedsEmail(profile, "e-mail?");

            Assert.IsType<ReportError>(rule.CheckForIssue());
            // An address without a dot after the @ is still refused, and adding .org makes it
            // pass.
            profile.PageProfile.Email = "someone@example";
            Assert.IsType<ReportError>(rule.CheckForIssue());
            profile.PageProfile.Email = "someone@example.org";
            Assert.Null(rule.CheckForIssue());
        }
    }
}
