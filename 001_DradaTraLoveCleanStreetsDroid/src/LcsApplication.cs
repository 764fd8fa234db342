/*
 * Android application object that publishes itself through the static Instance once created and
 * holds whatever activity other code assigns, exposing it again as a context.
 */
using System;
using Android.App;
using Android.Runtime;

namespace DradaTra.LoveCleanStreets.Droid
{
    [Application]
    public class LcsApplication : Application
    {
        #region Constructors

        public LcsApplication()
        {
        }

        /// <summary>
        /// Used by the Android runtime when wrapping an existing Java-side object.
        /// </summary>
        public LcsApplication(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        #endregion

        #region Properties

        public Activity CurrentActivity { get; set; }
        /// <summary>
        /// Null until CurrentActivity is assigned.
        /// </summary>
        public Android.Content.Context CurrentContext => CurrentActivity;
        public static LcsApplication Instance { get; private set; }

        #endregion

        #region Methods

        public override void OnCreate() {
            base.OnCreate();

            AndroidEnvironment.UnhandledExceptionRaiser += (sender, args) =>
            {
                // Marks the exception as not handled.
                args.Handled = false;
            };

            // Instance stays null until OnCreate runs.
            Instance = this;
        }

        #endregion
    }
}
