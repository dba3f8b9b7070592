// Stand-in of Android.Widget (layouts, text views, buttons, lists and adapters, Toast) and Android.Webkit.WebView.
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { Text = AppResources.Text(Attr(attrs, "text")); }

        public string Text { get => text; set => text = value ?? ""; }
        public GravityFlags Gravity { get; set; }
        public void SetTextSize(ComplexUnitType unit, float size) { }
        /// <summary>
        /// Text size and color are accepted and dropped, while TextView applies both when it draws.
        /// </summary>
        public void SetTextColor(Color color) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked, broadcasting;

        public CompoundButton(Context context) : base(context) { }
        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { isChecked = Attr(attrs, "checked") == "true"; }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        // As on Android, a change made by a CheckedChange handler is kept but not reported again.
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                if (value && this is RadioButton && Parent is RadioGroup group)
                    foreach (var other in group.Children)
                        if (other != this && other is RadioButton r) r.Checked = false;
                if (broadcasting) return;
                broadcasting = true;
                try { CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value)); }
                finally { broadcasting = false; }
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        /// <summary>
        /// The drawable is looked up and then discarded, while CompoundButton.setButtonDrawable
        /// makes it the button's check indicator.
        /// </summary>
        public void SetButtonDrawable(int resId) => AppResources.Drawable(resId);

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public override void Toggle()
        {
            if (!Checked) Checked = true;
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public Drawable Drawable { get; private set; }
        public void SetImageResource(int resId) => Drawable = AppResources.Drawable(resId);
        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { Indeterminate = Attr(attrs, "indeterminate") != "false"; }

        public bool Indeterminate { get; set; }
        public int Max { get; set; } = 100;
        /// <summary>
        /// Progress is stored as given, without the clamp to the Max range that
        /// ProgressBar.setProgress applies.
        /// </summary>
        public int Progress { get; set; }
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event Action Changed;

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void NotifyDataSetChanged() => Changed?.Invoke();
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        // The position SetSelection chose; -1 (INVALID_POSITION) for none.
        public int SelectedItemPosition { get; protected set; } = -1;

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    // Shows one child view per adapter item, rebuilt when the adapter reports a change.
    public class ListView : AdapterView
    {
        IListAdapter adapter;

        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old) old.Changed -= Refresh;
                adapter = value;
                if (value is BaseAdapter added) added.Changed += Refresh;
                Refresh();
            }
        }

        public void SetSelection(int position) => SelectedItemPosition = position;

        void Refresh()
        {
            RemoveAllViews();
            // Every item gets a view at once, always with a null convertView. ListView creates
            // views only for visible rows and passes recycled ones back.
            for (int i = 0; i < (adapter?.Count ?? 0); i++) AddView(adapter.GetView(i, null, this));
        }
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// The duration is ignored, and Show only records the text instead of displaying it.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => DeviceScreen.Record("toast: " + text);
    }
}

namespace Android.Webkit
{
    public class WebView : View
    {
        public WebView(Context context) : base(context) { }
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Url { get; private set; }
        /// <summary>
        /// Only the Url is recorded; nothing is fetched or rendered, unlike WebView.loadUrl.
        /// </summary>
        public void LoadUrl(string url) => Url = url;
    }
}
