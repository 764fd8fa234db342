using System;
using System.IO;
using System.Linq;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.DataModels.Storage;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Platform;
using SkiaSharp;
using Xunit;

namespace DradaTra.Tests.App
{
    [Collection("App")]
    public class PhotoTests
    {
        private readonly AppFixture _app;

        public PhotoTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void PicturesAndVideoAreAddedRotatedClearedAndLimitedThenNextGoesOn()
        {
            OnPhotoStep((report, picture, clip) =>
            {
                _app.Input("tap btnChoosePicture");
                _app.Input("pick " + picture);
                _app.Input("tap btnTakePicture");
                Assert.Contains("[details_previewTwo] ImageView (image)", _app.Input("pick " + picture));
                // The picture added last is the selected one; a tapped preview is shown and selected.
                _app.Input("tap btnRotate");
                Assert.Contains("AspectRatioImageView (image)", _app.Input("tap details_previewOne"));
                _app.Input("back");
                Assert.DoesNotContain("details_previewTwo", _app.Input("tap btnClear"));
                // The chooser scaled 600x300 to 400x200; the rotated one is left.
                var left = SKBitmap.Decode(report.Images.Single());
                Assert.Equal((200, 400), (left.Width, left.Height));

                _app.Input("tap btnChooseVideo");
                _app.Input("pick " + clip);
                _app.Input("tap btnTakePicture");
                Assert.Contains("[details_previewThree] ImageView (image)", _app.Input("pick " + picture));
                Assert.Equal(5000, report.Video.Duration);
                // With the video first, the picture added is still the one selected and rotated.
                _app.Input("tap btnRotate");
                Assert.All(report.Images, image => Assert.Equal(200, SKBitmap.Decode(image).Width));
                var refused = _app.Input("tap btnChoosePicture");
                Assert.Contains("-- toast: You have reached the maximum number of photos.", refused);
                Assert.Equal(2, report.Images.Count);

                // The details step: its screen, or the presenter's "No view" until it has one.
                var next = string.Empty;
                var error = Record.Exception(() => next = _app.Input("tap btnNext"));
                Assert.True(error == null ? next.Contains("== Details") : error.Message == "No view for DetailsViewModel", error?.Message ?? next);
            });
        }

        [Fact]
        public void VideoCancelledOrUnreadableIsNotAddedASecondIsRefusedAndOneWhoseFileIsGoneIsDropped()
        {
            OnPhotoStep((report, picture, clip) =>
            {
                _app.Input("tap btnChooseVideo");
                Assert.Contains("[details_previewOne] ImageView (no image)", _app.Input("back"));
                Assert.Null(report.Video);
                // A picked file with no duration is no video either.
                _app.Input("tap btnChooseVideo");
                Assert.Contains("[details_previewOne] ImageView (no image)", _app.Input("pick " + picture));
                Assert.Null(report.Video);

                _app.Input("tap btnTakeVideo");
                _app.Input("pick " + clip);
                Assert.Contains("-- toast: A video is already attached. Remove it to add photos.", _app.Input("tap btnChooseVideo"));
                // The video (selected as added) is cleared with its private copy, and from the state
                // saved on leaving the step (the camera, cancelled, saved it with the video).
                var copy = report.Video.FilePath;
                _app.Input("tap btnTakePicture");
                _app.Input("back");
                _app.Input("tap btnClear");
                Assert.False(File.Exists(copy));

                _app.Input("tap btnChooseVideo");
                Assert.Null(Mvx.Resolve<IStorageService>().SelectSingle<ProgressReportVideo>());
                _app.Input("pick " + clip);
                File.Delete(report.Video.FilePath);
                _app.Input("back");
                var again = _app.Input("tap btnNext");
                Assert.Contains("-- toast: There was a problem loading the video, it has been removed from local storage.", again);
                Assert.Contains("[details_previewOne] ImageView (no image)", again);
            });
        }

        /// <summary>
        /// Runs the steps on the photo step reached from Welcome through the location step, as an
        /// authority whose branding takes video (this one's does not), with a new report.
        /// </summary>
        private void OnPhotoStep(Action<IProgressReport, string, string> steps)
        {
            var configuration = Mvx.Resolve<IConfiguration>();
            var capturesVideo = configuration.CaptureVideoReports;
            var report = Mvx.Resolve<IProgressReport>();
            var folder = Directory.CreateTempSubdirectory("lcs-photo-").FullName;
            try
            {
                configuration.CaptureVideoReports = true;
                _app.Home();
                Assert.Contains("== Photo - Photos", _app.ToPhoto());
                steps(report, _app.Picture(folder, 600, 300), Clip(folder));
            }
            finally
            {
                configuration.CaptureVideoReports = capturesVideo;
                report.ResetReport();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>An MP4 movie header only (timescale 1000, duration 5000): what the duration is read from.</summary>
        internal static string Clip(string folder)
        {
            var path = Path.Combine(folder, "clip.mp4");
            var mvhd = new byte[108];
            new byte[] { 0, 0, 0, 108, (byte)'m', (byte)'v', (byte)'h', (byte)'d' }.CopyTo(mvhd, 0);
            new byte[] { 0, 0, 0x03, 0xe8, 0, 0, 0x13, 0x88 }.CopyTo(mvhd, 20);
            var moov = new byte[] { 0, 0, 0, 116, (byte)'m', (byte)'o', (byte)'o', (byte)'v' }.Concat(mvhd).ToArray();
            File.WriteAllBytes(path, moov);
            return path;
        }
    }
}
