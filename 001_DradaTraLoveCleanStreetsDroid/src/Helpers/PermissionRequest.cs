namespace DradaTra.LoveCleanStreets.Droid.Helpers
{
    /// <summary>
    /// These codes tell the permission results apart, so each must be unique.
    /// </summary>
    public static class PermissionRequest
    {
        public static readonly int CameraPermissionRequestCode = 1;
        public static readonly int LocationPermissionRequestCode = 2;
    }
}
