/*
 * Converts density-independent pixels to device pixels by screen density and truncates the result;
 * 10 dp at density 2.75 gives 27.
 */
using Android.App;

namespace DradaTra.LoveCleanStreets.Droid.Helpers
{
    public static class Dp
    {
        public static int ToPixels(int dp)
        {
            return (int)(dp * Application.Context.Resources.DisplayMetrics.Density);
        }
    }
}
