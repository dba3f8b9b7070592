/*
 * Base activity for the app's screens. On creation it logs the API level and app version, hooks
 * process-wide exception handlers that log errors until the screen is destroyed, inflates the
 * subclass layout and uses an optional toolbar as the action bar. It also turns Android's
 * start-for-result callbacks into awaitable tasks. A request gets a code and is stored as pending,
 * moves to a finished list when OnActivityResult arrives, and has its task completed only on the
 * next OnResume, so awaiting code continues once this screen is active again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Java.Lang;
using MvvmCross;
using Brimeto.Logging;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Utils;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Droid.Interfaces;
using Environment = System.Environment;
using Exception = System.Exception;

namespace MilaTro.Droid.Views
{
    /// <summary>
    /// Subclasses supply LayoutResource; logging, toolbar setup and async activity results come
    /// from here.
    /// </summary>
    public abstract class BaseView : MvvmCross.Droid.Support.V7.AppCompat.MvxAppCompatActivity
    {
        /// <summary>
        ///     Gets the layout resource for descendant's user interface
        /// </summary>
        /// <value>The layout resource.</value>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
        protected abstract int LayoutResource { get; }

        /// <summary>
        /// Null when the layout has no view with the toolbar id.
        /// </summary>
        protected Toolbar Toolbar { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Appended after the version name in the log line below, giving "<version name> -
            // Legacy".
            string desc = "Legacy";
            Log.Instance<BaseView>(this).Debug(
                string.Format("The application runs on Android API level {0}", Android.OS.Build.VERSION.SdkInt)
            );
            // Both services are resolved from the MvvmCross container on every screen creation, so
            // they must be registered before any screen is created.
            Log.Instance<BaseView>(this).Debug(
                string.Format("Application Version Number {0} - {1}",
                    Mvx.IoCProvider.Resolve<IPackageManager>().GetPackageVersionName(Mvx.IoCProvider.Resolve<IPlatformSupport>().PackageName), desc
                )
            );

            // Each OnCreate adds these handlers and OnDestroy removes them, so only screens that
            // are still alive hold a set. An error is then logged once for each set.
            SetupUnhandledExceptionHandler();

            // The layout must be inflated before the toolbar lookup below, since FindViewById
            // searches the content view.
            SetContentView(LayoutResource);

            Toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            // When the layout lacks a toolbar, the action bar setup and the up/home buttons are
            // skipped.
            if (Toolbar != null)
            {
                SetSupportActionBar(Toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeButtonEnabled(true);
            }
        }

        /// <summary>
        /// Named methods are subscribed rather than lambdas so that OnDestroy can unsubscribe the
        /// same delegates.
        /// </summary>
        private void SetupUnhandledExceptionHandler()
        {
            #region UnhandledExceptionHandler for the app

            AppDomain.CurrentDomain.UnhandledException += AndroidEnvironnmentOnUnhandledException;
            TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
            AndroidEnvironment.UnhandledExceptionRaiser += OnUnhandledExceptionRaiser;
            #endregion
        }

        protected override void OnDestroy()
        {
            // The events are process-wide, so unsubscribing here also stops them from keeping the
            // destroyed activity referenced.
            AppDomain.CurrentDomain.UnhandledException -= AndroidEnvironnmentOnUnhandledException;
            TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;
            AndroidEnvironment.UnhandledExceptionRaiser -= OnUnhandledExceptionRaiser;
            base.OnDestroy();
        }

        #region Private Data

        /// <summary>
        /// Requests started by this screen whose result has not arrived yet, keyed by request code.
        /// </summary>
        private readonly Dictionary<int, PendingActivityResult> pendingActivities = new Dictionary<int, PendingActivityResult>();
        /// <summary>
        /// Results received in OnActivityResult but not yet handed to their tasks; drained in
        /// OnResume.
        /// </summary>
        private readonly List<PendingActivityResult> finishedActivities = new List<PendingActivityResult>();
        /// <summary>
        /// The counter is static, so codes increase across all screens in the process. The first
        /// request anywhere gets 1000 and the next gets 1001, so codes from different screens do
        /// not collide.
        /// </summary>
        private static int nextId = 1000;

        #endregion Private Data

        #region Methods

        public Task<IAsyncActivityResult> StartActivityForResultAsync<TActivity>(CancellationToken cancellationToken = default(CancellationToken))
        {
            // Starts the activity by its type, using the request code chosen by
            // CommonStartActivityForResult.
            void Invoker(int requestCode) => StartActivityForResult(typeof(TActivity), requestCode);
            return CommonStartActivityForResult(Invoker, cancellationToken);
        }

        public Task<IAsyncActivityResult> StartActivityForResultAsync(Intent intent, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Invoker is a local function declared below that captures intent; C# allows it to be
            // used before its declaration.
            return CommonStartActivityForResult(Invoker, cancellationToken);

            void Invoker(int requestCode) => StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// A known request moves from pending to finished without completing its task. Codes not
        /// issued here pass straight to the base class.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (pendingActivities.TryGetValue(requestCode, out PendingActivityResult result))
            {
                result.SetResult(resultCode, data);
                pendingActivities.Remove(requestCode);
                finishedActivities.Add(result);
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Tasks are completed here rather than in OnActivityResult, so continuations of the
            // awaited task run with this screen resumed.
            CompleteActivities();
        }

        #endregion Methods

        #region Private Methods

        /// <summary>
        ///     Common method used when starting an activity for results.
        /// </summary>
        /// <returns>The start activity for result.</returns>
        /// <param name="invoker">Invoker.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        private Task<IAsyncActivityResult> CommonStartActivityForResult(Action<int> invoker, CancellationToken cancellationToken)
        {
            // The pending entry is added before the activity is launched, so its code is already
            // registered when the result comes back.
            var activityResult = CreateNextPendingResult();
            invoker(activityResult.RequestCode);

            if (cancellationToken.CanBeCanceled)
            {
                // On cancellation, the child activity started with this code is closed through
                // FinishActivity; this callback does not complete the task.
                cancellationToken.Register(() => FinishActivity(activityResult.RequestCode));
            }
            return activityResult.ResultTask;
        }

        /// <summary>
        ///     Complete any activities that have finished and return their information when we only need to
        ///     respond to the passed-in Task.
        /// </summary>
        private void CompleteActivities()
        {
            // Each finished result is completed once, because it was removed from
            // pendingActivities when it was added here.
            foreach (PendingActivityResult completed in finishedActivities)
            {
                // Finish the Task
                completed.Complete();
            }
            // The list is cleared after the loop instead of removing items during enumeration,
            // which would throw.
            finishedActivities.Clear();
        }

        private PendingActivityResult CreateNextPendingResult()
        {
            // Post-increment returns the current value and then advances the shared counter.
            int requestCode = nextId ++;
            PendingActivityResult result = new PendingActivityResult(requestCode);
            // Dictionary.Add throws on a duplicate key; the codes come from the increasing
            // counter.
            pendingActivities.Add(requestCode, result);
            return result;
        }

        private void AndroidEnvironnmentOnUnhandledException(object sender, UnhandledExceptionEventArgs unhandledExceptionEventArgs)
        {
            // ExceptionObject is typed as object; a value that is not an Exception is ignored and
            // nothing is logged.
            Exception er = unhandledExceptionEventArgs.ExceptionObject as Exception;
            if (er == null)
            {
                return;
            }
            // The stack trace and the message are logged as two separate error entries, in that
            // order.
            Log.Instance<BaseView>(this).Error(er.StackTrace);
            Log.Instance<BaseView>(this).Error(er.Message);
        }

        /// <summary>
        /// Receives faulted tasks whose exception was never observed and logs the
        /// AggregateException the same way as the other handlers.
        /// </summary>
        private void TaskSchedulerOnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs unobservedTaskExceptionEventArgs)
        {
            System.AggregateException exception = unobservedTaskExceptionEventArgs.Exception;
            Log.Instance<BaseView>(this).Error(exception.StackTrace);
            Log.Instance<BaseView>(this).Error(exception.Message);
        }

        /// <summary>
        /// Logs the exception the Android runtime reports, with the stack trace first and then the
        /// message; the event args are left unchanged.
        /// </summary>
        private void OnUnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs raiseThrowableEventArgs)
        {
            System.Exception exception = raiseThrowableEventArgs.Exception;
            Log.Instance<BaseView>(this).Error(exception.StackTrace);
            Log.Instance<BaseView>(this).Error(exception.Message);
        }
        #endregion Private Methods

        /// <summary>
        /// Holds one request's code and result; ResultTask stays pending until Complete is called.
        /// </summary>
        private class PendingActivityResult : IAsyncActivityResult
        {
            private readonly TaskCompletionSource<IAsyncActivityResult> completionSource = new TaskCompletionSource<IAsyncActivityResult>();

            public PendingActivityResult(int requestCode)
            {
                RequestCode = requestCode;
            }

            /// <summary>
            /// Only stores the values; awaiting code sees them after Complete finishes the task.
            /// </summary>
            public void SetResult(Result result, Intent data)
            {
                ResultCode = result;
                Data = data;
            }

            public void Complete()
            {
                // TaskCompletionSource.SetResult throws if the task is already complete, so
                // Complete must run only once per instance.
                completionSource.SetResult(this);
            }

            /// <summary>
            ///     Gets the request code.
            /// </summary>
            /// <value>The request code.</value>
            public int RequestCode { get; private set; }

            #region Implementation of IAsyncActivityResult

            /// <summary>
            ///     Gets the result code.
            /// </summary>
            /// <value>The result code.</value>
            public Result ResultCode { get; private set; }

            /// <summary>
            ///     Gets the data.
            /// </summary>
            /// <value>The data.</value>
            public Intent Data { get; private set; }

            #endregion

            /// <summary>
            ///     Gets the task that completes when this activity is finished.
            /// </summary>
            /// <value>The task.</value>
            public Task<IAsyncActivityResult> ResultTask => completionSource.Task;
        }
    }
}
