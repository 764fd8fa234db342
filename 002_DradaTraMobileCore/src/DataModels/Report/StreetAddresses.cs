/*
 * Decimal coordinates paired with an array of street address strings.
 */
namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class StreetAddresses
    {
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public string[] Addresses { get; set; }
    }
}
