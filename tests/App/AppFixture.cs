using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DradaTra.Device;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.Mobile.Core.Resources;
using DradaTra.Mobile.Core.ViewModels;
using DradaTra.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Location;
using SkiaSharp;
using Xunit;

namespace DradaTra.Tests.App
{
    /// <summary>
    /// The server stand-in on a free loopback port and the app started once on the device
    /// stand-in (Android starts an app once per process), driven from the device's own main
    /// thread.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private readonly WebApplication _server;

        public AppFixture()
        {
            _server = DradaTra.Server.Program.Create(new[] { "--port", "0" });
            _server.StartAsync().GetAwaiter().GetResult();
            ServerUrl = _server.Urls.First() + "/";
            Environment.SetEnvironmentVariable("DEVICE_HOSTS", $"cleanups.reportapp.example={ServerUrl};databaseparser.example={ServerUrl}");
            HomeFolder = Path.Combine(Path.GetTempPath(), "lcs-tests-" + Guid.NewGuid().ToString("N"));
            new Thread(() =>
            {
                foreach (var work in _work.GetConsumingEnumerable())
                {
                    work();
                }
            }) { IsBackground = true }.Start();
            Run(() =>
            {
                Phone = new Phone(HomeFolder);
                Phone.Start();
                return StartScreen = Phone.Screen();
            });
        }

        public string ServerUrl { get; }
        public string HomeFolder { get; }
        public Phone Phone { get; private set; }
        public string StartScreen { get; private set; }
        public Store Store => _server.Services.GetRequiredService<Store>();

        /// <summary>Types one line on the device and returns the screen it then shows.</summary>
        public string Input(string line)
        {
            return Run(() =>
            {
                Phone.Input(line);
                return Phone.Screen();
            });
        }

        /// <summary>Presses back until the Welcome screen is on top.</summary>
        public string Home()
        {
            return Run(() =>
            {
                while (Phone.Dialog != null || Phone.Top?.GetType().Name != "Welcome")
                {
                    Phone.Input("back");
                }
                return Phone.Screen();
            });
        }

        /// <summary>Points the app at the server stand-in through its own settings screen.</summary>
        public void UsePrivateService()
        {
            Input("tap btnSettings");
            Input("text txtServiceAddress " + ServerUrl);
            if (Run(() => Phone.Screen()).Contains("[tglPrivateService] ToggleButton off"))
            {
                Input("tap tglPrivateService");
            }
            // The restart loads categories, help texts and adverts in the background.
            WaitUntil(() => Mvx.Resolve<ICategoryService>().AllCategories?.Any() == true
                && Mvx.Resolve<ISupportMessages>().ProfilePageText != AppStrings.ProfilePageDefaultText
                && Mvx.Resolve<IAdvertService>().GetAdvert(typeof(WelcomeViewModel)) != null);
            Home();
        }

        /// <summary>Validates the account's e-mail address, opening its confirmation link.</summary>
        public void ValidateAccount(string email)
        {
            UsePrivateService();
            Input("tap btnSettings");
            Input("text txtEmail " + email);
            Input("tap btnValidate");
            // The validation e-mail comes once the server has the request, as a person waits for it;
            // Validate is enabled again once the app has the reply.
            WaitFor("[btnValidate] Button \"Confirm");
            Open($"{ServerUrl}confirm?email={Uri.EscapeDataString(email)}&token={Store.Profile(email).Token}");
            Input("tap btnValidate");
            WaitFor("\"Confirmed\"");
            Home();
        }

        /// <summary>A report that another device sent to the server.</summary>
        public void ReportSentElsewhere(string email, string assignedTo = null)
        {
            var json = $"{{\"CategoryId\":4,\"DateTimeRecorded\":\"{DateTime.UtcNow:s}\",\"Description\":\"Deep pothole\",\"Latitude\":51.4921,\"Longitude\":-0.2249,\"StatusId\":1,\"Email\":\"{email}\",\"AssignedTo\":\"{assignedTo}\"}}";
            using (var client = new HttpClient())
            {
                client.PostAsync(ServerUrl + "v2/reports", new StringContent(json, System.Text.Encoding.UTF8, "application/json")).GetAwaiter().GetResult().EnsureSuccessStatusCode();
            }
        }

        /// <summary>Lets the app run, as a person waits, until the condition holds or 20 s pass.</summary>
        public bool WaitUntil(Func<bool> condition)
        {
            return Run(() =>
            {
                var end = DateTime.UtcNow.AddSeconds(20);
                while (!condition() && DateTime.UtcNow < end)
                {
                    Android.OS.Looper.MainLooper.RunPending();
                    Thread.Sleep(50);
                }
                return condition();
            });
        }

        /// <summary>Lets the app run until the screen shows the text, or 20 s pass; returns the screen.</summary>
        public string WaitFor(string text)
        {
            WaitUntil(() => Phone.Screen().Contains(text));
            return Run(() => Phone.Screen());
        }

        /// <summary>A new home folder whose app was pointed at the server once, so its next start loads from it.</summary>
        public string PrivateServiceHome()
        {
            var home = Path.Combine(Path.GetTempPath(), "lcs-tests-" + Guid.NewGuid().ToString("N"));
            Restart(home, "tap btnSettings", "text txtServiceAddress " + ServerUrl, "tap tglPrivateService", "back");
            return home;
        }

        /// <summary>A plain PNG picture of the size in the folder, for the device's pick.</summary>
        public string Picture(string folder, int width = 64, int height = 48)
        {
            var path = Path.Combine(folder, $"picture-{width}x{height}.png");
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(SKColors.Gray);
                File.WriteAllBytes(path, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }
            return path;
        }

