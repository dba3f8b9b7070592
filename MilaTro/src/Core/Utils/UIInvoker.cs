/*
 * Runs an action on the UI thread of the current top activity, and silently drops the action when
 * no activity is on top.
 */
using System;
using Android.App;
using MvvmCross.Platforms.Android;

namespace MilaTro.Core.Utils
{
    public static class UIInvoker
    {

        public static void InvokeUI(this IMvxAndroidCurrentTopActivity topActivity, Action action)
        {
            if (topActivity.Activity != null)
            {
                topActivity.Activity.RunOnUiThread(action);
            }
        }
    }
}
