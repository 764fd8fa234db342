/*
 * Receives push messages through GCM, registers the device with an Azure Notification Hub and
 * turns incoming payloads into notifications or dialogs. OnRegistered stores the registration id,
 * clears earlier hub registrations for it and registers again with tags built from the
 * configuration, the device and the profile email. OnMessage prepares crash reporting and
 * MvvmCross before Notify deserialises the payload, subscribes the three handlers and lets the
 * payload raise the matching one. Each handler shows a system notification when no activity is
 * current and a confirmation dialog on the current activity otherwise.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using static DradaTra.LoveCleanStreets.Droid.Helpers.Branding;
using DradaTra.Mobile.Core.DataModels;
using DradaTra.Mobile.Core.DataProviders;
using DradaTra.Mobile.Core.Navigation;
using DradaTra.Mobile.Core.Services.Interfaces;
using DradaTra.LoveCleanStreets.Droid.Views;
using Gcm.Client;
using WindowsAzure.Messaging;
using MvvmCross.Platform;
using Xamarin;
using MvvmCross.Droid.Platform;

namespace DradaTra.LoveCleanStreets.Droid.Receivers
{
	/// <summary>
	/// The attribute registers the class as an Android service so GCM intents can be delivered to
	/// it.
	/// </summary>
	[Service] //Must use the service tag
	public class PushHandlerService : GcmServiceBase
	{
		/// <summary>
		/// Static so other code can read the latest id. It is set only after the hub configuration
		/// check passes.
		/// </summary>
		public static string RegistrationId { get; private set; }
		private NotificationHub Hub { get; set; }

		/// <summary>
		/// The GCM project id from the branding configuration is passed to the base as the sender
		/// id.
		/// </summary>
		public PushHandlerService() : base(Helpers.Branding.Configuration.GcmProjectId) { }

		protected override void OnRegistered(Context context, string registrationId)
		{
			var config = Helpers.Branding.Configuration;

			// Without a hub name or connection string the method returns before RegistrationId is
			// stored, so it keeps its previous value, null at first.
			if (string.IsNullOrEmpty(config.NotificationHubName) || string.IsNullOrEmpty(config.NotificationHubConnectionString))
			{
				return;
			}

			Android.Util.Log.Verbose("BroadcastReceiver-GCM", "GCM Registered: " + registrationId);
			RegistrationId = registrationId;

			Hub = new NotificationHub(config.NotificationHubName, config.NotificationHubConnectionString, context);
			try
			{
				// Clearing earlier registrations for this id keeps stale tags from lingering. A
				// failure is only logged and registration still goes ahead.
				Hub.UnregisterAll(registrationId);
			}
			catch (System.Exception ex)
			{
				Android.Util.Log.Verbose("BroadcastReceiver-GCM", "Hub.UnregisterAll exception: " + ex.Message);
			}

			var device = Mvx.Resolve<IDevice>();
			var profile = Mvx.Resolve<IProfile>();

			// Tags are the authority id and the device id, plus the email and a "deviceId_email"
			// combination when the profile email passes EmailOk.
			var tags = new List<string>();
			tags.Add(config.LocalInfoAuthorityId.ToString());
			tags.Add(device.DeviceId);
			if (profile.EmailOk(profile.PageProfile.Email, false))
			{
				tags.Add(profile.PageProfile.Email);
				tags.Add($"{device.DeviceId}_{profile.PageProfile.Email}");
			}

			foreach (var tag in tags)
			{
				Android.Util.Log.Verbose("BroadcastReceiver-GCM", $"iOS: Push Register {tag}");
			}

			try
			{
				// A failed registration is only logged, so the device then receives no targeted
				// pushes and the caller is not told.
				Hub.Register(registrationId, tags.ToArray());
			}
			catch (System.Exception ex)
			{
				Android.Util.Log.Verbose("BroadcastReceiver-GCM", "Hub.Register exception: " + ex.Message);
			}
		}

		protected override void OnMessage(Context context, Intent intent)
		{
			// The event is static, so the handler is added once however many messages arrive.
			Insights.HasPendingCrashReport -= PurgeStartupCrashReports;
			Insights.HasPendingCrashReport += PurgeStartupCrashReports;

			// This can run in a process with no UI started, so crash reporting and the MvvmCross
			// setup are initialised here before the handlers call Mvx.Resolve.
			Insights.Initialize("YOUR_INSIGHTS_API_KEY", ApplicationContext, false);
			MvxAndroidSetupSingleton.EnsureSingletonAvailable(this).EnsureInitialized();

			if (intent != null)
			{
				Notify(context, intent.Extras);
			}
		}

		/// <summary>
		/// Only crashes flagged as startup crashes are purged. Wait blocks the raising thread until
		/// the purge finishes.
		/// </summary>
		private static void PurgeStartupCrashReports(object sender, bool isStartupCrash)
		{
			if (isStartupCrash)
			{
				Insights.PurgePendingCrashReports().Wait();
			}
		}

		protected void Notify(Context context, Bundle bundle)
		{
			// Returns quietly when the intent carried no extras.
			if (bundle == null)
			{
				return;
			}

			// The payload is read from the "json" extra and passed to the deserialiser as it is.
			var message = bundle.GetString("json");

			var pushJson = PushNotificationHandler.Deserialise(message);

			System.Console.WriteLine(pushJson.ToString());

			// Subscribe to the push notification events
			pushJson.OnLocalNotification += pushJson_OnLocalNotification;
			// The handlers must be subscribed before Handle runs, because Handle raises the event
			// that matches the payload type.
			pushJson.OnReportAssigned += pushJson_OnReportAssigned;
			pushJson.OnEmailConfirmed += pushJson_OnEmailConfirmed;

			// Handle the push notification accordingly
			pushJson.Handle(context, this);
		}

		/// <summary>
		/// CurrentActivity is null when no activity is resumed. It is cleared on pause, so a null
		/// value picks the system notification path.
		/// </summary>
		void pushJson_OnLocalNotification(object sender, PushNotificationPayload.LocalNotificationEventArgs e)
		{
			#region Handling Android notifications
			// The context supplied by the event args builds this pending intent and notification.
			// The other two handlers use the service itself.
			var context = (Context)e.Context;

			if (LcsApplication.Instance == null || LcsApplication.Instance.CurrentActivity == null)
			{
				// If we are in the background, we will provide a native PendingIntent
				var body = new Bundle();
				// The alert fields travel as intent extras to SplashScreen, so the data reaches
				// the app when the notification is tapped.
				body.PutString("type", PushNotificationPayload.PayloadType.LocalAlert.ToString());
				body.PutString("title", e.LocalAlert.title);
				body.PutString("description", e.LocalAlert.description);
				body.PutString("url", e.LocalAlert.url);

				// Build pending intent for a Local Information Alert
				var cIntent = new Intent(this, typeof(SplashScreen));
				cIntent.PutExtras(body);

				// OneShot lets the pending intent be sent once. Request code 0 is shared by all
				// three handlers.
				PendingIntent pendingIntent = PendingIntent.GetActivity(context, 0, cIntent, PendingIntentFlags.OneShot);

				// Build the notification
				var builder = new NotificationCompat.Builder(context)
												   .SetContentIntent(pendingIntent)
												   .SetSmallIcon(Resource.Drawable.admin_flag_notification)
												   .SetContentTitle(Helpers.Branding.Configuration.ApplicationTitle)
												   .SetContentText(e.LocalAlert.title)
												   .SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate))
												   .SetAutoCancel(true);

				Bitmap icon = BitmapFactory.DecodeResource(Resources, Resource.Drawable.tabicon_home);
				builder.SetLargeIcon(icon);

				// Show the notification
				var manager = (NotificationManager)GetSystemService(Context.NotificationService);
				// All three handlers post with notification id 1, so a new notification replaces
				// whichever one is showing.
				manager.Notify(1, builder.Build());
			}
			else
			{
				// If we are in the foreground, we will ask whether to navigate to the relevant page
				LcsApplication.Instance.CurrentActivity.RunOnUiThread(() =>
				{
					var alert = new Android.App.AlertDialog.Builder(LcsApplication.Instance.CurrentActivity);
					alert.SetTitle(e.LocalAlert.title);
					// A fixed prompt replaces an empty description.
					if (string.IsNullOrEmpty(e.LocalAlert.description)) alert.SetMessage("A local information alert has been received, do you wish to view it?");
					else alert.SetMessage(e.LocalAlert.description + "\nDo you want to view more info?");
					alert.SetPositiveButton("Yes", (a, b) =>
					{
						// "Yes" restarts the app start with a local information alert built from
						// the same title, description and url, and it handles the navigation.
						var appStart = Mvx.Resolve<MvvmCross.Core.ViewModels.IMvxAppStart>();
						var externalLinkAlert = PushNotificationHandler.GetLocalInformationAlert(e.LocalAlert.title, e.LocalAlert.description, e.LocalAlert.url);
						appStart.Start(externalLinkAlert);
					});
					// "No" just hides the dialog through Dismiss.
					alert.SetNegativeButton("No", Dismiss);
					alert.Show();
				});
			}
			#endregion
		}

		void pushJson_OnReportAssigned(object sender, PushNotificationPayload.ReportAssignedEventArgs e)
		{
			#region Handling Android notifications
			if (LcsApplication.Instance == null || LcsApplication.Instance.CurrentActivity == null)
			{
				// If we are in the background, we will provide a native PendingIntent
				var body = new Bundle();
				body.PutString("type", PushNotificationPayload.PayloadType.ReportAssigned.ToString());
				body.PutString("reportId", e.Reportassigned.reportId);

				// Build pending intent for a Report Assigned alert
				var cIntent = new Intent(this, typeof(Reports));
				cIntent.PutExtras(body);
				cIntent.AddFlags(ActivityFlags.TaskOnHome); // "TaskOnHome" launch mode
				cIntent.AddFlags(ActivityFlags.ClearTask);  // "ClearTask" launch mode
				cIntent.AddFlags(ActivityFlags.NewTask);   // Android "Service" requires NewTask

				// Built with the service as context, so NewTask is needed to launch an activity.
				PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, cIntent, PendingIntentFlags.OneShot);

				// Build the notification
				var builder = new NotificationCompat.Builder(this)
												   .SetContentIntent(pendingIntent)
												   .SetSmallIcon(17301647)
												   .SetContentTitle("Report assigned")
												   .SetContentText("you have a new report assigned: click to view it.")
												   .SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate))
												   .SetAutoCancel(true);

				// Show the notification
				var manager = (NotificationManager)GetSystemService(Context.NotificationService);
				// Shares id 1 with the other handlers and so replaces any earlier push
				// notification.
				manager.Notify(1, builder.Build());
			}
			else
			{
				// If we are in the foreground, we will notify them of the newly assigned report
				LcsApplication.Instance.CurrentActivity.RunOnUiThread(() =>
				{
					var alert = new Android.App.AlertDialog.Builder(LcsApplication.Instance.CurrentActivity);
					alert.SetTitle("Report assigned");
					alert.SetMessage("You have a new report assigned: Do you want to go to the reports page?");

					alert.SetPositiveButton("Yes", (a, b) =>
					{
						var appStart = Mvx.Resolve<MvvmCross.Core.ViewModels.IMvxAppStart>();

						// The navigation hint lets the app start route to the reports page.
						appStart.Start(new ReportAssignedNavigationHint());
					});
					alert.SetNegativeButton("No", Dismiss);

					alert.Show();
				});
			}
			#endregion
		}

		void pushJson_OnEmailConfirmed(object sender, PushNotificationPayload.EmailConfirmedEventArgs e)
		{
			#region Handling Android notifications
			if (LcsApplication.Instance == null || LcsApplication.Instance.CurrentActivity == null)
			{
				// If we are in the background, we will provide a native PendingIntent
				var body = new Bundle();
				body.PutString("type", PushNotificationPayload.PayloadType.EmailConfirmed.ToString());
				// Only the confirmed email is carried to the Profile activity.
				body.PutString("email", e.Emailconfirmed.email);

				// Build pending intent for an Email Confirmed alert
				var cIntent = new Intent(this, typeof(Views.Profile));
				cIntent.PutExtras(body);
				cIntent.AddFlags(ActivityFlags.TaskOnHome); // "TaskOnHome" launch mode
				cIntent.AddFlags(ActivityFlags.ClearTask);  // "ClearTask" launch mode
				cIntent.AddFlags(ActivityFlags.NewTask);   // Android "Service" requires NewTask

				PendingIntent pendingIntent = PendingIntent.GetActivity(this, 0, cIntent, PendingIntentFlags.OneShot);

				// Build the notification
				var builder = new NotificationCompat.Builder(this)
												   .SetContentIntent(pendingIntent)
												   .SetSmallIcon(17301647)
												   .SetContentTitle("Email Confirmed")
												   .SetContentText("your email has been confirmed: click here to view it.")
												   .SetDefaults((int)(NotificationDefaults.Sound | NotificationDefaults.Vibrate))
												   .SetAutoCancel(true);

				// Show the notification
				var manager = (NotificationManager)GetSystemService(Context.NotificationService);
				manager.Notify(1, builder.Build());
			}
			else
			{
				// If we are in the foreground, we will notify them of a change in their email confirmed settings
				LcsApplication.Instance.CurrentActivity.RunOnUiThread(() =>
				{
					var alert = new Android.App.AlertDialog.Builder(LcsApplication.Instance.CurrentActivity);
					alert.SetTitle("Email Confirmed");
					alert.SetMessage("Your email has been confirmed. Do you wish to go to the settings page?");

					alert.SetPositiveButton("Yes", (a, b) =>
					{
						var appStart = Mvx.Resolve<MvvmCross.Core.ViewModels.IMvxAppStart>();

						// The email-confirmed hint lets the app start route to the settings page.
						appStart.Start(new EmailConfirmedNavigationHint());
					});
					alert.SetNegativeButton("No", Dismiss);

					alert.Show();
				});
			}
			#endregion
		}

		/// <summary>
		/// Dismiss handler.
		/// </summary>
		private void Dismiss(object sender, DialogClickEventArgs args)
		{
			((AlertDialog)sender).Hide();
		}

		/// <summary>
		/// Only logs the event. Hub registrations and RegistrationId are left as they are.
		/// </summary>
		protected override void OnUnRegistered(Context context, string registrationId)
		{
			System.Console.WriteLine("Android: OnUnRegistered ");
		}

		/// <summary>
		/// Defers entirely to GcmServiceBase, which decides whether to retry.
		/// </summary>
		protected override bool OnRecoverableError(Context context, string errorId)
		{
			return base.OnRecoverableError(context, errorId);
		}

		/// <summary>
		/// Errors are ignored: nothing is logged and no state changes.
		/// </summary>
		protected override void OnError(Context context, string errorId)
		{
		}
	}
}
