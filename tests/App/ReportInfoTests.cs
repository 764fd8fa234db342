/*
 * Drives the app through the shared AppFixture to check two actions on a published report: sending
 * a nudge, and sending an update that carries a picture. `_app.Input` takes a textual command such
 * as tap, text, item, pick or back, and returns the screen that follows. Both tests first reach a
 * single published report through OpenPublishedReport. Each then checks what the fixture's Store
 * received and, once the published list has reloaded, what the report's page shows.
 */
using System.IO;
using System.Linq;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Platform;
using Xunit;

namespace DradaTra.Tests.App
{
    /// <summary>
    /// Classes in the same xUnit collection never run in parallel, which matters here because the
    /// Mvx container these tests resolve from is static and shared.
    /// </summary>
    [Collection("App")]
    public class ReportInfoTests
    {
        /// <summary>
        /// Injected by xUnit. Tests start by going Home rather than from a fresh app, so state can
        /// carry over from earlier tests.
        /// </summary>
        private readonly AppFixture _app;

        public ReportInfoTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void NudgeWithTextIsKeptAndShowsWithTheReportAnEmptyOneIsRefused()
        {
            OpenPublishedReport("nudger@example.com");
            _app.Input("tap btnNudge");

            // The text after the control name is a single space, so the nudge is blank; it must be
            // refused, leaving the Nudge screen open and nothing in Store.
            _app.Input("text txtNudge ");
            _app.Input("tap btnSendNudge");
            var screen = _app.WaitFor("Your nudge could not be sent");
            Assert.Contains("== Nudge", screen);
            Assert.Empty(_app.Store.Nudges);

            _app.Input("text txtNudge Any news please?");
            _app.Input("tap btnSendNudge");
            screen = _app.WaitFor("Your nudge has been sent.");
            Assert.Contains("== ReportInfo", screen);

            // Going back lists the reports again, but their history loads in the background.
            // Opening the item before the wait ends could show the report without the nudge.
            _app.Input("back");
            _app.WaitUntil(() => Mvx.Resolve<IPublishedReportsService>().PublishedReports.Single().History.Any());
            screen = _app.Input("item lstPublished 1");
            Assert.Contains("TextView \"Any news please?\"", screen);
        }

        [Fact]
        public void UpdateWithANewPictureIsSentForTheReportAndShowsWithIt()
        {
            var folder = Directory.CreateTempSubdirectory("lcs-update-").FullName;
            try
            {
                var picture = _app.Picture(folder);
                OpenPublishedReport("updater@example.com");

                _app.Input("tap btnUpdate");
                _app.Input("tap btnChoosePicture");
                _app.Input("pick " + picture);
                // After the picture, Next shows the category as a disabled button holding the
                // report's own category, so an update cannot change it.
                Assert.Contains("[btnCategory] Button \"Pothole\" (disabled)", _app.Input("tap btnNext"));
                _app.Input("text txtDescription Still there, and deeper");
                _app.Input("tap btnNext");
                _app.Input("tap btnSendNow");
                _app.WaitFor("has been sent successfully!");

                // Exactly one report in Store carries this address, so Single also proves no
                // duplicate report was sent.
                var report = _app.Store.Reports(r => r.Sent.Email == "updater@example.com").Single();
                var update = report.History.Single();
                // The update belongs to the report's Id, keeps the description and has exactly one
                // image index.
                Assert.Equal((report.Id, "Still there, and deeper", 1), (update.Sent.Id, update.Sent.Description, update.ImageIndexes.Count));
                _app.Input("tap btnReports");
                _app.WaitUntil(() => Mvx.Resolve<IPublishedReportsService>().PublishedReports.Single().History.Any());
                var screen = _app.Input("item lstPublished 1");
                Assert.Contains("TextView \"Still there, and deeper\"", screen);
                // The shown image URL is built from the server URL, the report's Id and image
                // index 0, the update's only picture.
                Assert.Contains($"(image: {_app.ServerUrl}images/{report.Id}/0)", screen);
            }
            finally
            {
                // Resets the shared IProgressReport so a half-finished update cannot reach the
                // next test, then removes the folder holding the picture.
                Mvx.Resolve<IProgressReport>().ResetReport();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>Sends a report for the address from elsewhere, validates it and opens the report.</summary>
        private void OpenPublishedReport(string email)
        {
            _app.Home();
            _app.ReportSentElsewhere(email);
            _app.ValidateAccount(email);
            _app.Input("tap btnReports");
            // The list loads asynchronously. Waiting for exactly one item makes "item lstPublished
            // 1" (1-based) open this address's report.
            _app.WaitForPublishedReports(email);
            _app.WaitFor("[lstPublished] LcsLinearLayout (1 items)");
            _app.Input("item lstPublished 1");
        }
    }
}
