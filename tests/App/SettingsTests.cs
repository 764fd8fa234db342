/*
 * Most of these tests go through Restart, which runs the app on a home folder with a list of
 * inputs and returns the transcript. Running it twice on the same folder shows what the app kept.
 * Other tests change the fixture's Data, the DEVICE_HOSTS variable or the loaded language, and
 * each such test restores it in finally. The last two tests send one local alert push, first to an
 * open app and then to a closed one.
 */
using System;
using System.IO;
using System.Linq;
using MvvmCross.Platform;
using MvvmCross.Plugins.JsonLocalization;
using Xunit;

namespace DradaTra.Tests.App
{
    /// <summary>
    /// The Profile page's settings, language, help and privacy; the deprecated notice and end of
    /// life that the server's data ask for; the local information alert push.
    /// </summary>
    [Collection("App")]
    public class SettingsTests
    {
        /// <summary>
        /// A push command with one localAlerts entry, shared by the two local alert tests.
        /// </summary>
        private const string LocalAlert = "push {\"id\":\"7\",\"localAlerts\":[{\"title\":\"Road closed\",\"description\":\"High Street is closed on Sunday\",\"url\":\"https://www.example-borough.example/closures\"}]}";

        private readonly AppFixture _app;

        public SettingsTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void SettingsAreKeptAcrossARestart()
        {
            // A fresh unique path, so no saved settings from other tests exist there.
            var home = NewHome();
            _app.Restart(home, "tap btnSettings", "tap tglNearbyReports", "tap tglLocationServices", "tap Hybrid", "back");

            // A second run on the same home must show both switches off and Hybrid chosen over
            // Map.
            var screen = _app.Restart(home, "tap btnSettings");

            Assert.Contains("[tglNearbyReports] ToggleButton off", screen);
            Assert.Contains("[tglLocationServices] ToggleButton off", screen);
            Assert.Contains("ToggleButton \"Hybrid\" on", screen);
            Assert.Contains("ToggleButton \"Map\" off", screen);
        }

        [Fact]
        public void NotificationChoiceIsKeptAndAMalformedAddressIsNotSubmitted()
        {
            const string email = "ann.walker@example.org";
            _app.ValidateAccount(email);
            var home = _app.PrivateServiceHome();

            var screen = _app.Restart(home, "tap btnSettings", "text txtEmail not-an-address", "tap btnValidate",
                "text txtEmail " + email, "tap btnValidate", "wait \"Confirmed\"", "tap tglEmailNotify", $"text txtEmail \"{email} \"", "back",
                "tap btnSettings", "wait [tglEmailNotify] ToggleButton on | back | tap btnSettings", "back");

            // The transcript must show the malformed address both rejected in text and leaving
            // btnValidate disabled.
            Assert.Contains("TextView \"Please enter a valid e-mail address.\"", screen);
            Assert.Contains("(btnValidate is disabled: nothing happens)", screen);
            // No profile exists in Store for the malformed address, so it never reached the
            // server.
            Assert.Null(_app.Store.Profile("not-an-address"));
            // A new run on the same home must still show e-mail notification on.
            Assert.Contains("[tglEmailNotify] ToggleButton on", _app.Restart(home, "tap btnSettings"));
        }

        [Fact]
        public void ValidateAgainstAServiceAnsweringWithAPlainPageSaysTheReplyIsInvalid()
        {
            _app.Home();
            _app.UsePrivateService();
            try
            {
                _app.Input("tap btnSettings");
                // The service address points at a path on the fixture's server that answers with a
                // plain page, not the expected reply.
                _app.Input("text txtServiceAddress " + _app.ServerUrl + "cleanup/251/501/description?");
                _app.Input("text txtEmail plain.page@example.org");

                var screen = _app.Input("tap btnValidate");

                Assert.Contains("-- toast: Your profile could not be validated - The server sent an invalid reply.", screen);
            }
            finally
            {
                // Going Home and selecting the private service again puts back the proper service
                // address for later tests.
                _app.Home();
                _app.UsePrivateService();
            }
        }

        [Fact]
        public void LanguageSwitchesToGermanAndBackToEnglish()
        {
            _app.Home();
            try
            {
                _app.Input("tap btnSettings");
                _app.Input("tap btnLanguage");
                Assert.Contains("2. TextView \"German\"", _app.Input("tap btnGerman"));
                _app.Home();
                // After Home, the settings page must show its texts in German.
                Assert.Contains("TextView \"Meldungen in der Nähe zeigen\"", _app.Input("tap btnSettings"));

                _app.Input("tap btnLanguage");
                _app.Input("tap btnEnglish");
                _app.Home();
                Assert.Contains("TextView \"Show nearby reports\"", _app.Input("tap btnSettings"));
            }
            finally
            {
                _app.Home();
                // Loads the English texts directly, so a failure halfway through cannot leave
                // later tests in German.
                Mvx.Resolve<IMvxTextProviderBuilder>().LoadResources("en");
            }
        }

