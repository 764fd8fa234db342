/*
 * Routes MvvmCross trace calls for the Android app through three overloads; on a FormatException,
 * the formatted overload traces again at Error level with the original level and message.
 */
using System;

using MvvmCross.Platform.Platform;

using Android.Util;

namespace DradaTra.LoveCleanStreets.Droid
{
	public class DebugTrace : IMvxTrace
	{
		public void Trace(MvxTraceLevel level, string tag, Func<string> message)
		{
		}

		public void Trace(MvxTraceLevel level, string tag, string message)
		{
		}

		public void Trace(MvxTraceLevel level, string tag, string message, params object[] args)
		{
			try
			{
			}
			catch (FormatException)
			{
				Trace(MvxTraceLevel.Error, tag, "Exception during trace of {0} {1} {2}", level, message);
			}
		}
	}
}
