/*
 * Turns plain address strings into numbered Choice items and keeps an optional postcode alongside
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using DradaTra.Mobile.Core.Utility;

namespace DradaTra.Mobile.Core.DataModels.Report
{
    public class AddressesWrapper
    {
        public AddressesWrapper(IEnumerable<string> addresses, string postcode = null)
        {
            // Null addresses give an empty list. Select's indexed overload numbers the items from
            // one, so the third address gets Id and Order 3.
            Addresses = (addresses ?? new List<string>()).Select(AddressToChoice).ToList();
            Postcode = postcode;
        }

        public List<Choice> Addresses { get; private set; }
        public string Postcode { get; private set; }

        private Choice AddressToChoice(string address, int index)
        {
            var order = index + 1;
            return new Choice { Id = order, Order = order, Title = address };
        }
    }
}
