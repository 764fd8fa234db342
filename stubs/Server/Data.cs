// Stand-in for the server's reference data: authorities, categories, addresses, places, texts, feeds, clean-ups, adverts, assets and staff, read from Data/*.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace DradaTra.Server
{
    /// <summary>
    /// The small data files in Data/, with the look-ups the endpoints make in them.
    /// </summary>
    public class Data
    {
        /// <summary>Streets and assets within this distance of a position are "near" it.</summary>
        public const double NearMetres = 500;

        /// <summary>Reverse geocoding names the nearest street within this distance, else nothing.</summary>
        public const double ReverseGeocodeMetres = 2000;

        public Data(string folder)
        {
            JsonNode Load(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(folder, name + ".json")));
            List<JsonNode> List(string name) => Load(name).AsArray().ToList();

            Authorities = List("authorities");
            Categories = List("categories");
            CleanUps = List("cleanups");
            Addresses = List("addresses");
            Places = List("places");
            FeedCategories = List("feeds");
            Assets = List("assets");
            Staff = List("staff");
            Help = Load("help");
            Adverts = Load("adverts");
        }

        public List<JsonNode> Authorities { get; }
        public List<JsonNode> Categories { get; }
        public List<JsonNode> CleanUps { get; }
        public List<JsonNode> Addresses { get; }
        public List<JsonNode> Places { get; }
        public List<JsonNode> FeedCategories { get; }
        public List<JsonNode> Assets { get; }
        public List<JsonNode> Staff { get; }
        public JsonNode Help { get; }
        public JsonNode Adverts { get; }

        /// <summary>The authority whose circle holds the position (the nearest centre if several do), or null.</summary>
        public JsonNode AuthorityAt(double latitude, double longitude)
        {
            return Authorities
                .Select(a => (a, d: Geo.Metres(latitude, longitude, Lat(a), Lng(a))))
                .Where(x => x.d <= (double)x.a["RadiusKm"] * 1000)
                .OrderBy(x => x.d)
                .Select(x => x.a)
                .FirstOrDefault();
        }

        public JsonNode Authority(int id)
        {
            return Authorities.FirstOrDefault(a => (int)a["Id"] == id);
        }

        public IEnumerable<JsonNode> CategoriesOf(int authorityId)
        {
            return Categories.Where(c => c["AuthorityIds"].AsArray().Any(id => (int)id == authorityId));
        }

        /// <summary>Category or clean-up event name for a category id that a report uses.</summary>
        public string CategoryName(int id)
        {
            return (string)Categories.Concat(CleanUps).FirstOrDefault(c => (int)c["Id"] == id)?["Name"];
        }

        public JsonNode CleanUp(int authorityId, int id)
        {
            return CleanUps.FirstOrDefault(c => (int)c["AuthorityId"] == authorityId && (int)c["Id"] == id);
        }

        public JsonNode StaffMember(string email)
        {
            return Staff.FirstOrDefault(s => string.Equals((string)s["Email"], email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Streets within NearMetres, nearest first.</summary>
        public IEnumerable<JsonNode> StreetsNear(double latitude, double longitude)
        {
            return Near(Addresses, latitude, longitude, NearMetres);
        }

        public IEnumerable<JsonNode> StreetsIn(string postcode)
        {
            return Addresses.Where(a => Postcode((string)a["Postcode"]) == Postcode(postcode));
        }

        public IEnumerable<JsonNode> AssetsNear(double latitude, double longitude)
        {
            return Near(Assets, latitude, longitude, NearMetres);
        }

        /// <summary>"Street, Town Postcode" of the nearest street within ReverseGeocodeMetres, else empty.</summary>
        public string AddressAt(double latitude, double longitude)
        {
            var street = Near(Addresses, latitude, longitude, ReverseGeocodeMetres).FirstOrDefault();
            return street == null ? string.Empty : $"{street["Street"]}, {street["Town"]} {street["Postcode"]}";
        }

        /// <summary>
        /// A place, street or postcode named in the address (or whose name holds the address), the one
        /// nearest the given position when several match; null when none does.
        /// </summary>
        public JsonNode Geocode(string address, double latitude, double longitude)
        {
            var text = (address ?? string.Empty).Trim().ToLowerInvariant();
            if (text.Length == 0)
            {
                return null;
            }

            bool Matches(string name) => !string.IsNullOrEmpty(name)
                && (text.Contains(name.ToLowerInvariant()) || name.ToLowerInvariant().Contains(text));
            bool PostcodeIn(string postcode) => Postcode(text).Contains(Postcode(postcode));

            return Places.Where(p => Matches((string)p["Name"]))
                .Concat(Addresses.Where(a => Matches((string)a["Street"]) || PostcodeIn((string)a["Postcode"])))
                .OrderBy(n => Geo.Metres(latitude, longitude, Lat(n), Lng(n)))
                .FirstOrDefault();
        }

        public static double Lat(JsonNode node) => (double)node["Latitude"];

        public static double Lng(JsonNode node) => (double)node["Longitude"];

        private static IEnumerable<JsonNode> Near(IEnumerable<JsonNode> nodes, double latitude, double longitude, double metres)
        {
            return nodes.Select(n => (n, d: Geo.Metres(latitude, longitude, Lat(n), Lng(n))))
                .Where(x => x.d <= metres)
                .OrderBy(x => x.d)
                .Select(x => x.n);
        }

        private static string Postcode(string postcode)
        {
            return (postcode ?? string.Empty).Replace(" ", string.Empty).ToUpperInvariant();
        }
    }

    public static class Geo
    {
        /// <summary>Great-circle distance in metres (haversine).</summary>
        public static double Metres(double lat1, double lng1, double lat2, double lng2)
        {
            const double earthRadius = 6371000;
            double Rad(double degrees) => degrees * Math.PI / 180;
            var dLat = Rad(lat2 - lat1);
            var dLng = Rad(lng2 - lng1);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * earthRadius * Math.Asin(Math.Min(1, Math.Sqrt(a)));
        }
    }
}
