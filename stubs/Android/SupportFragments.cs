// Stand-in for the Android support library's fragments (Android.Support.V4.App): FragmentActivity, Fragment, FragmentManager and transactions, running fragment lifecycles along with their activity.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        // 0 detached, 1 created, 2 view created, 3 started, 4 resumed.
        internal int State;
        internal bool Detached;

        public Fragment() { }

        public FragmentActivity Activity { get; internal set; }
        public Resources Resources => Activity?.Resources ?? Resources.Shared;
        public Android.Views.View View { get; private set; }
        public FragmentManager FragmentManager { get; internal set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool IsAdded { get; internal set; }
        public virtual bool UserVisibleHint { get; set; } = true;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(Android.Views.View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        /// <summary>Runs the lifecycle callbacks between the current state and the target one.</summary>
        internal void MoveToState(int target)
        {
            if (Detached)
            {
                target = Math.Min(target, 1);
            }
            if (State < 1 && target >= 1)
            {
                OnAttach(Activity);
                // The saved state passed here and to the other creation callbacks is always null,
                // so a fragment never gets a restored bundle, unlike the support library after the
                // activity is recreated.
                OnCreate(null);
                State = 1;
            }
            if (State < 2 && target >= 2)
            {
                // For example, a fragment added to container id 5 looks up view 5 in the activity,
                // and its view is added there. With id 0, OnCreateView gets a null container and
                // the view is attached nowhere.
                var container = Id != 0 ? Activity.FindViewById<ViewGroup>(Id) : null;
                View = OnCreateView(Activity.LayoutInflater, container, null);
                if (View != null)
                {
                    container?.AddView(View);
                    OnViewCreated(View, null);
                }
                OnActivityCreated(null);
                State = 2;
            }
            if (State < 3 && target >= 3)
            {
                OnStart();
                State = 3;
            }
            if (State < 4 && target >= 4)
            {
                OnResume();
                State = 4;
            }
            if (State > 3 && target <= 3)
            {
                OnPause();
                State = 3;
            }
            if (State > 2 && target <= 2)
            {
                OnStop();
                State = 2;
            }
            if (State > 1 && target <= 1)
            {
                OnDestroyView();
                (View?.Parent as ViewGroup)?.RemoveView(View);
                View = null;
                State = 1;
            }
            if (State > 0 && target <= 0)
            {
                OnDestroy();
                OnDetach();
                State = 0;
            }
        }
    }

    public class FragmentActivity : Activity
    {
        private FragmentManager _fragmentManager;

        public FragmentActivity() { }

        public FragmentManager SupportFragmentManager => _fragmentManager ?? (_fragmentManager = new FragmentManager(this));

        protected override void OnStart()
        {
            base.OnStart();
            SupportFragmentManager.ExecutePendingTransactions();
            SupportFragmentManager.DispatchState();
        }

        protected override void OnResume()
        {
            base.OnResume();
            SupportFragmentManager.DispatchState();
        }

        protected override void OnPause()
        {
            SupportFragmentManager.DispatchState();
            base.OnPause();
        }

        protected override void OnStop()
        {
            SupportFragmentManager.DispatchState();
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            SupportFragmentManager.DispatchState();
            base.OnDestroy();
        }

        /// <summary>
        /// Forwards every result to all added fragments with the same request code. The support
        /// library instead delivers a result only to the fragment that started the request, which
        /// it identifies by the upper bits of the code.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            foreach (var fragment in SupportFragmentManager.Fragments)
            {
                fragment.OnActivityResult(requestCode, resultCode, data);
            }
        }

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate())
            {
                base.OnBackPressed();
            }
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly FragmentActivity _activity;
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly List<FragmentTransaction> _pending = new List<FragmentTransaction>();
        private readonly List<List<(bool Added, Fragment Fragment)>> _backStack = new List<List<(bool, Fragment)>>();

        internal FragmentManager(FragmentActivity activity)
        {
            _activity = activity;
        }

        public IList<Fragment> Fragments => _added.ToList();

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this, _activity);

        public bool ExecutePendingTransactions()
        {
            var any = false;
            while (_pending.Count > 0)
            {
                var transaction = _pending[0];
                _pending.RemoveAt(0);
                Execute(transaction);
                any = true;
            }
            return any;
        }

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (_backStack.Count == 0)
            {
                return false;
            }
            var record = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            for (var i = record.Count - 1; i >= 0; i--)
            {
                var (added, fragment) = record[i];
                if (added)
                {
                    Remove(fragment, false);
                }
                else
                {
                    Add(fragment);
                }
            }
            return true;
        }

        internal void Enqueue(FragmentTransaction transaction)
        {
            _pending.Add(transaction);
            Looper.MainLooper.Enqueue(() => ExecutePendingTransactions());
        }

        internal void Execute(FragmentTransaction transaction)
        {
            var record = new List<(bool, Fragment)>();
            foreach (var op in transaction.Ops)
            {
                switch (op.Kind)
                {
                    case FragmentTransaction.OpKind.Replace:
                        foreach (var old in _added.Where(f => f.Id == op.ContainerId).ToList())
                        {
                            Remove(old, transaction.BackStack);
                            record.Add((false, old));
                        }
                        // A Replace first removes every added fragment in that container. Each
                        // removal is recorded as (false, fragment) ahead of the new fragment's
                        // (true, fragment), so PopBackStackImmediate, walking the record
                        // backwards, removes the new fragment before it re-adds the old ones.
                        goto case FragmentTransaction.OpKind.Add;
                    case FragmentTransaction.OpKind.Add:
                        op.Fragment.Id = op.ContainerId;
                        op.Fragment.Tag = op.Tag ?? op.Fragment.Tag;
                        Add(op.Fragment);
                        record.Add((true, op.Fragment));
                        break;
                    case FragmentTransaction.OpKind.Remove:
                        Remove(op.Fragment, transaction.BackStack);
                        record.Add((false, op.Fragment));
                        break;
                    case FragmentTransaction.OpKind.Detach:
                        op.Fragment.Detached = true;
                        op.Fragment.MoveToState(1);
                        break;
                    case FragmentTransaction.OpKind.Attach:
                        op.Fragment.Detached = false;
                        op.Fragment.MoveToState(ActivityFragmentState);
                        break;
                }
            }
            if (transaction.BackStack)
            {
                _backStack.Add(record);
            }
        }

        private void Add(Fragment fragment)
        {
            fragment.Activity = _activity;
            fragment.FragmentManager = this;
            fragment.IsAdded = true;
            fragment.Detached = false;
            _added.Add(fragment);
            fragment.MoveToState(ActivityFragmentState);
        }

        private void Remove(Fragment fragment, bool keep)
        {
            _added.Remove(fragment);
            fragment.IsAdded = false;
            fragment.MoveToState(keep ? 1 : 0);
        }

        private int ActivityFragmentState
        {
            get
            {
                switch (_activity.State)
                {
                    case ActivityState.Created:
                    case ActivityState.Stopped:
                        return 2;
                    case ActivityState.Started:
                    case ActivityState.Paused:
                        return 3;
                    case ActivityState.Resumed:
                        return 4;
                    default:
                        return 0;
                }
            }
        }

        internal void DispatchState()
        {
            foreach (var fragment in _added.ToList())
            {
                fragment.MoveToState(ActivityFragmentState);
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        internal enum OpKind
        {
            Add,
            Replace,
            Remove,
            Attach,
            Detach
        }

        internal readonly List<(OpKind Kind, int ContainerId, Fragment Fragment, string Tag)> Ops = new List<(OpKind, int, Fragment, string)>();
        private readonly FragmentManager _manager;
        private readonly FragmentActivity _activity;

        internal FragmentTransaction(FragmentManager manager, FragmentActivity activity)
        {
            _manager = manager;
            _activity = activity;
        }

        internal bool BackStack { get; private set; }

        private FragmentTransaction Op(OpKind kind, int containerId, Fragment fragment, string tag)
        {
            fragment.Activity = fragment.Activity ?? _activity;
            Ops.Add((kind, containerId, fragment, tag));
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Op(OpKind.Replace, containerViewId, fragment, null);

        /// <summary>Runs on the main looper (or at ExecutePendingTransactions).</summary>
        public int Commit()
        {
            _manager.Enqueue(this);
            // Always 0 here. The support library returns the back stack entry id, or a negative
            // number when the transaction is not added to the back stack.
            return 0;
        }
    }

    public class NotificationCompat
    {
        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context)
            {
                Context = context;
            }

            public Context Context { get; }

            public Builder SetContentIntent(PendingIntent intent) { _notification.ContentIntent = intent; return this; }
            public Builder SetSmallIcon(int icon) { _notification.SmallIcon = icon; return this; }
            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) { _notification.LargeIcon = icon; return this; }
            public Builder SetContentTitle(string title) { _notification.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { _notification.ContentText = text; return this; }
            public Builder SetDefaults(int defaults) { _notification.Defaults = (NotificationDefaults)defaults; return this; }
            public Builder SetAutoCancel(bool autoCancel) { _notification.AutoCancel = autoCancel; return this; }

            public Notification Build() => new Notification
            {
                ContentIntent = _notification.ContentIntent,
                SmallIcon = _notification.SmallIcon,
                LargeIcon = _notification.LargeIcon,
                ContentTitle = _notification.ContentTitle,
                ContentText = _notification.ContentText,
                Defaults = _notification.Defaults,
                AutoCancel = _notification.AutoCancel
            };
        }
    }
}
