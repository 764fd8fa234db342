// Stand-in for MvvmCross's IMvxMainThreadDispatcher (the platform registers one in IoC).
using System;

namespace MvvmCross.Platform.Platform
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action);
    }
}
