// Stand-in for MvvmCross's IoC resolve exception.
using System;

namespace MvvmCross.Platform.IoC
{
    public class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message)
        {
        }
    }
}
