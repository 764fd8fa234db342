// Stand-in for the app's HTTP server and the outside hosts it names (clean-up texts and images, the old-database parser), on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DradaTra.Server
{
    /// <summary>
    /// Serves the requests of docs/server-contract.md. Start with "--port N" (default 5080) and
    /// "--data DIR" (default: Data beside the executable); port 0 picks a free port (see app.Urls).
    /// </summary>
    public static class Program
    {
        /// <summary>Nearby reports lie within this distance of the asked position.</summary>
        public const double NearbyMetres = 1000;

        /// <summary>Namespace of the XML replies' elements (the core's Constants.LCSNameSpace).</summary>
        public static readonly XNamespace Ns = "http://schemas.datacontract.org/2004/07/LCS";

        private static readonly XNamespace SerializationNs = "http://schemas.microsoft.com/2003/10/Serialization/";

        /// <summary>A blank (white) 1x1 PNG, for art that the server has none of.</summary>
        private static readonly byte[] Blank = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4//8/AAX+Av4N70a4AAAAAElFTkSuQmCC");

        private static readonly string[] ProfileFlags =
        {
            "CanAssignFromDevice", "CanBeAssignedTo", "CanCloseReports", "CanMarkReportUnjustified", "CanSeeUnapprovedReports", "CanViewAssignedToMe"
        };

        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        public static WebApplication Create(string[] args)
        {
            var port = 5080;
            var folder = Path.Combine(AppContext.BaseDirectory, "Data");
            for (var i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[++i], CultureInfo.InvariantCulture);
                }
                else if (args[i] == "--data")
                {
                    folder = args[++i];
                }
            }

            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port));
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var data = new Data(folder);
            builder.Services.AddSingleton(data);
            builder.Services.AddSingleton(new Store(data));

            var app = builder.Build();
            MapReports(app);
            MapVideos(app);
            MapPlaces(app);
            MapProfiles(app);
            MapInformation(app);
            MapOutsideHosts(app);
            return app;
        }

        #region Reports

        private static void MapReports(WebApplication app)
        {
            app.MapPost("/v2/reports", (ReportIn sent, Store store) =>
            {
                var report = store.Save(sent);
                return report == null ? Results.NotFound() : Results.Json(new { report.Id, Href = (string)null });
            });

            app.MapGet("/v2/reports/published", (HttpContext c, Store store, Data data) =>
            {
                var email = S(c, "email");
                var days = (int)D(c, "days");
                return Reports(c, store, data, r => Same(r.Sent.Email, email) && Within(r, days));
            });

            app.MapGet("/v2/reports/nearby", (HttpContext c, Store store, Data data) =>
            {
                double latitude = D(c, "latitude"), longitude = D(c, "longitude");
                var days = (int)D(c, "days");
                var excludeUnapproved = B(c, "excludeUnapproved");
                var authorityId = S(c, "authorityid");
                return Reports(c, store, data, r => Geo.Metres(latitude, longitude, r.Sent.Latitude, r.Sent.Longitude) <= NearbyMetres
                    && Within(r, days)
                    && (!excludeUnapproved || store.IsValidated(r.Sent.Email))
                    && (authorityId.Length == 0 || r.AuthorityId?.ToString(CultureInfo.InvariantCulture) == authorityId));
            });

            app.MapGet("/v2/reports/assigned", (HttpContext c, Store store, Data data) =>
                Reports(c, store, data, r => Same(r.AssignedTo, S(c, "email"))));

            app.MapGet("/v2/categories/{id:int}/reports", (int id, HttpContext c, Store store, Data data) =>
                Reports(c, store, data, r => r.Sent.CategoryId == id));

            app.MapGet("/v1/reports/{id:guid}/nudge", (Guid id, HttpContext c, Store store) =>
                Results.Json(store.AddNudge(id, S(c, "comment"))));

            // Report images; the ?w=&h= the app adds are ignored.
            app.MapGet("/images/{id:guid}/{n:int}", (Guid id, int n, Store store) =>
            {
                var image = store.Image(id, n);
                return image == null ? Results.NotFound() : Results.Bytes(image, ImageType(image));
            });

            app.MapGet("/images/blank.png", () => Results.Bytes(Blank, "image/png"));
        }

        private static IResult Reports(HttpContext c, Store store, Data data, Func<Report, bool> filter)
        {
            var root = Root(c);
            return Results.Json(store.Reports(filter).OrderByDescending(r => r.Sent.DateTimeRecorded).Select(r => ApiReport(r, root, store, data)).ToList());
        }

        private static object ApiReport(Report r, string root, Store store, Data data)
        {
            object Image(int i) => new { Id = r.ImageIds[i], Href = $"{root}images/{r.Id}/{i}" };
            var images = r.ImageIndexes.Count > 0
                ? r.ImageIndexes.Select(Image).ToList()
                : new List<object> { new { Id = Guid.Empty, Href = root + "images/blank.png" } };
            return new
            {
                r.Id,
                Images = images,
                r.Address,
                r.Sent.Description,
                r.Sent.DateTimeRecorded,
                r.StatusId,
                r.Sent.CategoryId,
                CategoryName = data.CategoryName(r.Sent.CategoryId),
                r.Completed,
                r.Sent.Latitude,
                r.Sent.Longitude,
                History = r.History.Select(h => new
                {
                    h.Sent.DateTimeRecorded,
                    h.Sent.Description,
                    h.Sent.Latitude,
                    h.Sent.Longitude,
                    IsApproved = store.IsValidated(h.Sent.Email),
                    RaisedByReporter = Same(h.Sent.Email, r.Sent.Email),
                    ReporterWorksForLa = data.StaffMember(h.Sent.Email) != null,
                    Images = h.ImageIndexes.Select(Image).ToList()
                }).ToList()
            };
        }

        private static bool Within(Report r, int days)
        {
            var recorded = r.Sent.DateTimeRecorded.Kind == DateTimeKind.Local ? r.Sent.DateTimeRecorded.ToUniversalTime() : r.Sent.DateTimeRecorded;
            return days <= 0 || recorded >= DateTime.UtcNow.AddDays(-days);
        }

        #endregion

        #region Videos

        private static void MapVideos(WebApplication app)
        {
            app.MapPost("/v2/videos", (VideoIn info, Store store) =>
            {
                var video = store.CreateVideo(info.Filename, info.ContentType, info.BlobLength, info.TotalBlobs, info.Size);
                return Results.Json(new { video.Id, video.Filename, video.ContentType, video.BlobLength, video.TotalBlobs, video.Size });
            });

            app.MapPost("/v2/videos/{id:guid}/blobs/{index:int}", async (Guid id, int index, HttpRequest request, Store store) =>
            {
                var blob = await ReadUpload(request);
                return blob != null && store.AddBlob(id, index, blob) ? Results.Json(true) : Results.NotFound();
            });

            app.MapPost("/v2/videos/{id:guid}/complete", (Guid id, HttpContext c, Store store) =>
            {
                var video = store.Complete(id, out var missing);
                var done = video != null && missing.Length == 0;
                return Results.Json(new
                {
                    VideoId = id,
                    Success = done,
                    MissingBlobs = missing,
                    EncodedBlobEndpoint = done ? $"{Root(c)}videos/{id}" : null,
                    EncodedMimeType = done ? MimeType(video) : null
                });
            });

            app.MapGet("/videos/{id:guid}", (Guid id, Store store) =>
            {
                var video = store.CompletedVideo(id);
                return video == null ? Results.NotFound() : Results.Bytes(video.Content, MimeType(video));
            });
        }

        /// <summary>The first file part of a multipart body, or the whole body otherwise.</summary>
        private static async Task<byte[]> ReadUpload(HttpRequest request)
        {
            var buffer = new MemoryStream();
            if (request.HasFormContentType)
            {
                var form = await request.ReadFormAsync();
                if (form.Files.Count == 0)
                {
                    return null;
                }

                await form.Files[0].CopyToAsync(buffer);
            }
            else
            {
                await request.Body.CopyToAsync(buffer);
            }

            return buffer.ToArray();
        }

        private static string MimeType(Video video)
        {
            if (!string.IsNullOrEmpty(video.ContentType))
            {
                return video.ContentType;
            }

            switch (Path.GetExtension(video.Filename ?? string.Empty).ToLowerInvariant())
            {
                case ".mp4":
                    return "video/mp4";
                case ".3gp":
                    return "video/3gpp";
                default:
                    return "application/octet-stream";
            }
        }

        #endregion

        #region Authorities, categories, addresses and places

        private static void MapPlaces(WebApplication app)
        {
            app.MapGet("/v2/categories", (HttpContext c, Data data) =>
            {
                double latitude = D(c, "latitude"), longitude = D(c, "longitude");
                var authority = data.AuthorityAt(latitude, longitude);
                return Results.Json(new
                {
                    Location = new { Latitude = latitude, Longitude = longitude, Address = data.AddressAt(latitude, longitude) },
                    Authority = authority == null ? null : new { Id = (int)authority["Id"], Name = (string)authority["Name"] },
                    Categories = authority == null ? new List<JsonNode>() : data.CategoriesOf((int)authority["Id"]).Select(Without("AuthorityIds")).ToList()
                });
            });

            // Every category id that reports use: the categories and the clean-up events.
            app.MapGet("/v1/categories", (Data data) => Results.Json(
                data.Categories.Select(k => new
                {
                    CategoryId = (int)k["Id"],
                    CategoryName = (string)k["Name"],
                    PositiveCategory = (bool)k["Positive"],
                    Description = (string)k["Description"],
                    CategoryGroup = (string)k["CategoryGroups"][0]["Name"],
                    Questions = k["Questions"]
                }).Concat(data.CleanUps.Select(e => new
                {
                    CategoryId = (int)e["Id"],
                    CategoryName = (string)e["Name"],
                    PositiveCategory = true,
                    Description = (string)e["Description"],
                    CategoryGroup = "Community clean-ups",
                    Questions = (JsonNode)new JsonArray()
                })).ToList()));

            // An authority's clean-up events, as categories: Name = title, Description = date.
            app.MapGet("/v2/authorities/{id:int}/categories", (int id, Data data) => Results.Json(
                data.CleanUps.Where(e => (int)e["AuthorityId"] == id).Select((e, i) => new
                {
                    Id = (int)e["Id"],
                    Name = (string)e["Name"],
                    Positive = true,
                    Description = (string)e["Description"],
                    Order = i + 1,
                    CategoryGroups = new object[0],
                    Questions = new object[0]
                }).ToList()));

            app.MapGet("/v2/authorities/{id:int}/branding", (int id, Data data) =>
            {
                var branding = data.Authority(id)?["Branding"];
                return branding == null ? Results.NotFound() : Results.Json(branding);
            });

            app.MapGet("/v2/addresses", (HttpContext c, Data data) =>
            {
                var postcode = S(c, "postcode");
                double latitude = D(c, "latitude"), longitude = D(c, "longitude");
                var streets = (postcode.Length > 0 ? data.StreetsIn(postcode) : data.StreetsNear(latitude, longitude)).ToList();
                if (postcode.Length > 0 && streets.Count > 0)
                {
                    latitude = Data.Lat(streets[0]);
                    longitude = Data.Lng(streets[0]);
                }

                return Results.Json(new
                {
                    Latitude = latitude,
                    Longitude = longitude,
                    Addresses = streets.Select(a => $"{a["Street"]}, {a["Town"]}").Distinct().ToArray()
                });
            });

            app.MapGet("/v2/assets", (HttpContext c, Data data) =>
            {
                var root = Root(c);
                return Results.Json(data.AssetsNear(D(c, "latitude"), D(c, "longitude"))
                    .Select(a => Absolute(a, "ImageUrl", root)).ToList());
            });

            app.MapGet("/MobileService.svc/LocalAuthority", (HttpContext c, Data data) =>
            {
                var authority = data.AuthorityAt(D(c, "latitude"), D(c, "longitude"));
                return Xml(new XElement(Ns + "ArrayOfLocalAuthority", authority == null ? null : new XElement(Ns + "LocalAuthority",
                    new XElement(Ns + "LocalAuthorityId", (int)authority["Id"]),
                    new XElement(Ns + "Name", (string)authority["Name"]))));
            });

            app.MapGet("/MobileService.svc/Geocode", (HttpContext c, Data data) =>
            {
                var place = data.Geocode(S(c, "address"), D(c, "latitude"), D(c, "longitude"));
                return place == null
                    ? Results.NotFound()
                    : Xml(new XElement(SerializationNs + "string", string.Format(CultureInfo.InvariantCulture, "{0},{1}", Data.Lat(place), Data.Lng(place))));
            });

            app.MapGet("/MobileService.svc/ReverseGeocode", (HttpContext c, Data data) =>
                Xml(new XElement(SerializationNs + "string", data.AddressAt(D(c, "latitude"), D(c, "longitude")))));
        }

        #endregion

        #region Profiles

        private static void MapProfiles(WebApplication app)
        {
            app.MapGet("/MobileService.svc/Profile", (HttpContext c, Store store, Data data) =>
            {
                var email = S(c, "email");
                if (email.Length == 0)
                {
                    return Results.BadRequest();
                }

                // ESendValidationEmail: AlwaysSend = 1, DontSend = 2, UseFallback = 3 (the server's own
                // default, which is to send while the address is unconfirmed).
                var send = S(c, "sendValidationEmail");
                string message;
                Profile profile;
                if (send != "DontSend" && send != "2")
                {
                    profile = store.RequestValidation(email);
                    if (!profile.Validated)
                    {
                        Console.Out.WriteLine($"Confirm {email}: {Root(c)}confirm?email={Uri.EscapeDataString(email)}&token={profile.Token}");
                        Console.Out.Flush();
                    }

                    message = $"A confirmation link has been sent to {email}. Open it to confirm your address.";
                }
                else
                {
                    profile = store.Profile(email);
                    message = profile == null ? $"No profile is held for {email}." : $"{email} has not been confirmed yet.";
                }

                var staff = data.StaffMember(email);
                var validated = profile?.Validated == true;
                return Xml(new XElement(Ns + "Profile",
                    new XElement(Ns + "Email", email),
                    new XElement(Ns + "Validated", validated),
                    new XElement(Ns + "EmailNotify", profile?.EmailNotify == true),
                    new XElement(Ns + "SMSNotify", profile?.SmsNotify == true),
                    new XElement(Ns + "Mobile", profile?.Mobile ?? string.Empty),
                    ProfileFlags.Select(f => new XElement(Ns + f, (bool?)staff?[f] == true)),
                    new XElement(Ns + "Messages", validated ? string.Empty : message)));
            });

            app.MapGet("/confirm", (HttpContext c, Store store) =>
            {
                var email = S(c, "email");
                return store.Confirm(email, S(c, "token"))
                    ? Results.Text($"{email} is confirmed.")
                    : Results.Text("This confirmation link is not valid.", statusCode: 400);
            });

            app.MapPost("/MobileService.svc/Profile/Save", (HttpContext c, Store store) =>
            {
                var email = S(c, "email");
                if (email.Length == 0)
                {
                    return Results.BadRequest();
                }

                store.SavePreferences(email, B(c, "emailNotify"), B(c, "smsNotify"), S(c, "mobile"));
                return Results.Ok();
            });

            // Confirms the device of an address confirmed before (old-database migration).
            app.MapPost("/v2/c63bb886-f7c3-4650-842f-b50e536127e1", (DeviceIn device, Store store) =>
                store.ConfirmDevice(device.Email, device.DeviceUuid) ? Results.Ok() : Results.NotFound());
        }

        #endregion

        #region Texts, branding, feeds, clean-ups and adverts

        private static void MapInformation(WebApplication app)
        {
            app.MapGet("/MobileService.svc/HelpText", (HttpContext c, Data data) =>
            {
                var texts = (data.Help[S(c, "authorityId")] ?? data.Help["Default"]).AsObject();
                return Xml(new XElement(Ns + "SupportMessages", texts.Select(t => new XElement(Ns + t.Key, (string)t.Value))));
            });

            app.MapGet("/localinfo/feedcategories", (HttpContext c, Data data) =>
            {
                List<JsonNode> Of(int authorityId) => data.FeedCategories.Where(f => (int)f["AuthorityId"] == authorityId).ToList();

                var authorityId = (int)D(c, "authorityid");
                var categories = authorityId > 0 ? Of(authorityId) : new List<JsonNode>();
                var fromPosition = data.AuthorityAt(D(c, "latitude"), D(c, "longitude"));
                if (categories.Count == 0 && (authorityId <= 0 || B(c, "fallback")) && fromPosition != null)
                {
                    categories = Of((int)fromPosition["Id"]);
                }

                return Results.Json(categories.Select(f =>
                {
                    var category = f.DeepClone();
                    foreach (var feed in category["Feeds"].AsArray())
                    {
                        feed["Href"] = FeedHref(feed);
                    }

                    return category;
                }).ToList());
            });

            app.MapGet("/localinfo/feeds/{id:guid}", (Guid id, Data data) =>
            {
                var feed = data.FeedCategories.SelectMany(f => f["Feeds"].AsArray()).FirstOrDefault(f => (Guid)f["Id"] == id)?.DeepClone();
                if (feed == null)
                {
                    return Results.NotFound();
                }

                feed["Href"] = FeedHref(feed);
                return Results.Json(feed);
            });

            app.MapGet("/v2/adverts", (HttpContext c, Data data) =>
            {
                var adverts = data.Adverts.DeepClone();
                var list = adverts["MobileAppAdverts"].AsArray();
                for (var i = 0; i < list.Count; i++)
                {
                    list[i] = Absolute(list[i], "ImageEndpoint", Root(c));
                }

                return Results.Json(adverts);
            });

            app.MapPost("/v2/adverts/{id:int}/shown", (int id, Store store) => Advert(id, "shown", store));
            app.MapPost("/v2/adverts/{id:int}/clicked", (int id, Store store) => Advert(id, "clicked", store));
        }

        private static IResult Advert(int id, string action, Store store)
        {
            store.AddAdvertEvent(id, action);
            return Results.Ok();
        }

        private static string FeedHref(JsonNode feed)
        {
            return "localinfo/feeds/" + (string)feed["Id"];
        }

        #endregion

        #region Outside hosts

        private static void MapOutsideHosts(WebApplication app)
        {
            app.MapGet("/cleanup/{authorityId:int}/{id:int}/description", (int authorityId, int id, Data data) =>
            {
                var cleanUp = data.CleanUp(authorityId, id);
                return cleanUp == null ? Results.NotFound() : Results.Text((string)cleanUp["Text"]);
            });

            // The app shows this URL as the event's picture; the events have no art, so it is blank.
            app.MapGet("/cleanup/{authorityId:int}/{id:int}/image", (int authorityId, int id, Data data) =>
                data.CleanUp(authorityId, id) == null ? Results.NotFound() : Results.Bytes(Blank, "image/png"));

            // Old-database parser. The body must be an SQLite file; the user's address is the first
            // text value in its tables that is an e-mail address, and Confirmed says whether this
            // server holds that address as confirmed.
            app.MapPost("/api/database", async (HttpRequest request, Store store) =>
            {
                var buffer = new MemoryStream();
                await request.Body.CopyToAsync(buffer);
                string email;
                try
                {
                    email = OldDatabaseEmail(buffer.ToArray());
                }
                catch (SQLite.SQLiteException)
                {
                    return Results.Text("Not an SQLite database.", statusCode: 400);
                }

                return email != null
                    ? Results.Json(new { EmailAddress = email, Confirmed = store.IsValidated(email) })
                    : Results.Text("No e-mail address in the database.", statusCode: 404);
            });
        }

        #endregion

        #region Helpers

        /// <summary>The first text value in the SQLite file's tables that is an e-mail address, or null.</summary>
        private static string OldDatabaseEmail(byte[] file)
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(path, file);
                using (var db = new SQLite.SQLiteConnection(path, SQLite.SQLiteOpenFlags.ReadOnly))
                {
                    foreach (var table in db.QueryScalars<string>("select name from sqlite_master where type = 'table'"))
                    {
                        foreach (var column in db.GetTableInfo(table))
                        {
                            var email = db.QueryScalars<string>($"select \"{column.Name}\" from \"{table}\" where typeof(\"{column.Name}\") = 'text'")
                                .FirstOrDefault(v => Regex.IsMatch(v, @"^[A-Za-z0-9._%+-]+@[A-Za-z0-9-]+(\.[A-Za-z0-9-]+)*\.[A-Za-z]{2,}$"));
                            if (email != null)
                            {
                                return email;
                            }
                        }
                    }
                }

                return null;
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static string Root(HttpContext c)
        {
            return $"{c.Request.Scheme}://{c.Request.Host}/";
        }

        private static string S(HttpContext c, string key)
        {
            return c.Request.Query[key].ToString();
        }

        private static double D(HttpContext c, string key)
        {
            return double.TryParse(S(c, key), NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;
        }

        private static bool B(HttpContext c, string key)
        {
            return bool.TryParse(S(c, key), out var value) && value;
        }

        private static bool Same(string a, string b)
        {
            return !string.IsNullOrEmpty(a) && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static IResult Xml(XElement root)
        {
            return Results.Text(root.ToString(SaveOptions.DisableFormatting), "application/xml", Encoding.UTF8);
        }

        private static Func<JsonNode, JsonNode> Without(string property)
        {
            return node =>
            {
                var copy = node.DeepClone();
                copy.AsObject().Remove(property);
                return copy;
            };
        }

        /// <summary>A copy of the node whose relative URL property is made absolute on this server.</summary>
        private static JsonNode Absolute(JsonNode node, string property, string root)
        {
            var copy = node.DeepClone();
            var url = (string)copy[property] ?? string.Empty;
            copy[property] = url.StartsWith("http", StringComparison.Ordinal) ? url : root + url;
            return copy;
        }

        private static string ImageType(byte[] image)
        {
            if (image.Length > 3 && image[0] == 0xFF && image[1] == 0xD8)
            {
                return "image/jpeg";
            }

            return image.Length > 3 && image[0] == 0x89 && image[1] == 'P' ? "image/png" : "application/octet-stream";
        }

        #endregion
    }

    public class VideoIn
    {
        public string Filename { get; set; }
        public string ContentType { get; set; }
        public int BlobLength { get; set; }
        public int TotalBlobs { get; set; }
        public int Size { get; set; }
    }

    public class DeviceIn
    {
        public string Email { get; set; }
        public string DeviceUuid { get; set; }
    }
}
