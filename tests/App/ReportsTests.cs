/*
 * Checks the two tabs of the Reports screen, and that a report-assigned push first asks in a
 * dialog, then opens Reports once accepted. Each test starts Home, so tab state left by other
 * tests in the collection does not matter.
 */
using Xunit;

namespace DradaTra.Tests.App
{
    [Collection("App")]
    public class ReportsTests
    {
        private readonly AppFixture _app;

        public ReportsTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void PublishedTabListsTheValidatedAccountsReports()
        {
            _app.Home();
            _app.ReportSentElsewhere("publisher@example.com");
            _app.ValidateAccount("publisher@example.com");

            _app.Input("tap btnReports");
            // The published list arrives in the background, so its heading is awaited before it is
            // read.
            _app.WaitForPublishedReports("publisher@example.com");

            var screen = _app.WaitFor("My published reports today (1)");
            Assert.Contains("My published reports today (1)", screen);
            Assert.Contains("TextView \"1. Pothole\"", screen);
        }

        [Fact]
        public void AssignedTabListsReportsAssignedToStaff()
        {
            _app.Home();
            // One address sends the report and the second one becomes the account, so Assigned is
            // expected to list it even though the account did not send it.
            _app.ReportSentElsewhere("resident@example.com", "officer@example-borough.example");
            _app.ValidateAccount("officer@example-borough.example");
            _app.Input("tap btnReports");

            _app.Input("tap btnAssigned");

            // Opening Assigned triggers a load, and the count appears only once it ends.
            var screen = _app.WaitFor("LcsLinearLayout (1 items)");
            Assert.Contains("Reports assigned to me", screen);
            Assert.Contains("LcsLinearLayout (1 items)", screen);
        }

        [Fact]
        public void ReportAssignedPushAsksThenOpensReports()
        {
            _app.Home();

            // The push carries one reportassigned entry. Input returns the screen with the dialog
            // that the push raised.
            var screen = _app.Input("push {\"id\":\"1\",\"reportassigned\":[{\"reportId\":\"1\",\"date\":\"2026-12-13\"}]}");
            Assert.Contains("-- dialog: Report assigned", screen);

            // Yes answers the dialog and must land on the Reports screen.
            Assert.Contains("== Reports", _app.Input("tap Yes"));
        }
    }
}
