/*
 * Checks what a first start does with a database left by an earlier install. FirstStart creates a
 * temporary home with a Documents folder and lets the test place files there. It maps the parser
 * host to the test server through DEVICE_HOSTS, then restarts the app in that home and returns the
 * screens. Its finally block restores the variable and deletes the home, even when the restart
 * fails.
 */
using System;
using System.IO;
using SQLite;
using Xunit;

namespace DradaTra.Tests.App
{
    [Collection("App")]
    public class PreviousDatabaseTests
    {
        private readonly AppFixture _app;

        public PreviousDatabaseTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void FirstStartTakesOverTheOldDatabasesConfirmedAddress()
        {
            const string email = "old.user@example.com";
            // The server must already have this address confirmed for the settings button to read
            // "Confirmed".
            _app.Store.Confirm(email, _app.Store.RequestValidation(email).Token);

            // Commands within one line are separated by "|"; reopening settings after the wait
            // shows the confirmed state.
            var screens = FirstStart(home => CreateOldDatabase(Path.Combine(home, "LCS_DB"), email), "tap btnSettings", "wait \"Confirmed\" | back | tap btnSettings");

            Assert.Contains("[txtEmail] EditText \"old.user@example.com\"", screens);
            Assert.Contains("[btnValidate] Button \"Confirmed\"", screens);
            Assert.NotEmpty(_app.Store.Profile(email).Devices);
        }

        [Fact]
        public void FirstStartWithAnUnreadableOldDatabaseSaysSoAndShowsWelcome()
        {
            var screens = FirstStart(home => File.WriteAllText(Path.Combine(home, "LCS_DB"), "not a database"));

            Assert.Contains("== Welcome", screens);
            Assert.Contains("toast: Your saved data could not be upgraded.", screens);
        }

        /// <summary>
        /// A first start, in a new device process, of a phone whose private files the action fills,
        /// with the app's service and the parser host routed to the server; returns the screens.
        /// </summary>
        private string FirstStart(Action<string> files, params string[] lines)
        {
            var home = Path.Combine(Path.GetTempPath(), "lcs-tests-" + Guid.NewGuid().ToString("N"));
            // The previous value is kept so the finally block can restore it, including when it
            // was unset.
            var hosts = Environment.GetEnvironmentVariable("DEVICE_HOSTS");
            try
            {
                files(Directory.CreateDirectory(Path.Combine(home, "Documents")).FullName);
                // The server mapping is placed before the existing entries, which follow the
                // semicolon.
                Environment.SetEnvironmentVariable("DEVICE_HOSTS", $"api.reportapp.example={_app.ServerUrl};{hosts}");
                return _app.Restart(home, lines);
            }
            finally
            {
                Environment.SetEnvironmentVariable("DEVICE_HOSTS", hosts);
                Directory.Delete(home, true);
            }
        }

        private static void CreateOldDatabase(string path, string email)
        {
            using (var db = new SQLiteConnection(path))
            {
                db.Execute("create table Account (Id integer primary key, Email text)");
                db.Execute("insert into Account (Email) values (?)", email);
            }
        }
    }
}
