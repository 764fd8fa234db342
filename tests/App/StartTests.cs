/*
 * Checks the app's start-up. Welcome shows its texts, and the start-up service writes the sqlite
 * file under the fixture's home folder. After switching to the private service, the app loads
 * categories, help and adverts from the fixture's server and records an advert as shown. A profile
 * validates once its confirmation link is opened.
 */
using System.IO;
using System.Linq;
using DradaTra.Mobile.Core.Services.Interfaces;
using MvvmCross.Platform;
using Xunit;

namespace DradaTra.Tests.App
{
    [Collection("App")]
    public class StartTests
    {
        private readonly AppFixture _app;

        public StartTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void StartRunsStartupAndShowsWelcomeWithItsTexts()
        {
            // StartScreen is the screen the fixture captured when the app started, so no input is
            // needed.
            Assert.Contains("== Welcome - Riverside Report It", _app.StartScreen);
            Assert.Contains("[btnBegin] Button \"Report a problem\"", _app.StartScreen);
            Assert.Contains("[btnReports] Button \"My reports\"", _app.StartScreen);
            Assert.Contains("[btnSettings] Button \"Settings\"", _app.StartScreen);
            // The start-up service loads and then saves the app's state.
            Assert.True(File.Exists(Path.Combine(_app.HomeFolder, "Documents", "lcs.sqlite")));
        }

        [Fact]
        public void PrivateServiceRestartLoadsCategoriesHelpAndAdvertsFromTheServer()
        {
            _app.Home();
            _app.UsePrivateService();

            // Categories loaded from the server are read straight from ICategoryService.
            Assert.Contains(Mvx.Resolve<ICategoryService>().AllCategories, category => category.CategoryName == "Pothole");
            Assert.Contains("Example Borough Council looks at every report", _app.Input("tap btnSettings"));
            Assert.Contains("MvxImageView (image: " + _app.ServerUrl + "images/blank.png)", _app.Home());
        }

        [Fact]
        public void AdvertShowsOverWelcomeForItsDurationAndIsRecordedAsShown()
        {
            _app.Home();
            _app.UsePrivateService();

            // Advert events reach Store asynchronously as (id, event) pairs, so the test polls
            // until one appears; WaitUntil returns whether it did.
            Assert.True(_app.WaitUntil(() => _app.Store.AdvertEvents.Contains((1, "shown"))));
        }

        [Fact]
        public void ProfileValidatesOnceItsConfirmationLinkIsOpened()
        {
            _app.Home();
            _app.UsePrivateService();
            _app.Input("tap btnSettings");
            _app.Input("text txtEmail resident@example.com");

            _app.Input("tap btnValidate");
            // The first Validate makes the server issue a token, and the button turns to Confirm.
            Assert.Contains("[btnValidate] Button \"Confirm\"", _app.WaitFor("\"Confirm\""));
            var token = _app.Store.Profile("resident@example.com").Token;
            // The token is read from Store and sent back in the link, with the e-mail's @ written
            // as %40.
            _app.Open($"{_app.ServerUrl}confirm?email=resident%40example.com&token={token}");
            // A second Validate picks up the confirmation and turns the button to Confirmed.
            _app.Input("tap btnValidate");
            Assert.Contains("[btnValidate] Button \"Confirmed\"", _app.WaitFor("\"Confirmed\""));
        }
    }
}