        /// <summary>Opens a link as a person would in a browser.</summary>
        public string Open(string url)
        {
            using (var client = new HttpClient())
            {
                return client.GetStringAsync(url).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Starts the app again as a new device process (the app was closed and opened again) on the
        /// home folder (default this app's), types the lines, and returns all that the device printed.
        /// A line "wait &lt;text&gt;" types blank lines, as a person waits, until the device shows the text
        /// (or 20 s pass): the device runs the app only while it takes input. "wait &lt;text&gt; | back |
        /// tap btnSettings" also types those lines each time, to look at the screen again.
        /// </summary>
        public string Restart(string home, params string[] lines)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            foreach (var arg in new[] { typeof(DradaTra.Device.Program).Assembly.Location, "--home", home ?? HomeFolder })
            {
                start.ArgumentList.Add(arg);
            }
            using (var device = Process.Start(start))
            {
                var error = device.StandardError.ReadToEndAsync();
                var output = new StringBuilder();
                var reading = Task.Run(() =>
                {
                    var buffer = new char[4096];
                    int read;
                    while ((read = device.StandardOutput.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        lock (output) { output.Append(buffer, 0, read); }
                    }
                });
                var typed = 0;
                foreach (var line in lines.Concat(new[] { "quit" }))
                {
                    if (line.StartsWith("wait "))
                    {
                        var parts = line.Substring(5).Split(" | ");
                        WaitFor(device, output, ref typed, parts[0], parts.Skip(1).ToArray());
                        continue;
                    }
                    device.StandardInput.WriteLine(line);
                    typed++;
                }
                device.StandardInput.Close();
                if (!device.WaitForExit(120000))
                {
                    device.Kill(true);
                }
                reading.Wait();
                return output + error.GetAwaiter().GetResult();
            }
        }

        /// <summary>Types a blank line (after the lines again, from the second time) until the screen printed last shows the text, or 20 s pass.</summary>
        private static void WaitFor(Process device, StringBuilder output, ref int typed, string text, string[] again)
        {
            var end = DateTime.UtcNow.AddSeconds(20);
            for (var round = 0; DateTime.UtcNow < end; round++)
            {
                foreach (var line in (round == 0 ? new string[0] : again).Append(string.Empty))
                {
                    device.StandardInput.WriteLine(line);
                    typed++;
                }
                // Each line typed is echoed ("> line") once the screens before it are printed.
                string printed;
                do
                {
                    Thread.Sleep(50);
                    lock (output) { printed = output.ToString(); }
                }
                while (printed.Split("\n> ").Length - 1 < typed && DateTime.UtcNow < end);
                var last = printed.LastIndexOf("\n> ");
                var before = last > 0 ? printed.LastIndexOf("\n> ", last - 1) : -1;
                if (last >= 0 && printed.Substring(before + 1, last - before).Contains(text))
                {
                    return;
                }
            }
        }

        /// <summary>Runs the work on the device's main thread and returns its result.</summary>
        public T Run<T>(Func<T> work)
        {
            T result = default(T);
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try { result = work(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
            return result;
        }

        public void Dispose()
        {
            _work.CompleteAdding();
            _server.StopAsync().GetAwaiter().GetResult();
            try { Directory.Delete(HomeFolder, true); } catch (IOException) { }
        }

        /// <summary>
        /// Changes the app's own configuration, as another council's build sets it, then shows the
        /// first screen again through the app's start so that it reads it; returns that screen.
        /// </summary>
        public string Configure(Action<IConfiguration> change)
        {
            return Run(() =>
            {
                change(Mvx.Resolve<IConfiguration>());
                Mvx.Resolve<IMvxAppStart>().Start();
                Phone.Pump();
                return Phone.Screen();
            });
        }

        /// <summary>The server stand-in's data files as it loaded them; a test that changes them restores them.</summary>
        public Data Data => _server.Services.GetRequiredService<Data>();

        /// <summary>
        /// Lets the app run until its published reports are those the server holds for the address
        /// (an account validated before leaves its own listed until the answer comes); returns the screen.
        /// </summary>
        public string WaitForPublishedReports(string email)
        {
            var ids = Store.Reports(r => r.Sent.Email == email).Select(r => r.Id).OrderBy(id => id).ToList();
            WaitUntil(() => Mvx.Resolve<IPublishedReportsService>().PublishedReports.Select(r => r.Id).OrderBy(id => id).SequenceEqual(ids));
            return Input(string.Empty);
        }

        /// <summary>From Welcome through the location step (a fix where the server's data have categories) to the photo step; returns its screen.</summary>
        public string ToPhoto()
        {
            Input("tap btnBegin");
            Fix("gps 51.492273 -0.225623");
            return Input("tap btnNext");
        }

        /// <summary>From Welcome through the location and photo steps (with a picture in the folder, or none) to the details step.</summary>
        public void ToDetails(string folder, bool withPicture)
        {
            Assert.Contains("== Photo", ToPhoto());
            if (withPicture)
            {
                Input("tap btnChoosePicture");
                Input("pick " + Picture(folder));
            }
            Input("tap btnNext");
            // The place's categories come in the background; until then the step stays.
            WaitFor("Choose the type of problem");
        }

        /// <summary>Types a "gps" line once the app listens for a fix (the first time, it asks for the permission first); returns the screen.</summary>
        public string Fix(string line)
        {
            WaitUntil(() => Mvx.Resolve<IMvxLocationWatcher>().Started);
            return Input(line);
        }
    }

    [CollectionDefinition("App")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
