using System.Threading.Tasks;

namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    public interface ILcsHttpRequestSuccess : ILcsHttpResponseMessage
    {
        /// <summary>
        /// Extends the basic response with the status and methods to read the content.
        /// </summary>
        bool IsSuccessStatusCode { get; }

        /// <summary>
        /// A task representing the reading of the content as a string. Note that this cannot
        /// fail as there are checks to make sure the response is successful.
        /// </summary>
        Task<string> ReadContentAsAStringAsyc();

        /// <summary>
        /// Returns the content as a string, wraps the incumbent HttpResponseMessage.
        /// </summary>
        /// <returns>The entire content of the response message</returns>
        string ReadContentAsAString();
    }
}
