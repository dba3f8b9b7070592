// Stand-in of Android.App's Dialog, AlertDialog (+Builder) and ProgressDialog.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    /// <summary>
    /// Imitates Android dialogs: Show lists the dialog in DeviceScreen.Dialogs, Dismiss unlists it
    /// and runs the dismiss listener only if it was listed, and Press runs a button's handler and
    /// then dismisses.
    /// </summary>
    public class Dialog : Java.Lang.Object
    {
        internal string Title;
        internal View ContentView;
        internal bool Cancelable = true;
        internal Action DismissListener;

        public Dialog(Context context) { Context = context; }

        public Context Context { get; }
        public Window Window { get; } = new Window();
        public bool IsShowing { get; private set; }

        public void SetTitle(string title) => Title = title;
        public void SetContentView(View view) => ContentView = view;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) { }

        // Android's dismiss message is where a DialogFragment listens; null removes it.
        public void SetDismissMessage(Message msg)
        {
            if (msg == null) DismissListener = null;
        }

        public void Show()
        {
            lock (DeviceScreen.Dialogs)
                if (!DeviceScreen.Dialogs.Contains(this)) DeviceScreen.Dialogs.Add(this);
            IsShowing = true;
        }

        public void Hide() => IsShowing = false;

        public void Dismiss()
        {
            bool open;
            lock (DeviceScreen.Dialogs) open = DeviceScreen.Dialogs.Remove(this);
            IsShowing = false;
            if (open) DismissListener?.Invoke();
        }
    }

    public class AlertDialog : Dialog
    {
        internal const int Positive = -1, Negative = -2, Neutral = -3;
        internal string Message;
        internal View CustomTitle;
        internal readonly SortedDictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> Buttons = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>();

        protected AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => Message = message;
        public void SetMessage(Java.Lang.ICharSequence message) => Message = message?.ToString();
        public void SetCustomTitle(View customTitleView) => CustomTitle = customTitleView;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => Buttons[Positive] = (text, handler);

        // A button press runs its handler, then the dialog closes.
        internal void Press(int which)
        {
            Buttons[which].handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }

            public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
            public Builder SetMessage(string message) { dialog.SetMessage(message); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[Negative] = (text, handler); return this; }
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons[Neutral] = (text, handler); return this; }
            /// <summary>
            /// Returns the same dialog on every call in this stub, unlike Android, which builds a
            /// new dialog each time.
            /// </summary>
            public AlertDialog Create() => dialog;
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        public bool Indeterminate { get; set; }
        public int Max { get; set; } = 100;
        public int Progress { get; set; }
        internal ProgressDialogStyle Style;

        public void SetProgressStyle(ProgressDialogStyle style) => Style = style;
        /// <summary>
        /// Both format setters are ignored here, while Android changes the shown progress text.
        /// </summary>
        public void SetProgressNumberFormat(string format) { }
        public void SetProgressPercentFormat(Java.Text.NumberFormat format) { }
    }
}
