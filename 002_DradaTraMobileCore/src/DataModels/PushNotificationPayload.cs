/*
 * Push notification body deserialised from JSON, with separate lists for local alerts, email
 * confirmations and report assignments. Handle dispatches every entry: local alerts only raise
 * OnLocalNotification, while each email confirmation and each report assignment also publishes a
 * data restart and a toast through the MvvmCross messenger before raising its event. Handle
 * processes the three lists in that fixed order and skips missing or empty lists. ToString writes
 * a readable dump with counts and every entry for logging.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Platform;
using DradaTra.Mobile.Core.Messages;

namespace DradaTra.Mobile.Core.DataModels
{
    public class PushNotificationPayload
    {

        public enum PayloadType
        {
            LocalAlert,
            EmailConfirmed,
            ReportAssigned
        }

        /// <summary>
        /// Handlers must be attached before Handle is called; with no subscriber the invoke is
        /// skipped.
        /// </summary>
        public event EventHandler<LocalNotificationEventArgs> OnLocalNotification;

        public event EventHandler<EmailConfirmedEventArgs> OnEmailConfirmed;

        public event EventHandler<ReportAssignedEventArgs> OnReportAssigned;

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("localAlerts")]
        public List<LocalAlert> LocalAlerts { get; set; }

        [JsonProperty("emailconfirmed")]
        public List<Emailconfirmed> EmailConfirmed { get; set; }

        [JsonProperty("reportassigned")]
        public List<Reportassigned> ReportAssigned { get; set; }

        /// <summary>
        /// Deserialised, but Handle and ToString do not read it.
        /// </summary>
        [JsonProperty("refresh")]
        public bool Refresh { get; set; }       

        public class LocalNotificationEventArgs : EventArgs
        {
            /// <summary>
            /// Carries the context argument given to Handle, so a handler can use it; only local
            /// alert events get it.
            /// </summary>
            public object Context { get; set; }
            public LocalAlert LocalAlert { get; set; }
        }

        public class EmailConfirmedEventArgs : EventArgs
        {            
            public Emailconfirmed Emailconfirmed { get; set; }
        }

        public class ReportAssignedEventArgs : EventArgs
        {            
            public Reportassigned Reportassigned { get; set; }
        }


        public class LocalAlert
        {
            public string title { get; set; }
            public string description { get; set; }
            public string url { get; set; }

            public override string ToString()
            {
                return $"LocalAlert: title {title} description {description} url {url}{Environment.NewLine}";
            }
        }

        public class Emailconfirmed
        {
            public string email { get; set; }
            public string date { get; set; }

            public override string ToString()
            {
                return $"Emailconfirmed: email {email} date {date}{Environment.NewLine}";
            }
        }        

        public class Reportassigned
        {
            public string reportId { get; set; }
            public string date { get; set; }

            public override string ToString()
            {
                return $"Reportassigned: reportId {reportId} date {date}{Environment.NewLine}";
            }
        }

        /// <summary>
        /// The messenger is resolved before any list is checked, so it must be registered even for
        /// a payload with no entries. Messages are published once per entry: two email
        /// confirmations give two restarts and two toasts.
        /// </summary>
        public void Handle(object context, object sender)
        {
            var messenger = Mvx.Resolve<IMvxMessenger>();

            if (LocalAlerts != null && LocalAlerts.Count >= 1)
            {
                foreach (var localAlert in LocalAlerts)
                {
                    OnLocalNotification?.Invoke(this, new LocalNotificationEventArgs { LocalAlert = localAlert, Context = context});
                }
            }
            if (EmailConfirmed != null && EmailConfirmed.Count >= 1)
            {
                foreach (var emailconfirmed in EmailConfirmed)
                {
                    // The restart flag is true for email confirmation and false for report
                    // assignment.
                    messenger.Publish(new RestartData(sender, true));
                    messenger.Publish(new ToastMessage(sender, "Your email has been confirmed"));

                    OnEmailConfirmed?.Invoke(this, new EmailConfirmedEventArgs() { Emailconfirmed = emailconfirmed });
                }
            }

            if (ReportAssigned != null && ReportAssigned.Count >= 1)
            {
                foreach (var reportassigned in ReportAssigned)
                {
                    messenger.Publish(new RestartData(sender, false));
                    messenger.Publish(new ToastMessage(sender, "You have a new report assigned to you"));

                    OnReportAssigned?.Invoke(this, new ReportAssignedEventArgs() { Reportassigned = reportassigned });
                }
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine(Environment.NewLine);
            sb.AppendLine("Push Notification Payload:");
            sb.AppendLine(Environment.NewLine);
            // Null lists count as 0 here, and the loops below use empty lists in their place.
            sb.AppendLine($"Id: {Id} local alerts: {LocalAlerts?.Count ?? 0} email confirmed: {EmailConfirmed?.Count ?? 0} Reports assigned {ReportAssigned?.Count ?? 0}{Environment.NewLine}");

            foreach(var alert in LocalAlerts ?? new List<LocalAlert>())
            {
                sb.AppendLine(alert.ToString());
            }

            foreach (var alert in EmailConfirmed ?? new List<Emailconfirmed>())
            {
                sb.AppendLine(alert.ToString());
            }

            foreach (var alert in ReportAssigned ?? new List<Reportassigned>())
            {
                sb.AppendLine(alert.ToString());
            }

            sb.AppendLine(Environment.NewLine);

            return sb.ToString();
        }
    }
}
