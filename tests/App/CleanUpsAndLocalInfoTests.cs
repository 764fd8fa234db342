/*
 * Drives the app's community clean-ups and local information screens through the shared fixture's
 * text commands and asserts on the screen text those commands return. The constructor snapshots
 * three configuration values from the MvvmCross container, and Dispose writes them back. xUnit
 * builds a new instance for each test, so the snapshot is taken again before every test. Each test
 * calls TurnOn before opening a screen. Tests that change seed data or device settings undo the
 * change in their own finally block, so the next test starts from the same state.
 */
using System;
using System.IO;
using System.Linq;
using DradaTra.Mobile.Core.DataModels;
using MvvmCross.Platform;
using Xunit;

namespace DradaTra.Tests.App
{
    /// <summary>
    /// Community clean-ups and local information, which show only where the configuration turns
    /// them on: each test turns them on for council 251 and puts the configuration back after.
    /// </summary>
    [Collection("App")]
    public class CleanUpsAndLocalInfoTests : IDisposable
    {
        /// <summary>
        /// A location command passed to _app.Fix once the screen under test needs a position; the
        /// first two tests use it.
        /// </summary>
        private const string Gps = "gps 51.4919 -0.2248";

        private readonly AppFixture _app;
        /// <summary>
        /// The three snapshot fields are read before any test changes the configuration, and
        /// Dispose writes them back.
        /// </summary>
        private readonly bool _showCommunityCleanUps;
        private readonly bool _showLocalInfo;
        private readonly int _localInfoAuthorityId;

        public CleanUpsAndLocalInfoTests(AppFixture app)
        {
            _app = app;
            var configuration = Mvx.Resolve<IConfiguration>();
            _showCommunityCleanUps = configuration.ShowCommunityCleanUps;
            _showLocalInfo = configuration.ShowLocalInfo;
            _localInfoAuthorityId = configuration.LocalInfoAuthorityId;
        }

        [Fact]
        public void UpdateWithAPictureIsPublishedAndSeenAmongTheEventsUpdates()
        {
            TurnOn(c => c.ShowCommunityCleanUps = true);
            _app.Input("tap btnCommunityCleanUps");
            Assert.Contains("High Street litter pick", _app.WaitFor("High Street litter pick"));
            // Opens the first clean-up in the list, which this test expects to be the High Street
            // one whose details are awaited next.
            _app.Input("item llCleanUps 1");
            Assert.Contains("Meet outside Exampleton Town Hall", _app.WaitFor("Meet outside Exampleton Town Hall"));

            // The update waits under a progress dialog for a GPS fix, as a person sees it.
            _app.Phone.Timeout = TimeSpan.FromSeconds(3);
            // The finally block puts the 20-second timeout back even when the tap throws, so the
            // short timeout cannot carry over into later commands.
            try
            {
                _app.Input("tap btnAddUpdate");
            }
            finally
            {
                _app.Phone.Timeout = TimeSpan.FromSeconds(20);
            }
            // The fix's screen asks for an email only when none is stored yet, so the test passes
            // whether or not an earlier test has already saved one.
            if (_app.Fix(Gps).Contains("No Email Specified"))
            {
                _app.Input("text EditText helper@example.com");
                _app.Input("tap Save");
            }
            _app.Input("tap imgPicture");
            // Attaching the picture must put an image into the picture view before the text is
            // typed and the update is sent.
            Assert.Contains("[imgPicture] ImageView (image)", _app.Input("pick " + _app.Picture(_app.HomeFolder)));
            _app.Input("text txtText Ten bags of litter collected");
            _app.Input("menu action_send");

            var screen = _app.WaitFor("- Ten bags of litter collected");
            Assert.Contains("== CommunityCleanUpView", screen);
            // Among the sent reports the store holds for category 502, at least one must carry
            // exactly one image index.
            Assert.Contains(_app.Store.Reports(r => r.Sent.CategoryId == 502), r => r.ImageIndexes.Count == 1);
        }

