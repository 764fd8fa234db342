/*
 * Tests the location step of a new report. A GPS fix or an address search sets the address, nearby
 * reports and nearby assets. The address search also sets the position that IProgressReport holds
 * when Next moves on to photos. A fix at 0,0 is refused, and a dismissed permission dialog still
 * releases the next queued request. One test first seeds a confirmed neighbour's report through
 * the server's URLs so that the nearby list has something to show.
 */
using System;
using System.Threading.Tasks;
using Android.Content.PM;
using DradaTra.LoveCleanStreets.Droid;
using DradaTra.Mobile.Core.DataModels.Report;
using DradaTra.Mobile.Core.ViewModels;
using MvvmCross.Platform;
using Xunit;

namespace DradaTra.Tests.App
{
    /// <summary>
    /// Classes in the "App" collection share one AppFixture, and xUnit never runs them in parallel
    /// with each other.
    /// </summary>
    [Collection("App")]
    public class LocationTests
    {
        private readonly AppFixture _app;

        public LocationTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void GpsFixAndAddressSearchShowTheAddressNearbyReportsAndAssetsThenNextGoesToPhotos()
        {
            _app.Home();
            _app.UsePrivateService();
            // The neighbour's report must exist before the location step opens, so that the nearby
            // list shown after the fix includes it.
            ReportSentByConfirmedNeighbour("neighbour@example.com");
            _app.Input("tap btnBegin");

            _app.Input("menu action_locate");
            _app.Fix("gps 51.4932 -0.2234 8");
            // The address is awaited first; the nearby lists are awaited separately because they
            // can appear after it.
            _app.WaitFor("\"Church Lane, Exampleton EX1 1AB\"");
            var screen = _app.WaitFor("Deep pothole");
            Assert.Contains("[txtAddress] TextView \"Church Lane, Exampleton EX1 1AB\"", screen);
            Assert.Contains("TextView \"Street light EX-114, Church Lane\"", screen);
            Assert.Contains("TextView \"Deep pothole\"", screen);

            // A blank query is not submitted: the report stays where it was.
            _app.Input("menu action_search");
            // An empty quoted query leaves the search view open and the previous address in place,
            // and shows no toast.
            screen = _app.Input("text action_search \"\"");
            Assert.Contains("-- open: [action_search] SearchView \"\"", screen);
            Assert.Contains("[txtAddress] TextView \"Church Lane, Exampleton EX1 1AB\"", screen);
            Assert.DoesNotContain("-- toast", screen);

            _app.Input("text action_search Market Row");
            _app.WaitFor("\"Market Row, Sampleford SD2 3CD\"");
            screen = _app.WaitFor("Litter bin by Market Row bus stop");
            Assert.Contains("[txtAddress] TextView \"Market Row, Sampleford SD2 3CD\"", screen);
            Assert.Contains("TextView \"Litter bin by Market Row bus stop\"", screen);
            // The search moves the report, so the report near the first fix drops out of the
            // nearby list.
            Assert.DoesNotContain("Deep pothole", screen);
            // Back closes the search view, so the returned screen has no open marker left.
            Assert.DoesNotContain("-- open:", _app.Input("back"));

            screen = _app.Input("item lstNearby 1");
            Assert.Contains("== AssetDetails", screen);
            Assert.Contains("TextView \"Litter bin by Market Row bus stop\"", screen);
            _app.Input("back");

            Assert.Contains("== Photo", _app.Input("tap btnNext"));
            // The stored location matches the searched place to six decimal places, not the GPS
            // fix, which shows the search is what Next carried forward.
            var location = Mvx.Resolve<IProgressReport>().Location;
            Assert.Equal(51.592073, location.Latitude, 6);
            Assert.Equal(-0.225123, location.Longitude, 6);
        }

        [Fact]
        public void AddressSearchBeforeTheFirstFixFindsTheAddressAndTheLaterFixLeavesIt()
        {
            _app.Home();
            _app.UsePrivateService();
            _app.Input("tap btnBegin");

            _app.Input("menu action_search");
            _app.Input("text action_search Market Row");
            Assert.Contains("[txtAddress] TextView \"Market Row, Sampleford SD2 3CD\"", _app.WaitFor("\"Market Row, Sampleford SD2 3CD\""));
            _app.Input("back");

            // A fix arriving after the search returns a screen that still shows the searched
            // address.
            var screen = _app.Fix("gps 51.4932 -0.2234 8");
            Assert.Contains("[txtAddress] TextView \"Market Row, Sampleford SD2 3CD\"", screen);
            Assert.Contains("== Photo", _app.Input("tap btnNext"));
        }

        [Fact]
        public void NextRefusesAFixAtZeroZero()
        {
            _app.Home();
            _app.UsePrivateService();
            _app.Input("tap btnBegin");

            _app.Input("menu action_locate");
            _app.Fix("gps 0 0 8");
            Assert.Contains("[txtAddress] TextView \"Unknown address\"", _app.WaitFor("Unknown address"));

            var screen = _app.Input("tap btnNext");
            // Next shows the out-of-area toast and stays on the Location screen.
            Assert.Contains("-- toast: This location is outside the area we cover.", screen);
            Assert.Contains("== Location", screen);
        }

        [Fact]
        public async Task APermissionDialogDismissedCountsAsDeniedAndTheNextRequestIsSent()
        {
            _app.Home();
            var (dismissed, next) = _app.Run(() =>
            {
                // The cast relies on Home leaving the Welcome activity on top.
                var activity = (LcsActionBarActivity<WelcomeViewModel>)_app.Phone.Top;
                var asked = activity.RequestPermissionsAsync(new[] { "android.permission.RECORD_AUDIO" }, 90);
                // The second request is made while the first is still pending, so it waits behind
                // it.
                var queued = activity.RequestPermissionsAsync(new[] { "android.permission.RECORD_AUDIO" }, 91);
                // The system dialog was dismissed: Android answers with empty arrays.
                activity.OnRequestPermissionsResult(90, new string[0], new Permission[0]);
                return (asked, queued);
            });

            // The result call completes the first request right away, with Denied reported for its
            // single permission even though the arrays are empty.
            Assert.True(dismissed.IsCompleted);
            Assert.Equal(new[] { Permission.Denied }, await dismissed);
            // The queued request is sent after the dismissal and completes later, so the test
            // waits for it instead of checking at once.
            Assert.True(_app.WaitUntil(() => next.IsCompleted));
        }

        /// <summary>A report near Church Lane from another device, whose address is confirmed so nearby lists show it.</summary>
        private void ReportSentByConfirmedNeighbour(string email)
        {
            _app.Open($"{_app.ServerUrl}MobileService.svc/Profile?email={Uri.EscapeDataString(email)}&sendValidationEmail=AlwaysSend&deviceId=neighbour&appKey=k");
            // This runs after the profile request, so the store already holds the profile whose
            // token it reads.
            _app.Open($"{_app.ServerUrl}confirm?email={Uri.EscapeDataString(email)}&token={_app.Store.Profile(email).Token}");
            _app.ReportSentElsewhere(email);
        }
    }
}
