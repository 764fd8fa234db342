// Stand-in for Xamarin.Android's dialogs (Dialog, AlertDialog and its Builder, ProgressDialog): they keep their content and hand Show/Dismiss on to Application.Host.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context)
        {
            Context = context;
            Window = new Window(context);
        }

        public Context Context { get; }
        public Window Window { get; }
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public string Title { get; private set; }

        public event EventHandler DismissEvent;

        public void SetTitle(string title) => Title = title;
        public void SetCancelable(bool flag) => Cancelable = flag;

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            IsShowing = true;
            // With no host set, Show only flips IsShowing and nothing is displayed, unlike
            // Android, which puts the dialog's window on screen.
            Application.Host?.ShowDialog(this);
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            Application.Host?.DismissDialog(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Hide dismisses the dialog here and raises DismissEvent. Android's Hide only hides the
        /// window and keeps the dialog for a later Show.
        /// </summary>
        public void Hide() => Dismiss();

        /// <summary>Back on a cancelable dialog.</summary>
        public void Cancel() => Dismiss();
    }

    public enum DialogButtonType
    {
        Positive = -1,
        Negative = -2,
        Neutral = -3
    }

    public class AlertDialog : Dialog
    {
        private readonly Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> _buttons =
            new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context) { }

        public string Message { get; private set; }
        public View View { get; private set; }

        /// <summary>The single-choice items, or null.</summary>
        public string[] Items { get; private set; }
        public int CheckedItem { get; private set; } = -1;
        private EventHandler<DialogClickEventArgs> _itemHandler;

        public void SetMessage(string message) => Message = message;

        /// <summary>The button's text, or null when the dialog has no such button.</summary>
        public string GetButtonText(DialogButtonType which) => _buttons.TryGetValue(which, out var b) ? b.Text : null;

        /// <summary>A tap on a button: its handler runs (sender: this dialog), then the dialog closes.</summary>
        public void PerformButtonClick(DialogButtonType which)
        {
            if (!_buttons.TryGetValue(which, out var button))
            {
                throw new InvalidOperationException("The dialog has no " + which + " button.");
            }
            button.Handler?.Invoke(this, new DialogClickEventArgs((int)which));
            // The dialog is dismissed after any button's handler, including one without a handler,
            // which matches Android's default for these buttons.
            Dismiss();
        }

        /// <summary>A tap on a single-choice item: its handler runs; the dialog stays open.</summary>
        public void PerformItemClick(int which)
        {
            CheckedItem = which;
            _itemHandler?.Invoke(this, new DialogClickEventArgs(which));
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private readonly List<Action<AlertDialog>> _setup = new List<Action<AlertDialog>>();

            public Builder(Context context)
            {
                _context = context;
            }

            private Builder Add(Action<AlertDialog> action)
            {
                _setup.Add(action);
                return this;
            }

            public Builder SetTitle(string title) => Add(d => d.SetTitle(title));
            public Builder SetMessage(string message) => Add(d => d.Message = message);
            public Builder SetCancelable(bool cancelable) => Add(d => d.SetCancelable(cancelable));
            public Builder SetView(View view) => Add(d => d.View = view);
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(d => d._buttons[DialogButtonType.Positive] = (text, handler));
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(d => d._buttons[DialogButtonType.Negative] = (text, handler));
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(d => d._buttons[DialogButtonType.Neutral] = (text, handler));

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler)
            {
                return Add(d =>
                {
                    d.Items = items;
                    d.CheckedItem = checkedItem;
                    d._itemHandler = handler;
                });
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context);
                foreach (var action in _setup)
                {
                    action(dialog);
                }
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public bool Indeterminate { get; set; }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context) { Indeterminate = indeterminate };
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }
    }
}
