/*
 * Saves two reports for later under one validated account. On the Saved tab it deletes the newer
 * one, then edits and sends the older. Each report is built by SaveForLater from the details step
 * with a picture and a category under Roads and pavements. The test then checks the sent data in
 * Store, that Published lists the sent report, and that Saved ends empty.
 */
using System.IO;
using System.Linq;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Platform;
using Xunit;

namespace DradaTra.Tests.App
{
    [Collection("App")]
    public class SavedReportInfoTests
    {
        /// <summary>
        /// A single address per test lets the Store lookup by Sent.Email find only this test's
        /// report.
        /// </summary>
        private const string Email = "saver@example.com";

        private readonly AppFixture _app;

        public SavedReportInfoTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void SavedReportIsDeletedAnotherIsEditedAndSentAndLeavesSavedForPublished()
        {
            var folder = Directory.CreateTempSubdirectory("lcs-saved-").FullName;
            try
            {
                _app.Home();
                _app.ValidateAccount(Email);
                SaveForLater(folder, "Broken street light", "Light out by the school");
                SaveForLater(folder, "Pothole", "Second pothole");
                _app.Input("tap btnReports");
                _app.Input("tap btnSaved");

                // The newest saved report is listed first.
                Assert.Contains("TextView \"Second pothole\"", _app.Input("item lstSaved 1"));
                // Deleting from the open saved report returns to the list without it.
                Assert.DoesNotContain("Second pothole", _app.Input("tap btnDelete"));

                Assert.Contains("TextView \"Light out by the school\"", _app.Input("item lstSaved 1"));
                Assert.Contains("== Location", _app.Input("tap btnEdit"));
                // Edit reopens the report at Location, and Next is tapped twice to move past the
                // saved steps.
                _app.Input("tap btnNext");
                _app.Input("tap btnNext");
                // The place's categories come in the background; until then the step stays.
                _app.WaitFor("Choose the type of problem");
                _app.Input("tap btnNext");
                _app.Input("tap btnSendNow");
                _app.WaitFor("has been sent successfully!");

                var sent = _app.Store.Reports(r => r.Sent.Email == Email).Single();
                // The sent report keeps the category and description chosen when it was saved, not
                // those of the deleted one.
                Assert.Equal((5, "Light out by the school"), (sent.Sent.CategoryId, sent.Sent.Description));
                _app.Input("tap btnReports");
                _app.WaitForPublishedReports(Email);
                Assert.Contains("TextView \"1. Broken street light\"", _app.WaitFor("My published reports today (1)"));
                // Saved must end empty: one report was deleted and the other left the list when
                // sent.
                var saved = _app.Input("tap btnSaved");
                Assert.DoesNotContain("Light out by the school", saved);
                Assert.DoesNotContain("Second pothole", saved);
            }
            finally
            {
                // Resets the shared report in progress so the next test does not start with this
                // one's data, then removes the picture folder.
                Mvx.Resolve<IProgressReport>().ResetReport();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>A report with a picture in the category of Roads and pavements, saved for later from the send step.</summary>
        private void SaveForLater(string folder, string category, string description)
        {
            // The true argument makes ToDetails add a picture, so the report has one when saved.
            _app.ToDetails(folder, true);
            _app.Input("tap btnCategory");
            // The group is tapped by its label exactly as the screen shows it, suffix included.
            _app.Input("tap Roads and pavements (2)");
            _app.Input("tap " + category);
            _app.Input("text txtDescription " + description);
            _app.Input("tap btnNext");
            // Tapping Send later must show the saved toast on the screen that follows.
            Assert.Contains("-- toast: Your report has been saved.", _app.Input("tap btnSendLater"));
        }
    }
}
