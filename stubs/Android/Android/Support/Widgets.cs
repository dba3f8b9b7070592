// Stand-in of the Support libraries' V4 View/Widget/Content (ViewPager, PagerAdapter, DrawerLayout, ContextCompat, PermissionChecker, FileProvider), V7 App/Widget (AppCompatActivity, ActionBar, Toolbar) and Design.Widget (NavigationView, TabLayout).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        internal event Action Changed;

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.Exception("java.lang.UnsupportedOperationException: Required method instantiateItem was not overridden");
        public virtual void FinishUpdate(ViewGroup container) { }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    // Instantiates every page of its adapter after the current message (as a layout pass would) and shows the current one.
    public class ViewPager : ViewGroup
    {
        readonly List<Java.Lang.Object> pages = new List<Java.Lang.Object>();
        PagerAdapter adapter;
        int current;
        bool posted;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal event Action Changed;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null) adapter.Changed -= Update;
                adapter = value;
                pages.Clear();
                current = 0;
                if (value != null) value.Changed += Update;
                Update();
            }
        }

        public int OffscreenPageLimit { get; set; } = 1;

        public int CurrentItem
        {
            get => current;
            set
            {
                // Out-of-range values and a missing adapter are ignored here, while ViewPager
                // clamps the item into 0..Count-1 and returns early only when there is no adapter
                // or no pages.
                if (adapter == null || value < 0 || value >= adapter.Count) return;
                current = value;
                Changed?.Invoke();
            }
        }

        internal Android.Views.View CurrentView => current < pages.Count ? Children.FirstOrDefault(c => adapter.IsViewFromObject(c, pages[current])) : null;

        void Update()
        {
            Changed?.Invoke();
            if (posted) return;
            posted = true;
            Looper.MainLooper.Post(() =>
            {
                posted = false;
                if (adapter == null) return;
                // Every page from the first one not yet created up to Count is instantiated,
                // whatever OffscreenPageLimit says, and no page is destroyed. ViewPager keeps only
                // the pages within that limit of the current one.
                for (int i = pages.Count; i < adapter.Count; i++) pages.Add(adapter.InstantiateItem(this, i));
                adapter.FinishUpdate(this);
            });
        }
    }
}

namespace Android.Support.V4.Widget
{
    public static class GravityCompat
    {
        public const int Start = 8388611;
    }

    public class DrawerLayout : ViewGroup
    {
        IDrawerListener listener;
        internal bool Open;

        public DrawerLayout(Context context) : base(context) { }
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        Android.Views.View Drawer => GetChildAt(ChildCount - 1);

        public void SetDrawerListener(IDrawerListener listener) => this.listener = listener;

        /// <summary>
        /// The gravity is ignored, the drawer is always the last child, and the listener is told at
        /// once. DrawerLayout finds the drawer by gravity, throws when none matches, and reports
        /// after its animation.
        /// </summary>
        public void OpenDrawer(int gravity)
        {
            if (Open) return;
            Open = true;
            listener?.OnDrawerOpened(Drawer);
        }

        public void CloseDrawers()
        {
            if (!Open) return;
            Open = false;
            listener?.OnDrawerClosed(Drawer);
        }

        public interface IDrawerListener
        {
            void OnDrawerOpened(Android.Views.View drawerView);
            void OnDrawerClosed(Android.Views.View drawerView);
        }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => AppResources.Color(id);
        public static Drawable GetDrawable(Context context, int id) => AppResources.Drawable(id);
        public static Permission CheckSelfPermission(Context context, string permission) => Device.Granted(permission) ? Permission.Granted : Permission.Denied;
    }

    public static class PermissionChecker
    {
        public const int PermissionGranted = 0, PermissionDenied = -1;

        public static int CheckSelfPermission(Context context, string permission) => Device.Granted(permission) ? PermissionGranted : PermissionDenied;
    }

    // Uris of the form content://<authority>/root/<absolute path>, which the package installer resolves back to the file.
    public class FileProvider : Java.Lang.Object
    {
        /// <summary>
        /// The file's path goes under a fixed root segment and no configured paths are read.
        /// FileProvider maps the file through its XML paths and throws for a file outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.Parse($"content://{authority}/root{file.AbsolutePath}");
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar = toolbar == null ? null : new ActionBar();
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar() { }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) { }
        public void SetHomeButtonEnabled(bool enabled) { }
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, Android.Support.V7.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }

        public void SyncState() { }
        public void OnDrawerOpened(Android.Views.View drawerView) { }
        public void OnDrawerClosed(Android.Views.View drawerView) { }
    }
}

namespace Android.Support.Design.Widget
{
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { Menu = new XmlMenu(attrs?.GetAttributeValue(Device.AppNs.NamespaceName, "menu")); }

        public IMenu Menu { get; }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        internal void Select(IMenuItem item) => NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(true, item));

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem) { Handled = handled; MenuItem = menuItem; }
            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }

    public class TabLayout : ViewGroup
    {
        readonly List<Tab> tabs = new List<Tab>();
        Android.Support.V4.View.ViewPager pager;

        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int TabCount => tabs.Count;
        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        // Tabs follow the pager's adapter titles; selecting a tab shows its page.
        public void SetupWithViewPager(Android.Support.V4.View.ViewPager viewPager)
        {
            // A null pager throws here, while TabLayout accepts null to unlink.
            pager = viewPager;
            viewPager.Changed += Refresh;
            Refresh();
        }

        void Refresh()
        {
            tabs.Clear();
            for (int i = 0; i < (pager.Adapter?.Count ?? 0); i++) tabs.Add(new Tab(this, i, pager.Adapter.GetPageTitleFormatted(i)?.ToString()));
        }

        public sealed class Tab : Java.Lang.Object
        {
            readonly TabLayout parent;

            internal Tab(TabLayout parent, int position, string text) { this.parent = parent; Position = position; Text = text; }

            public int Position { get; }
            public string Text { get; }
            public bool IsSelected => parent.pager?.CurrentItem == Position;
            public void Select() { if (parent.pager != null) parent.pager.CurrentItem = Position; }
        }
    }
}
