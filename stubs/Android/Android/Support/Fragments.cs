// Stand-in of the Support library's Android.Support.V4.App: FragmentActivity, Fragment, FragmentManager, FragmentTransaction, DialogFragment, FragmentPagerAdapter.
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
        FragmentManager fragments;

        public FragmentManager SupportFragmentManager => fragments ??= new FragmentManager(this, null);

        internal override void Dispatch(int fragmentState) => SupportFragmentManager.SetState(fragmentState);

        public override void OnBackPressed()
        {
            if (!SupportFragmentManager.PopBackStackImmediate()) base.OnBackPressed();
        }
    }

    public class Fragment : Java.Lang.Object
    {
        // 0 initializing, 1 created, 2 activity created (view made), 3 started, 4 resumed
        internal int state, containerId;
        internal FragmentManager manager;
        // Made with the fragment, so a fragment added to it at any time follows this one's state.
        internal readonly FragmentManager child;

        public Fragment() { child = new FragmentManager(null, this); }
        protected Fragment(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { child = new FragmentManager(null, this); }

        public FragmentActivity Activity => manager?.Activity;
        public Context Context => Activity;
        public Resources Resources => Activity.Resources;
        public Bundle Arguments { get; set; }
        /// <summary>
        /// Only stored in this stub; the support library keeps such a fragment's instance when the
        /// activity is re-created.
        /// </summary>
        public bool RetainInstance { get; set; }
        public Android.Views.View View { get; internal set; }
        public string Tag { get; internal set; }
        public int Id => containerId;
        public bool IsAdded => manager?.added.Contains(this) == true;
        public FragmentManager FragmentManager => manager;
        public FragmentManager ChildFragmentManager => child;
        public Fragment ParentFragment => manager?.parent;

        /// <summary>
        /// With no activity this throws a NullReferenceException, where the support library throws
        /// IllegalStateException for a fragment that is not attached.
        /// </summary>
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(Android.Views.View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        internal readonly Fragment parent;
        internal readonly List<Fragment> added = new List<Fragment>();
        readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>(), pending = new List<FragmentTransaction>();
        int state;

        internal FragmentManager(FragmentActivity activity, Fragment parent)
        {
            this.activity = activity;
            this.parent = parent;
        }

        internal FragmentActivity Activity => activity ?? parent.Activity;
        public IList<Fragment> Fragments => added.ToList();
        public int BackStackEntryCount => backStack.Count;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.containerId == id);
        public Fragment FindFragmentByTag(string tag) => tag == null ? null : added.LastOrDefault(f => f.Tag == tag);

        public void PopBackStack() => Looper.MainLooper.Post(() => PopBackStackImmediate());

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (backStack.Count == 0) return false;
            var last = backStack[^1];
            backStack.RemoveAt(backStack.Count - 1);
            last.Undo();
            return true;
        }

        public bool ExecutePendingTransactions()
        {
            bool any = false;
            while (true)
            {
                FragmentTransaction next;
                lock (pending)
                {
                    if (pending.Count == 0) return any;
                    next = pending[0];
                    pending.RemoveAt(0);
                }
                Run(next);
                any = true;
            }
        }

        internal void Enqueue(FragmentTransaction t)
        {
            lock (pending) pending.Add(t);
            Looper.MainLooper.Post(() => ExecutePendingTransactions());
        }

        internal void Run(FragmentTransaction t)
        {
            t.Do();
            if (t.backStack) backStack.Add(t);
        }

        internal void Add(Fragment f, int containerId, string tag)
        {
            f.manager = this;
            f.containerId = containerId;
            f.Tag = tag ?? f.Tag;
            added.Add(f);
            Move(f, state);
        }

        // A fragment removed by a back-stack transaction keeps its instance (view destroyed) until popped.
        internal void Remove(Fragment f, bool keep)
        {
            if (!added.Remove(f)) return;
            Move(f, keep ? 1 : 0);
            if (!keep) f.manager = null;
        }

        internal void SetState(int target)
        {
            bool up = target > state;
            state = target;
            foreach (var f in up ? added.ToList() : Enumerable.Reverse(added).ToList()) Move(f, target);
        }

        void Move(Fragment f, int target)
        {
            // This stub passes a null Bundle to every callback and saves no state, unlike the
            // support library.
            var dialog = f as DialogFragment;
            if (f.state < 1 && target >= 1)
            {
                f.state = 1;
                f.OnAttach(Activity);
                f.OnCreate(null);
                f.child?.SetState(1);
            }
            if (f.state < 2 && target >= 2)
            {
                f.state = 2;
                ViewGroup container = null;
                if (f.containerId != 0)
                    container = (parent != null ? parent.View?.FindViewById(f.containerId) : Activity.FindViewById(f.containerId)) as ViewGroup
                        ?? throw new Java.Lang.Exception($"java.lang.IllegalArgumentException: No view found for id 0x{f.containerId:x} ({AppResources.IdName(f.containerId)}) for fragment {f.GetType().Name}");
                else if (dialog != null)
                    dialog.Dialog = dialog.OnCreateDialog(null);
                f.View = f.OnCreateView(LayoutInflater.From(Activity), container, null);
                if (f.View != null)
                {
                    container?.AddView(f.View);
                    f.OnViewCreated(f.View, null);
                }
                f.OnActivityCreated(null);
                dialog?.Attach();
                f.child?.SetState(2);
                f.OnViewStateRestored(null);
            }
            if (f.state < 3 && target >= 3) { f.state = 3; f.OnStart(); f.child?.SetState(3); }
            if (f.state < 4 && target >= 4) { f.state = 4; f.OnResume(); f.child?.SetState(4); }
            if (f.state > 3 && target < 4) { f.child?.SetState(3); f.state = 3; f.OnPause(); }
            if (f.state > 2 && target < 3) { f.child?.SetState(2); f.state = 2; f.OnStop(); }
            if (f.state > 1 && target < 2)
            {
                f.child?.SetState(1);
                f.state = 1;
                f.OnDestroyView();
                f.View?.Parent?.RemoveView(f.View);
                f.View = null;
            }
            if (f.state > 0 && target < 1) { f.child?.SetState(0); f.state = 0; f.OnDestroy(); f.OnDetach(); }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        class Op
        {
            internal int Cmd, Id;
            internal Fragment Fragment;
            internal string Tag;
            internal readonly List<Fragment> Replaced = new List<Fragment>();
        }

        const int AddOp = 1, ReplaceOp = 2, RemoveOp = 3;
        readonly FragmentManager manager;
        readonly List<Op> ops = new List<Op>();
        internal bool backStack;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        FragmentTransaction With(int cmd, int id, Fragment fragment, string tag)
        {
            ops.Add(new Op { Cmd = cmd, Id = id, Fragment = fragment, Tag = tag });
            return this;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => With(AddOp, containerViewId, fragment, tag);
        public FragmentTransaction Add(Fragment fragment, string tag) => With(AddOp, 0, fragment, tag);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => With(ReplaceOp, containerViewId, fragment, tag);
        public FragmentTransaction Remove(Fragment fragment) => With(RemoveOp, 0, fragment, null);

        /// <summary>
        /// The name is dropped in this stub; the support library keeps it so that PopBackStack can
        /// return to a named entry.
        /// </summary>
        public FragmentTransaction AddToBackStack(string name)
        {
            backStack = true;
            return this;
        }

        public int Commit()
        {
            // A second Commit of the same transaction queues it again here, where the support
            // library throws IllegalStateException. Back-stack transactions get an id there, but
            // -1 is returned for them here too.
            manager.Enqueue(this);
            return -1;
        }

        public int CommitAllowingStateLoss() => Commit();
        public void CommitNowAllowingStateLoss() => manager.Run(this);

        internal void Do()
        {
            foreach (var op in ops)
            {
                if (op.Cmd == ReplaceOp)
                    foreach (var old in manager.added.Where(f => f.containerId == op.Id).ToList())
                    {
                        op.Replaced.Add(old);
                        manager.Remove(old, backStack);
                    }
                if (op.Cmd == RemoveOp) manager.Remove(op.Fragment, backStack);
                else manager.Add(op.Fragment, op.Id, op.Tag);
            }
        }

        internal void Undo()
        {
            foreach (var op in Enumerable.Reverse(ops))
            {
                if (op.Cmd == RemoveOp) manager.Add(op.Fragment, op.Fragment.containerId, op.Fragment.Tag);
                else manager.Remove(op.Fragment, false);
                op.Replaced.ForEach(old => manager.Add(old, old.containerId, old.Tag));
            }
        }
    }

    // Shown as a dialog when added without a container: OnCreateDialog before OnCreateView, shown on start, dismissed with the view.
    public class DialogFragment : Fragment
    {
        bool cancelable = true, dismissed;

        public DialogFragment() { }
        protected DialogFragment(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Dialog Dialog { get; internal set; }

        public bool Cancelable
        {
            get => cancelable;
            set { cancelable = value; Dialog?.SetCancelable(value); }
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public void Dismiss() => DismissAllowingStateLoss();

        public void DismissAllowingStateLoss()
        {
            if (dismissed) return;
            dismissed = true;
            Dialog?.Dismiss();
            FragmentManager?.BeginTransaction().Remove(this).CommitAllowingStateLoss();
        }

        internal void Attach()
        {
            if (Dialog == null) return;
            if (View != null) Dialog.SetContentView(View);
            Dialog.SetCancelable(cancelable);
            Dialog.DismissListener = DismissAllowingStateLoss;
        }

        public override void OnStart() => Dialog?.Show();
        public override void OnStop() => Dialog?.Hide();

        public override void OnDestroyView()
        {
            if (Dialog == null) return;
            dismissed = true;
            Dialog.Dismiss();
            Dialog = null;
        }
    }

    /// <summary>
    /// This stub never detaches pages: unlike the support library's adapter, it has no DestroyItem
    /// or SetPrimaryItem override, so added fragments stay in the manager.
    /// </summary>
    public abstract class FragmentPagerAdapter : PagerAdapter
    {
        readonly FragmentManager manager;
        FragmentTransaction current;

        public FragmentPagerAdapter(FragmentManager fm) { manager = fm; }

        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var tag = $"android:switcher:{container.Id}:{GetItemId(position)}";
            var fragment = manager.FindFragmentByTag(tag);
            if (fragment == null) (current ??= manager.BeginTransaction()).Add(container.Id, fragment = GetItem(position), tag);
            return fragment;
        }

        public override void FinishUpdate(ViewGroup container)
        {
            current?.CommitNowAllowingStateLoss();
            current = null;
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }
}