        [Fact]
        public void FeedsOfEachKindAndAnItemShowAndAFeedSwitchedOffInSettingsIsNotShown()
        {
            TurnOn(c => c.ShowLocalInfo = true);
            _app.Input("tap btnLocalInfo");
            _app.Fix(Gps);
            Assert.Contains("2. TextView \"Bin collections\"", _app.WaitFor("\"Bin collections\""));

            // Feed list positions run 2 for bin collections, 3 for the feed showing a coordinate
            // and 5 for the calendar of events.
            _app.Input("item llFeeds 2");
            Assert.Contains("== LocalInfoList - Bin collections", _app.WaitFor("Bank holiday collections"));
            Assert.Contains("Collections move one day later next week.", _app.Input("item llFeedItems 1"));
            // Two backs are needed here: one leaves the feed item and one leaves the feed.
            _app.Input("back");
            _app.Input("back");
            _app.Input("item llFeeds 3");
            Assert.Contains("TextView \"51.490973\"", _app.WaitFor("51.490973"));
            _app.Input("back");
            Assert.Contains("== LocalInfoCalendar - Events", _app.Input("item llFeeds 5"));
            _app.Home();
            _app.Input("tap btnSettings");
            // The tap flips the checkbox, and the returned screen confirms it is now off.
            Assert.Contains("CheckBox \"Road works\" off", _app.Input("tap Road works"));
            _app.Home();
            _app.Input("tap btnLocalInfo");

            // Reopening local information needs a fresh fix before the feed list loads again.
            _app.Fix(Gps);
            var screen = _app.WaitFor("\"Bin collections\"");
            Assert.Contains("TextView \"Bin collections\"", screen);
            Assert.DoesNotContain("Road works", screen);
        }

        [Fact]
        public void EventWhoseDescriptionIsNotADateOpens()
        {
            // Changes the fixture's seed data for clean-up 502, and the finally block puts the
            // date text back so later tests see the original data.
            var cleanUp = _app.Data.CleanUps.First(c => (int)c["Id"] == 502);
            cleanUp["Description"] = "Date to follow";
            try
            {
                TurnOn(c => c.ShowCommunityCleanUps = true);
                _app.Input("tap btnCommunityCleanUps");
                var list = _app.WaitFor("High Street litter pick");

                // Picks the list position from the returned screen text. For example, if "High
                // Street" appears at offset 40 and "Exampleton Park" at offset 90, it taps item 1;
                // otherwise it taps item 2.
                _app.Input("item llCleanUps " + (list.IndexOf("High Street") < list.IndexOf("Exampleton Park") ? 1 : 2));

                Assert.Contains("== CommunityCleanUpView", _app.WaitFor("Meet outside Exampleton Town Hall"));
            }
            finally
            {
                cleanUp["Description"] = "2026-05-09 09:30";
            }
        }

        [Fact]
        public void FeedsWithNoCouncilNorPositionSayThereAreNone()
        {
            // TurnOn sets authority 251 before running this change, so the 0 set here wins.
            TurnOn(c =>
            {
                c.ShowLocalInfo = true;
                c.LocalInfoAuthorityId = 0;
            });
            _app.Input("tap btnSettings");
            // The toggle flips location services off, and the second tap in the finally block
            // flips it back on for later tests.
            _app.Input("tap tglLocationServices");
            try
            {
                _app.Home();
                _app.Input("tap btnLocalInfo");

                var screen = _app.WaitFor("There are no feeds available");
                Assert.Contains("TextView \"There are no feeds available for the current Local Authority.\"", screen);
                // With no feeds, the loading indicator must be gone rather than left spinning
                // beside the message.
                Assert.DoesNotContain("prgLoading", screen);
            }
            finally
            {
                _app.Home();
                _app.Input("tap btnSettings");
                _app.Input("tap tglLocationServices");
            }
        }

        public void Dispose()
        {
            _app.Home();
            // Leaves the Welcome screen that read the changed configuration.
            if (_app.Phone.Activities.Count(a => a.GetType().Name == "Welcome") > 1)
            {
                _app.Input("back");
            }
            // Restoring happens after returning Home, so the configuration is put back only once
            // the screens that read it have been left.
            var configuration = Mvx.Resolve<IConfiguration>();
            configuration.ShowCommunityCleanUps = _showCommunityCleanUps;
            configuration.ShowLocalInfo = _showLocalInfo;
            configuration.LocalInfoAuthorityId = _localInfoAuthorityId;
        }

        /// <summary>Points the app at the server, then turns a job on for council 251 (unless the change sets another).</summary>
        private void TurnOn(Action<IConfiguration> change)
        {
            // Going Home first means the configuration change takes effect before any screen is
            // opened.
            _app.Home();
            _app.UsePrivateService();
            _app.Configure(c =>
            {
                c.LocalInfoAuthorityId = 251;
                change(c);
            });
        }
    }
}
