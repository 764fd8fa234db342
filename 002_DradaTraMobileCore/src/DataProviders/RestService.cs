/*
 * Sends GET and POST requests through the app's HTTP client and wraps the outcome in a
 * RestServiceResponse that holds either a value or an error. A connection failure passes the
 * client's error through. On a success status, the body is read as text and returned as is when
 * the requested type is string, or otherwise deserialized from JSON. A failure status, or any
 * exception while reading, becomes an InvalidReply. GET requests first pass their URL through
 * SetupAuthentication, which does nothing here and which subclasses can override. Two small holder
 * classes pair a success callback with an error callback, one of them with an extra value.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders.Interfaces;
using MvvmCross.Platform.Platform;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class RestService : IRestService
    {
        private readonly ILcsHttpClient _httpClient;
        private readonly IMvxJsonConverter _jsonConverter;

        /// <summary>
        /// These are protected so that subclasses, such as an override of SetupAuthentication, can
        /// read them.
        /// </summary>
        protected readonly IConfiguration Configuration;
        protected readonly IDevice Device;


        public RestService(ILcsHttpClient httpClient, IMvxJsonConverter jsonConverter, IConfiguration configuration, IDevice device)
        {
            _httpClient = httpClient;

            _jsonConverter = jsonConverter;
            Configuration = configuration;
            Device = device;
        }

        public async Task<RestServiceResponse<T>> Get<T>(string requestUrl, bool externalRequest)
        {
            // This runs before the request is built, so any change an override makes to the URL is
            // what gets sent.
            SetupAuthentication(ref requestUrl);
            var httpResult = await _httpClient.Send(new GetHttpRequestOptions(requestUrl, externalRequest));
            if (httpResult.ConnectionResult != EConnectionResult.Ok)
            {
                // A result whose ConnectionResult isn't Ok is expected to implement the error
                // interface; the cast throws if it doesn't.
                return new RestServiceResponse<T>((ILcsHttpRequestError) httpResult);
            }

            var success = (ILcsHttpRequestSuccess) httpResult;
            if (success.IsSuccessStatusCode)
            {
                try
                {
                    var contentString = await success.ReadContentAsAStringAsyc();
                    // String is special-cased so the raw body is returned without JSON parsing;
                    // Convert.ChangeType from string to string gives back the same text.
                    if (typeof(T) == typeof(String))
                        return new RestServiceResponse<T>((T)Convert.ChangeType(contentString, typeof(T)));
                    return new RestServiceResponse<T>(_jsonConverter.DeserializeObject<T>(contentString));
                }
                catch (Exception e)
                {
                    // Deserialization errors and read failures both end here, with the exception
                    // kept inside the InvalidReply.
                    return new RestServiceResponse<T>(new InvalidReply(e));
                }
            }

            // A non-success status yields an InvalidReply error, as a reply that can't be read does.
            return new RestServiceResponse<T>(new InvalidReply(new HttpRequestException("The server answered with a failure status.")));
        }

        public async Task<RestServiceResponse<TResponse>> Post<TResponse>(PostHttpRequestOptions options)
        {
            var headers = new List<Header>
                {
                    new Header("Accept", "application/json"),
                    new Header("Content-Type", options.ContentType)
                };

            // The options are sent as given, with no call to SetupAuthentication, so any URL
            // change must already be in them.
            var httpResult = await _httpClient.Send(options);
            if (httpResult.ConnectionResult != EConnectionResult.Ok)
            {
                return new RestServiceResponse<TResponse>((ILcsHttpRequestError)httpResult);
            }

            var success = (ILcsHttpRequestSuccess)httpResult;
            if (success.IsSuccessStatusCode)
            {
                
                    try
                    {
                        var contentString = await success.ReadContentAsAStringAsyc();
                        if (typeof(TResponse) == typeof(String))
                            return new RestServiceResponse<TResponse>((TResponse)Convert.ChangeType(contentString, typeof(TResponse)));
                        return new RestServiceResponse<TResponse>(_jsonConverter.DeserializeObject<TResponse>(contentString));
                    }
                    catch (Exception e)
                    {
                        return new RestServiceResponse<TResponse>(new InvalidReply(e));
                    }
            }
            // Same as Get: a non-success status carries an InvalidReply error.
            return new RestServiceResponse<TResponse>(new InvalidReply(new HttpRequestException("The server answered with a failure status.")));
        }

        // ReSharper disable once UnusedParameter.Global
        protected virtual void SetupAuthentication(ref string url)
        {
        }
    }

    /// <summary>
    /// Pairs a callback for a successful value with a callback for an error.
    /// </summary>
    public class ResultActions<T>
    {
        public ResultActions(Action<T> onSuccess, Action<ILcsHttpRequestError> onError)
        {
            OnSuccess = onSuccess;
            OnError = onError;
        }

        public Action<T> OnSuccess { get; private set; }
        public Action<ILcsHttpRequestError> OnError { get; private set; }
    }

    /// <summary>
    /// Like ResultActions, but it also carries one extra value of any type alongside the two
    /// callbacks.
    /// </summary>
    public class ResultActionsWithExtra<T, TE>
    {
        public ResultActionsWithExtra(Action<T> onSuccess, Action<ILcsHttpRequestError> onError, TE extra)
        {
            OnSuccess = onSuccess;
            OnError = onError;
            Extra = extra;
        }

        public Action<T> OnSuccess { get; private set; }
        public Action<ILcsHttpRequestError> OnError { get; private set; }
        public TE Extra { get; private set; }


    }
}
