/*
 * Exercises sending a new report. The tests cover a full send with a required question and a
 * picture, and a refusal without a category that ends in Save for later. They also cover keeping a
 * category whose Questions is null when the place is confirmed again, and a video file removed
 * before sending. A last test checks a saved report surviving an app restart. Tests that change
 * shared state restore it in finally: the IProgressReport, the fixture's Data, IConfiguration and
 * temporary folders.
 */
using System.IO;
using System.Linq;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Platform;
using Xunit;

namespace DradaTra.Tests.App
{
    [Collection("App")]
    public class SendTests
    {
        /// <summary>
        /// Store lookups by this address find only reports sent by this class.
        /// </summary>
        private const string Email = "sender@example.com";

        private readonly AppFixture _app;

        public SendTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void ReportIsSentAndPublished_OneWithoutCategoryIsRefusedThenSavedForLater()
        {
            var folder = Directory.CreateTempSubdirectory("lcs-send-").FullName;
            try
            {
                _app.Home();
                _app.ValidateAccount(Email);

                // A picture, the category picked from its group, its question answered.
                _app.ToDetails(folder, true);
                _app.Input("tap btnCategory");
                _app.Input("tap Street cleaning (3)");
                // Choosing Litter shows its required list question. It is answered by opening
                // listQuestion_button and tapping a choice.
                Assert.Contains("[listQuestion_title] TextView \"How much litter is there? (required)\"", _app.Input("tap Litter"));
                _app.Input("tap listQuestion_button");
                _app.Input("tap A bagful");
                _app.Input("text txtDescription Bags of litter by the bench");
                var send = _app.Input("tap btnNext");
                Assert.Contains("Your report is ready to send.", send);
                // Zero errors on the send step is what lets btnSendNow appear.
                Assert.Contains("[lstErrors] LcsLinearLayout (0 items)", send);
                _app.Input("tap btnSendNow");
                Assert.Contains("has been sent successfully!", _app.WaitFor("has been sent successfully!"));
                Assert.Contains("== Welcome", _app.WaitFor("== Welcome"));

                var sent = _app.Store.Reports(r => r.Sent.Email == Email).Single();
                // Store holds what the server received: category, coordinates, description, the
                // chosen answer and one image.
                Assert.Equal((1, 51.492273, -0.225623, "Bags of litter by the bench"), (sent.Sent.CategoryId, sent.Sent.Latitude, sent.Sent.Longitude, sent.Sent.Description));
                Assert.Equal(112, sent.Sent.Answers.Single(a => a.QuestionId == 11).ChoiceId);
                Assert.Single(sent.Images);
                _app.Input("tap btnReports");
                _app.WaitForPublishedReports(Email);
                Assert.Contains("TextView \"1. Litter\"", _app.WaitFor("My published reports today (1)"));
                _app.Home();

                // Without a category the report can't be sent; the error's tap opens the categories.
                // A missing picture is only a warning.
                _app.ToDetails(folder, false);
                // With no category, Next shows the error, and the screen has no Send now button at
                // all.
                var refused = _app.Input("tap btnNext");
                Assert.Contains("TextView \"Please choose a category.\"", refused);
                Assert.DoesNotContain("btnSendNow", refused);
                // Tapping the first error opens the category groups.
                _app.Input("item lstErrors 1");
                _app.Input("tap Roads and pavements (2)");
                _app.Input("tap Pothole");
                _app.Input("text txtDescription Deep pothole by the school");
                var warned = _app.Input("tap btnNext");
                // Without a picture there is one warning, yet Send now is offered.
                Assert.Contains("[lstWarnings] LcsLinearLayout (1 items)", warned);
                Assert.Contains("[btnSendNow] Button \"Send now\"", warned);
                Assert.Contains("-- toast: Your report has been saved.", _app.Input("tap btnSendLater"));
                _app.Input("tap btnReports");
                Assert.Contains("TextView \"Pothole\"", _app.Input("tap btnSaved"));
                _app.Home();
                // Still one report for the address: the second was saved, not sent.
                Assert.Single(_app.Store.Reports(r => r.Sent.Email == Email));
            }
            finally
            {
                Mvx.Resolve<IProgressReport>().ResetReport();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void CategoryWithoutAQuestionListIsKeptWhenThePlaceIsConfirmedAgain()
        {
            var folder = Directory.CreateTempSubdirectory("lcs-send-").FullName;
            // The category is taken from the data the fixture's server answers with. Its Questions
            // is set to null, and the original is kept for the restore in finally.
            var category = _app.Data.Categories.Single(c => (string)c["Name"] == "Broken street light");
            var questions = category["Questions"];
            category["Questions"] = null;
            try
            {
                _app.Home();
                // Switches to the fixture's server so the changed category data is what the app
                // loads.
                _app.UsePrivateService();
                _app.ToDetails(folder, false);
                _app.Input("tap btnCategory");
                _app.Input("tap Roads and pavements (2)");
                Assert.DoesNotContain("-- error:", _app.Input("tap Broken street light"));

                // Two backs return to the place. Next confirms it again, which reloads the
                // categories, and the choice without a question list must survive with no error.
                _app.Input("back");
                _app.Input("back");
                Assert.DoesNotContain("-- error:", _app.Input("tap btnNext"));
                _app.Input("tap btnNext");
                // Categories come back in the background, so the category button is awaited before
                // it is read.
                var screen = _app.WaitFor("[btnCategory] Button");
                Assert.DoesNotContain("-- error:", screen);
                Assert.Contains("[btnCategory] Button \"Broken street light\"", screen);
            }
            finally
            {
                category["Questions"] = questions;
                Mvx.Resolve<IProgressReport>().ResetReport();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void VideoWhoseFileIsGoneWhenSentSaysSoAndTheReportCanBeSavedForLater()
        {
            var configuration = Mvx.Resolve<IConfiguration>();
            // The setting is remembered here and put back in finally, since IConfiguration is
            // shared by all tests.
            var capturesVideo = configuration.CaptureVideoReports;
            var folder = Directory.CreateTempSubdirectory("lcs-send-").FullName;
            try
            {
                configuration.CaptureVideoReports = true;
                _app.Home();
                _app.ValidateAccount("video.sender@example.com");
                _app.ToPhoto();
                _app.Input("tap btnChooseVideo");
                _app.Input("pick " + PhotoTests.Clip(folder));
                // The clip's file is deleted after it was picked, so only the send step meets the
                // missing file.
                File.Delete(Mvx.Resolve<IProgressReport>().Video.FilePath);
                _app.Input("tap btnNext");
                _app.WaitFor("Choose the type of problem");
                _app.Input("tap btnCategory");
                _app.Input("tap Roads and pavements (2)");
                _app.Input("tap Pothole");
                _app.Input("text txtDescription Deep pothole by the school");
                _app.Input("tap btnNext");

                var failed = _app.Input("tap btnSendNow");

                // The failure is a toast, not an error, and the report can still be saved for
                // later.
                Assert.Contains("-- toast: Your report cannot be sent now.", failed);
                Assert.DoesNotContain("-- error", failed);
                Assert.Contains("-- toast: Your report has been saved.", _app.Input("tap btnSendLater"));
            }
            finally
            {
                configuration.CaptureVideoReports = capturesVideo;
                Mvx.Resolve<IProgressReport>().ResetReport();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ReportSavedForLaterIsKeptWhenTheAppIsClosedFromWelcome()
        {
            // Restart runs the app on this home folder with the given inputs and returns the
            // transcript. A second Restart on the same folder sees what the first one stored.
            var home = _app.PrivateServiceHome();
            try
            {
                // The final back closes the app from Welcome after the report was saved for later.
                _app.Restart(home, "tap btnBegin", "wait Church Lane | gps 51.4932 -0.2234 8", "tap btnNext", "tap btnNext", "wait Choose the type of problem",
                    "tap btnCategory", "tap Roads and pavements (2)", "tap Pothole", "text txtDescription Deep pothole by the school",
                    "tap btnNext", "tap btnSendLater", "back");

                var restarted = _app.Restart(home, "tap btnReports", "tap btnSaved");

                // The transcript also echoes inputs prefixed "> ". Only the text after the last ">
                // tap btnSaved" is checked, so only the Saved tab of the restarted app counts.
                Assert.Contains("TextView \"Deep pothole by the school\"", restarted.Substring(restarted.LastIndexOf("> tap btnSaved")));
            }
            finally
            {
                // Removes the home folder the two runs shared.
                Directory.Delete(home, true);
            }
        }
    }
}
