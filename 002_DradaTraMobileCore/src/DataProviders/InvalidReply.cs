/*
 * Error response for a request that threw: it keeps the exception and reports
 * EConnectionResult.InvalidReply whatever the exception was.
 */
using System;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders.Interfaces;

namespace DradaTra.Mobile.Core.DataProviders
{
    public class InvalidReply : ILcsHttpRequestError
    {
        public InvalidReply(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }

        public EConnectionResult ConnectionResult
        {
            get { return EConnectionResult.InvalidReply; }
        }
    }
}
