using System.Linq;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Platform;
using Xunit;

namespace DradaTra.Tests.App
{
    [Collection("App")]
    public class ReportInfoTests
    {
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

            _app.Input("text txtNudge ");
            _app.Input("tap btnSendNudge");
            var screen = _app.WaitFor("Your nudge could not be sent");
            Assert.Contains("== Nudge", screen);
            Assert.Empty(_app.Store.Nudges);

            _app.Input("text txtNudge Any news please?");
            _app.Input("tap btnSendNudge");
            screen = _app.WaitFor("Your nudge has been sent.");
            Assert.Contains("== ReportInfo", screen);

            _app.Input("back");
            _app.WaitUntil(() => Mvx.Resolve<IPublishedReportsService>().PublishedReports.Single().History.Any());
            screen = _app.Input("item lstPublished 1");
            Assert.Contains("TextView \"Any news please?\"", screen);
        }

        /// <summary>Sends a report for the address from elsewhere, validates it and opens the report.</summary>
        private void OpenPublishedReport(string email)
        {
            _app.Home();
            _app.ReportSentElsewhere(email);
            _app.ValidateAccount(email);
            _app.Input("tap btnReports");
            _app.WaitFor("[lstPublished] LcsLinearLayout (1 items)");
            _app.Input("item lstPublished 1");
        }
    }
}