        [Fact]
        public void HelpLinkOpensItsWebPageWhoseMenuOpensItOutside()
        {
            _app.Home();
            _app.UsePrivateService();
            var hosts = Environment.GetEnvironmentVariable("DEVICE_HOSTS");
            // Appends a mapping to the semicolon-separated DEVICE_HOSTS so the help page's host is
            // served by the fixture's server. The old value is put back at the end.
            Environment.SetEnvironmentVariable("DEVICE_HOSTS", hosts + ";www.example-borough.example=" + _app.ServerUrl);
            try
            {
                _app.Input("tap btnSettings");
                var help = (string)_app.Data.Help["251"]["HelpPageMoreInfoUrl"];

                Assert.Contains("[webView] WebView " + help, _app.Input("tap btnHelpPage"));
                // The menu's open item hands the same URL to an outside VIEW intent.
                Assert.Contains("(opens outside app: android.intent.action.VIEW " + help + ")", _app.Input("menu menu_open"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DEVICE_HOSTS", hosts);
                _app.Home();
            }
        }

        [Fact]
        public void PrivacyLinkToAnUnreachableHostSaysSoAndStays()
        {
            _app.Home();
            _app.Input("tap btnSettings");

            // No host mapping is added here, so the link cannot be reached and the app stays on
            // Profile.
            var screen = _app.Input("tap btnPrivacyPage");

            Assert.Contains("The external link is unreachable", screen);
            Assert.Contains("== Profile", screen);
        }

        [Fact]
        public void DeprecatedMessageShowsItsNoticeAndContinueGoesToWelcome()
        {
            var texts = _app.Data.Help["251"];
            // A non-empty DeprecatedMessage makes the app open on the Deprecated notice. It is
            // emptied again in finally.
            texts["DeprecatedMessage"] = "This version is out of date.";
            try
            {
                var home = _app.PrivateServiceHome();

                var screen = _app.Restart(home, "wait == Deprecated", "tap btnContinue");

                Assert.Contains("== Deprecated", screen);
                Assert.Contains("TextView \"This version is out of date.\"", screen);
                Assert.Contains("[btnContinue] Button \"Continue\"", screen);
                // "> tap btnContinue" is 17 characters, so adding 18 also skips the character
                // after it. TrimStart drops any further whitespace, so the next screen must begin
                // with Welcome.
                Assert.StartsWith("== Welcome", screen.Substring(screen.IndexOf("> tap btnContinue") + 18).TrimStart());
            }
            finally
            {
                texts["DeprecatedMessage"] = "";
            }
        }

        [Fact]
        public void EndOfLifeShowsTheMoreInfoLinkOnceAndKeepsIt()
        {
            var branding = _app.Data.Authority(251)["Branding"];
            // Setting SwitchOffVThree makes the app open on EndOfLife. It is set back to false in
            // finally.
            branding["SwitchOffVThree"] = true;
            try
            {
                var home = _app.PrivateServiceHome();

                var screen = _app.Restart(home, "wait == EndOfLife", "back", "menu menu_open");

                var link = (string)branding["AppSettings"]["MoreInfoLink"];
                Assert.Contains("== EndOfLife", screen);
                Assert.Contains("[webView] WebView " + link, screen);
                // Back must not leave EndOfLife for Welcome, so the page stays.
                Assert.DoesNotContain("== Welcome", screen.Substring(screen.IndexOf("== EndOfLife")));
                Assert.Contains("(opens outside app: android.intent.action.VIEW " + link + ")", screen);
            }
            finally
            {
                branding["SwitchOffVThree"] = false;
            }
        }

        [Fact]
        public void LocalAlertPushAsksThenOpensItsPage()
        {
            _app.Home();

            Assert.Contains("-- dialog: Road closed / High Street is closed on Sunday", _app.Input(LocalAlert));

            Assert.Contains("[webView] WebView https://www.example-borough.example/closures", _app.Input("tap Yes"));
            _app.Home();
        }

        [Fact]
        public void LocalAlertNotificationStartsTheClosedAppOnItsPage()
        {
            _app.Home();
            // Back from Welcome closes the app, so the push arrives as a notification.
            Assert.Contains("(app closed)", _app.Input("back"));

            Assert.Contains("-- notification: Riverside Report It: Road closed", _app.Input(LocalAlert));

            // Tapping the notification starts the app directly on the alert's page.
            var screen = _app.Input("tap Road closed");
            Assert.Contains("[webView] WebView https://www.example-borough.example/closures", screen);
            Assert.Contains("== Welcome", _app.Home());
        }

        private static string NewHome()
        {
            // Guid's "N" format gives 32 hex digits without hyphens. The path is unique, and the
            // folder is not created here.
            return Path.Combine(Path.GetTempPath(), "lcs-tests-" + Guid.NewGuid().ToString("N"));
        }
    }
}
