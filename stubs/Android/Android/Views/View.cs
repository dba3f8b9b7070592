// Stand-in of Android.Views (View, ViewGroup, LayoutInflater over the app's layout XML, Window, menus) and Android.Util's IAttributeSet and ComplexUnitType.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceURI, string name);
    }

    // The attributes of one layout element.
    internal class XmlAttributeSet : IAttributeSet
    {
        readonly XElement element;
        readonly XAttribute[] attributes;

        internal XmlAttributeSet(XElement element)
        {
            this.element = element;
            attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToArray();
        }

        public int AttributeCount => attributes.Length;
        public string GetAttributeName(int index) => attributes[index].Name.LocalName;
        public string GetAttributeValue(int index) => attributes[index].Value;
        public string GetAttributeValue(string namespaceURI, string name) => (string)element.Attribute(XNamespace.Get(namespaceURI ?? "") + name);
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { Center = 17 }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        /// <summary>
        /// Only id, visibility and enabled are read. Other attributes that the View constructor
        /// handles, such as background or clickable, are ignored.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context)
        {
            var id = Attr(attrs, "id");
            if (id != null) Id = AppResources.Id("id", id.Substring(id.IndexOf('/') + 1));
            Visibility = Attr(attrs, "visibility") switch { "invisible" => ViewStates.Invisible, "gone" => ViewStates.Gone, _ => ViewStates.Visible };
            Enabled = Attr(attrs, "enabled") != "false";
        }

        internal static string Attr(IAttributeSet attrs, string name) => attrs?.GetAttributeValue(Device.AndroidNs.NamespaceName, name);

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Selected { get; set; }
        public bool Pressed { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Drawable Background { get; set; }

        public event EventHandler Click;
        internal bool HasClick => Click != null;

        public virtual bool PerformClick()
        {
            if (Click == null) return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        public View FindViewById(int id) => Find(id);
        public T FindViewById<T>(int id) where T : View => (T)Find(id);
        internal virtual View Find(int id) => Id == id ? this : null;

        public void SetBackgroundResource(int resid) => Background = AppResources.Drawable(resid);
        public void SetBackgroundColor(Color color) => Background = new Drawable($"#{color.ToArgb():x8}");
        public void Invalidate() { }
    }

    public abstract class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal IEnumerable<View> Children => children;
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public virtual void AddView(View child)
        {
            if (child.Parent != null) throw new Java.Lang.Exception("java.lang.IllegalStateException: The specified child already has a parent. You must call removeView() on the child's parent first.");
            children.Add(child);
            child.Parent = this;
        }

        public void RemoveView(View view)
        {
            if (children.Remove(view)) view.Parent = null;
        }

        public void RemoveAllViews()
        {
            children.ForEach(c => c.Parent = null);
            children.Clear();
        }

        public void RemoveAllViewsInLayout() => RemoveAllViews();

        internal override View Find(int id) => base.Find(id) ?? children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;

            public LayoutParams(int width, int height) { Width = width; Height = height; }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom) => (LeftMargin, TopMargin, RightMargin, BottomMargin) = (left, top, right, bottom);
        }
    }

    public class Window : Java.Lang.Object
    {
        internal Window() { }

        /// <summary>
        /// This has no effect here, while Window.setLayout sets the window's width and height.
        /// </summary>
        public void SetLayout(int width, int height) { }
    }

    public class InflateException : Java.Lang.Exception
    {
        public InflateException(string message) : base(message) { }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, Func<Context, IAttributeSet, View>> Views = new Dictionary<string, Func<Context, IAttributeSet, View>>
        {
            ["View"] = (c, a) => new View(c, a),
            ["FrameLayout"] = (c, a) => new Widget.FrameLayout(c, a),
            ["LinearLayout"] = (c, a) => new Widget.LinearLayout(c, a),
            ["RelativeLayout"] = (c, a) => new Widget.RelativeLayout(c, a),
            ["ScrollView"] = (c, a) => new Widget.ScrollView(c, a),
            ["TextView"] = (c, a) => new Widget.TextView(c, a),
            ["Button"] = (c, a) => new Widget.Button(c, a),
            ["ImageView"] = (c, a) => new Widget.ImageView(c, a),
            ["ImageButton"] = (c, a) => new Widget.ImageButton(c, a),
            ["CheckBox"] = (c, a) => new Widget.CheckBox(c, a),
            ["RadioButton"] = (c, a) => new Widget.RadioButton(c, a),
            ["RadioGroup"] = (c, a) => new Widget.RadioGroup(c, a),
            ["ListView"] = (c, a) => new Widget.ListView(c, a),
            ["ProgressBar"] = (c, a) => new Widget.ProgressBar(c, a),
            ["WebView"] = (c, a) => new Webkit.WebView(c, a),
            ["android.support.v4.widget.DrawerLayout"] = (c, a) => new Support.V4.Widget.DrawerLayout(c, a),
            ["android.support.design.widget.NavigationView"] = (c, a) => new Support.Design.Widget.NavigationView(c, a),
            ["android.support.design.widget.TabLayout"] = (c, a) => new Support.Design.Widget.TabLayout(c, a),
            ["android.support.v4.view.ViewPager"] = (c, a) => new Support.V4.View.ViewPager(c, a),
            ["android.support.v7.widget.Toolbar"] = (c, a) => new Support.V7.Widget.Toolbar(c, a),
        };

        LayoutInflater(Context context) { Context = context; }

        public Context Context { get; }

        // Asked first for every element; a null answer lets the inflater create the view itself.
        public IFactory Factory { get; set; }

        public static LayoutInflater From(Context context) => context.inflater ??= new LayoutInflater(context);
        public static LayoutInflater FromContext(Context context) => From(context);
        public LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext) { Factory = Factory };

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Create(AppResources.Xml("layout", AppResources.Name(resource, "layout")).Root);
            // With a root but attachToRoot false, the view comes back without LayoutParameters.
            // LayoutInflater gives it layout params that the root generates from its layout_width
            // and layout_height.
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        View Create(XElement element)
        {
            var name = element.Name.LocalName;
            var attrs = new XmlAttributeSet(element);
            var view = Factory?.OnCreateView(name, Context, attrs) ?? CreateView(name, null, attrs);
            if (view is ViewGroup group)
                foreach (var child in element.Elements()) group.AddView(Create(child));
            return view;
        }

        // A framework view by its tag, else an app or library view by its class name (Java names have the namespace in lower case).
        public View CreateView(string name, string prefix, IAttributeSet attrs)
        {
            // Special layout tags such as merge, include and requestFocus have no entry and
            // contain no dot, so they end in InflateException. LayoutInflater handles these tags
            // itself.
            if (Views.TryGetValue(prefix + name, out var create)) return create(Context, attrs);
            var type = name.Contains('.') ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false, true)).FirstOrDefault(t => typeof(View).IsAssignableFrom(t)) : null;
            return type != null ? (View)Activator.CreateInstance(type, Context, attrs) : throw new InflateException("Binary XML file: Error inflating class " + name);
        }

        public interface IFactory
        {
            View OnCreateView(string name, Context context, IAttributeSet attrs);
        }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
        int Size();
        IMenuItem GetItem(int index);
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        bool IsVisible { get; }
        bool IsChecked { get; }
        IMenuItem SetVisible(bool visible);
        IMenuItem SetChecked(bool @checked);
    }

    // A menu inflated from Resources/menu/<name>.xml (groups and submenus flattened).
    internal class XmlMenu : Java.Lang.Object, IMenu
    {
        internal readonly List<XmlMenuItem> Items;

        internal XmlMenu(string reference)
        {
            Items = reference == null ? new List<XmlMenuItem>()
                : AppResources.Xml("menu", reference.Substring(reference.IndexOf('/') + 1)).Descendants("item").Select(e => new XmlMenuItem(e)).ToList();
        }

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public int Size() => Items.Count;
        public IMenuItem GetItem(int index) => Items[index];
    }

    internal class XmlMenuItem : Java.Lang.Object, IMenuItem
    {
        internal readonly string Title;

        internal XmlMenuItem(XElement e)
        {
            var id = (string)e.Attribute(Device.AndroidNs + "id");
            ItemId = id == null ? 0 : AppResources.Id("id", id.Substring(id.IndexOf('/') + 1));
            Title = AppResources.Text((string)e.Attribute(Device.AndroidNs + "title"));
            IsVisible = (string)e.Attribute(Device.AndroidNs + "visible") != "false";
            IsChecked = (string)e.Attribute(Device.AndroidNs + "checked") == "true";
        }

        public int ItemId { get; }
        public bool IsVisible { get; private set; }
        public bool IsChecked { get; private set; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
    }
}
