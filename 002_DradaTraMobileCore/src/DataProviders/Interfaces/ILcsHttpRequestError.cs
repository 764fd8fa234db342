namespace DradaTra.Mobile.Core.DataProviders.Interfaces
{
    /// <summary>
    /// A request that gave no usable reply (NoInternet, InvalidReply).
    /// </summary>
    public interface ILcsHttpRequestError : ILcsHttpResponseMessage
    {
    }
}
