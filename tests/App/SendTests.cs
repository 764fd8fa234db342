using System.IO;
using System.Linq;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using MvvmCross.Platform;
using SkiaSharp;
using Xunit;

namespace DradaTra.Tests.App
{
    [Collection("App")]
    public class SendTests
    {
        private const string Email = "sender@example.com";

        private readonly AppFixture _app;

        public SendTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void ReportIsSentAndPublished_OneWithoutCategoryIsRefusedThenSavedForLaterAndKeptAfterRestart()
        {
            var configuration = Mvx.Resolve<IConfiguration>();
            var capturesVideo = configuration.CaptureVideoReports;
            var folder = Directory.CreateTempSubdirectory("lcs-send-").FullName;
            try
            {
                configuration.CaptureVideoReports = true;
                _app.Home();
                _app.ValidateAccount(Email);

                // A picture and a video, the category picked from its group, its question answered.
                ToDetails(folder, true);
                _app.Input("tap btnCategory");
                _app.Input("tap Street cleaning (3)");
                Assert.Contains("[listQuestion_title] TextView \"How much litter is there? (required)\"", _app.Input("tap Litter"));
                _app.Input("tap listQuestion_button");
                _app.Input("tap A bagful");
                _app.Input("text txtDescription Bags of litter by the bench");
                var send = _app.Input("tap btnNext");
                Assert.Contains("Your report is ready to send.", send);
                Assert.Contains("[lstErrors] LcsLinearLayout (0 items)", send);
                _app.Input("tap btnSendNow");
                Assert.Contains("has been sent successfully!", _app.WaitFor("has been sent successfully!"));
                Assert.Contains("== Welcome", _app.WaitFor("== Welcome"));

                var sent = _app.Store.Reports(r => r.Sent.Email == Email).Single();
                Assert.Equal((1, 51.492273, -0.225623, "Bags of litter by the bench"), (sent.Sent.CategoryId, sent.Sent.Latitude, sent.Sent.Longitude, sent.Sent.Description));
                Assert.Equal(112, sent.Sent.Answers.Single(a => a.QuestionId == 11).ChoiceId);
                Assert.Single(sent.Images);
                Assert.NotNull(_app.Store.CompletedVideo(sent.Sent.Videos.Single().Id));
                _app.Input("tap btnReports");
                Assert.Contains("TextView \"1. Litter\"", _app.WaitFor("My published reports today (1)"));
                _app.Home();

                // Without a category the report can't be sent; the error's tap opens the categories.
                // A missing picture is only a warning.
                ToDetails(folder, false);
                var refused = _app.Input("tap btnNext");
                Assert.Contains("TextView \"Please choose a category.\"", refused);
                Assert.DoesNotContain("btnSendNow", refused);
                _app.Input("item lstErrors 1");
                _app.Input("tap Roads and pavements (2)");
                _app.Input("tap Pothole");
                _app.Input("text txtDescription Deep pothole by the school");
                var warned = _app.Input("tap btnNext");
                Assert.Contains("[lstWarnings] LcsLinearLayout (1 items)", warned);
                Assert.Contains("[btnSendNow] Button \"Send now\"", warned);
                Assert.Contains("-- toast: Your report has been saved.", _app.Input("tap btnSendLater"));
                _app.Input("tap btnReports");
                Assert.Contains("TextView \"Pothole\"", _app.Input("tap btnSaved"));
                _app.Home();
                Assert.Single(_app.Store.Reports(r => r.Sent.Email == Email));

                var restarted = _app.Restart(null, "tap btnReports", "tap btnSaved");
                Assert.Contains("TextView \"Pothole\"", restarted.Substring(restarted.LastIndexOf("> tap btnSaved")));
            }
            finally
            {
                configuration.CaptureVideoReports = capturesVideo;
                Mvx.Resolve<IProgressReport>().ResetReport();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>From Welcome through the location and photo steps (with a picture and a video) to the details step.</summary>
        private void ToDetails(string folder, bool withMedia)
        {
            _app.Input("tap btnBegin");
            _app.Input("gps 51.492273 -0.225623");
            _app.Input("tap btnNext");
            if (withMedia)
            {
                var picture = Path.Combine(folder, "street.png");
                using (var bitmap = new SKBitmap(64, 48))
                {
                    bitmap.Erase(SKColors.Gray);
                    File.WriteAllBytes(picture, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
                }
                _app.Input("tap btnChoosePicture");
                _app.Input("pick " + picture);
                _app.Input("tap btnChooseVideo");
                _app.Input("pick " + Clip(folder));
            }
            _app.Input("tap btnNext");
        }

        /// <summary>An MP4 movie header only (timescale 1000, duration 5000 ms).</summary>
        private static string Clip(string folder)
        {
            var path = Path.Combine(folder, "clip.mp4");
            var mvhd = new byte[108];
            new byte[] { 0, 0, 0, 108, (byte)'m', (byte)'v', (byte)'h', (byte)'d' }.CopyTo(mvhd, 0);
            new byte[] { 0, 0, 0x03, 0xe8, 0, 0, 0x13, 0x88 }.CopyTo(mvhd, 20);
            File.WriteAllBytes(path, new byte[] { 0, 0, 0, 116, (byte)'m', (byte)'o', (byte)'o', (byte)'v' }.Concat(mvhd).ToArray());
            return path;
        }
    }
}
