// Stands in for MvvmCross's Android bindings: BindingInflate with local:MvxBind, the Android target bindings and MvxListView with its item template.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
            => owner.BindingInflate(resourceId, viewGroup, viewGroup != null);

        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToParent)
            => MvxBindingInflater.Inflate(owner as Context ?? (owner as Fragment)?.Activity ?? Application.Context, owner.BindingContext, resourceId, viewGroup, attachToParent);
    }

    // The inflater's factory: makes each view as the inflater would, then binds it by its local:MvxBind text.
    internal class MvxBindingInflater : LayoutInflater.IFactory
    {
        internal const string ResAuto = "http://schemas.android.com/apk/res-auto";
        readonly LayoutInflater inflater;
        readonly IMvxBindingContext bindingContext;

        MvxBindingInflater(LayoutInflater inflater, IMvxBindingContext bindingContext)
        {
            this.inflater = inflater;
            this.bindingContext = bindingContext;
        }

        internal static View Inflate(Context context, IMvxBindingContext bindingContext, int resourceId, ViewGroup viewGroup, bool attachToParent)
        {
            var inflater = LayoutInflater.From(context).CloneInContext(context);
            inflater.Factory = new MvxBindingInflater(inflater, bindingContext);
            return inflater.Inflate(resourceId, viewGroup, attachToParent);
        }

        public View OnCreateView(string name, Context context, IAttributeSet attrs)
        {
            var view = inflater.CreateView(name, null, attrs);
            var text = attrs.GetAttributeValue(ResAuto, "MvxBind");
            if (!string.IsNullOrWhiteSpace(text))
                bindingContext.Bind(view, text);
            return view;
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.Target
{
    // Text, Enabled, ItemsSource and ItemClick bind to the views' own properties (the registry's fallback).
    internal static class MvxAndroidTargetBindings
    {
        internal static void Register(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<View>("Visibility", view => new MvxSetterTargetBinding<View, object>(view,
                (v, value) => v.Visibility = value is ViewStates state ? state : value is true ? ViewStates.Visible : ViewStates.Gone));
            registry.RegisterCustomBindingFactory<View>("Click", view => new MvxViewClickBinding(view));
            registry.RegisterCustomBindingFactory<CompoundButton>("Checked", button => new MvxCompoundButtonCheckedBinding(button));
            foreach (var name in new[] { "Drawable", "ImageDrawable" })
                registry.RegisterCustomBindingFactory<ImageView>(name, image => new MvxSetterTargetBinding<ImageView, Drawable>(image, (v, value) => v.SetImageDrawable(value)));
        }
    }

    internal class MvxSetterTargetBinding<TView, TValue> : MvxTargetBinding<TView, TValue> where TView : class
    {
        readonly Action<TView, TValue> set;

        public MvxSetterTargetBinding(TView view, Action<TView, TValue> set) : base(view)
        {
            this.set = set;
        }

        protected override void SetValueImpl(TValue value) => set(Target, value);
    }

    internal class MvxViewClickBinding : MvxTargetBinding<View, ICommand>
    {
        ICommand command;

        public MvxViewClickBinding(View view) : base(view) { }

        /// <summary>
        /// This stub leaves the view's Enabled alone, whereas MvvmCross's Click binding sets
        /// Enabled from CanExecute and refreshes it on CanExecuteChanged.
        /// </summary>
        protected override void SetValueImpl(ICommand value)
        {
            Target.Click -= OnClick;
            command = value;
            if (value != null)
                Target.Click += OnClick;
        }

        void OnClick(object sender, EventArgs e)
        {
            if (command.CanExecute(null))
                command.Execute(null);
        }

        public override void Dispose() => Target.Click -= OnClick;
    }

    internal class MvxCompoundButtonCheckedBinding : MvxTargetBinding<CompoundButton, bool>
    {
        public MvxCompoundButtonCheckedBinding(CompoundButton button) : base(button)
        {
            button.CheckedChange += OnCheckedChange;
        }

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        protected override void SetValueImpl(bool value) => Target.Checked = value;

        void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) => FireValueChanged(e.IsChecked);

        public override void Dispose() => Target.CheckedChange -= OnCheckedChange;
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    // Shows its ItemsSource, each item through local:MvxItemTemplate="@layout/x" bound to the item (no template: the item's text); ItemClick runs a command with the item; SelectedItem selects an item.
    public class MvxListView : ListView
    {
        readonly MvxAdapter adapter;

        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var template = attrs.GetAttributeValue(BindingContext.MvxBindingInflater.ResAuto, "MvxItemTemplate");
            Adapter = adapter = new MvxAdapter(context, template == null ? 0 : context.Resources.GetIdentifier(template.Substring(template.IndexOf('/') + 1), "layout", context.PackageName));
            base.ItemClick += (sender, e) =>
            {
                var item = adapter.ItemAt(e.Position);
                if (ItemClick?.CanExecute(item) == true)
                    ItemClick.Execute(item);
            };
        }

        public IEnumerable ItemsSource
        {
            get => adapter.ItemsSource;
            set => adapter.ItemsSource = value;
        }

        public new ICommand ItemClick { get; set; }

        // Selects the item's position in ItemsSource (none when it is not there).
        public object SelectedItem
        {
            get => SelectedItemPosition < 0 ? null : adapter.ItemAt(SelectedItemPosition);
            set => SetSelection(adapter.GetPosition(value));
        }
    }

    public class MvxAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int itemTemplateId;
        readonly List<IMvxBindingContext> itemContexts = new List<IMvxBindingContext>();
        IEnumerable itemsSource;
        List<object> items = new List<object>();

        public MvxAdapter(Context context, int itemTemplateId)
        {
            this.context = context;
            this.itemTemplateId = itemTemplateId;
        }

        // A new source drops the bindings of the items shown before.
        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                // The source is copied once: unlike MvvmCross's MvxAdapter, this stub does not
                // follow INotifyCollectionChanged, so items added to the collection later appear
                // only after ItemsSource is set again.
                items = value?.Cast<object>().ToList() ?? new List<object>();
                itemContexts.ForEach(c => c.ClearAllBindings());
                itemContexts.Clear();
                NotifyDataSetChanged();
            }
        }

        public override int Count => items.Count;

        internal object ItemAt(int position) => items[position];

        public int GetPosition(object item) => items.IndexOf(item);

        public override Java.Lang.Object GetItem(int position) => null;

        public override long GetItemId(int position) => position;

        /// <summary>
        /// Unlike MvvmCross's MvxAdapter, which reuses convertView, this stub inflates and binds a
        /// new view on every call, and each item's binding context is kept until ItemsSource is
        /// next set.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (itemTemplateId == 0)
                return new TextView(context) { Text = items[position]?.ToString() };
            var bindingContext = new MvxBindingContext(items[position]);
            itemContexts.Add(bindingContext);
            return BindingContext.MvxBindingInflater.Inflate(context, bindingContext, itemTemplateId, parent, false);
        }
    }
}
