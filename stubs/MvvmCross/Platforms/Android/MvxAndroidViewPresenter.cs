// Stands in for MvvmCross's Android presenter: shows activities, fragments (by MvxFragmentPresentation) and dialog fragments on the main thread.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MvxFragmentPresentationAttribute : Attribute
    {
        public MvxFragmentPresentationAttribute() { }

        public MvxFragmentPresentationAttribute(Type activityHostViewModelType, int fragmentContentId)
        {
            ActivityHostViewModelType = activityHostViewModelType;
            FragmentContentId = fragmentContentId;
        }

        // None: the top activity.
        public Type ActivityHostViewModelType { get; set; }
        public int FragmentContentId { get; set; } = global::Android.Resource.Id.Content;
        // A fragment of this type (in the top activity) hosts it in its child fragments.
        public Type FragmentHostViewType { get; set; }
        public bool AddToBackStack { get; set; }
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    // Carries a navigation request to the activity it starts. A view model instance goes to the first activity made from the intent; one restarted from it gets a new view model.
    public static class MvxAndroidViewModelRequests
    {
        /// <summary>
        /// The request is kept in memory against the Intent object, so it is gone once the process
        /// restarts; MvvmCross instead writes the request into the intent's extras.
        /// </summary>
        static readonly ConditionalWeakTable<Intent, MvxViewModelRequest> requests = new ConditionalWeakTable<Intent, MvxViewModelRequest>();

        internal static void Attach(Intent intent, MvxViewModelRequest request) => requests.AddOrUpdate(intent, request);

        // No request (an activity the host launched): the app start's view model, where this activity is its view.
        internal static IMvxViewModel Load(Activity activity)
        {
            if (Mvx.IoCProvider == null)
                return null;
            MvxViewModelRequest request = null;
            if (activity.Intent != null && requests.TryGetValue(activity.Intent, out request))
            {
                if (request is MvxViewModelInstanceRequest)
                    requests.AddOrUpdate(activity.Intent, new MvxViewModelRequest(request.ViewModelType));
            }
            else if (Mvx.IoCProvider.TryResolve<IMvxAppStart>(out var start) && start.GetType().IsGenericType)
            {
                var type = start.GetType().GetGenericArguments()[0];
                if (Mvx.IoCProvider.Resolve<IMvxViewsContainer>().GetViewType(type) == activity.GetType())
                    request = new MvxViewModelRequest(type);
            }
            return request == null ? null : Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
        }
    }
}

namespace MvvmCross.Platforms.Android.Presenters
{
    public class MvxAndroidViewPresenter : IMvxViewPresenter
    {
        public Task<bool> Show(MvxViewModelRequest request)
        {
            var shown = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            void Run()
            {
                try
                {
                    ShowView(request);
                    shown.SetResult(true);
                }
                catch (Exception e)
                {
                    shown.SetException(e);
                }
            }
            if (Looper.MyLooper() == Looper.MainLooper)
                Run();
            else
                new Handler(Looper.MainLooper).Post(Run);
            return shown.Task;
        }

        static void ShowView(MvxViewModelRequest request)
        {
            var viewType = Mvx.IoCProvider.Resolve<IMvxViewsContainer>().GetViewType(request.ViewModelType);
            if (typeof(Activity).IsAssignableFrom(viewType))
            {
                ShowActivity(viewType, request);
                return;
            }
            var fragment = (Fragment)Activator.CreateInstance(viewType);
            ((IMvxView)fragment).ViewModel = Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
            if (fragment is DialogFragment dialog)
                dialog.Show(TopActivity(viewType).SupportFragmentManager, viewType.Name);
            else
                ShowFragment(fragment, viewType.GetCustomAttribute<MvxFragmentPresentationAttribute>() ?? new MvxFragmentPresentationAttribute());
        }

        static FragmentActivity TopActivity(Type viewType)
            => DeviceScreen.TopActivity as FragmentActivity ?? throw new InvalidOperationException($"No activity to show {viewType.Name} in");

        static void ShowActivity(Type viewType, MvxViewModelRequest request)
        {
            Context from = DeviceScreen.TopActivity ?? Application.Context;
            var intent = new Intent(from, viewType);
            if (!(from is Activity))
                intent.AddFlags(ActivityFlags.NewTask);
            MvxAndroidViewModelRequests.Attach(intent, request);
            from.StartActivity(intent);
        }

        // With a host view model its activity is brought up first when another one is on top.
        static void ShowFragment(Fragment fragment, MvxFragmentPresentationAttribute attribute)
        {
            if (attribute.ActivityHostViewModelType == null)
            {
                Add(TopActivity(fragment.GetType()), fragment, attribute);
                return;
            }
            var host = Mvx.IoCProvider.Resolve<IMvxViewsContainer>().GetViewType(attribute.ActivityHostViewModelType);
            if (!host.IsInstanceOfType(DeviceScreen.TopActivity))
                ShowActivity(host, new MvxViewModelRequest(attribute.ActivityHostViewModelType));
            WhenOnTop(host, activity => Add(activity, fragment, attribute));
        }

        // A started activity comes up after the current message: look again until it is on top.
        static void WhenOnTop(Type activityType, Action<FragmentActivity> action)
        {
            if (DeviceScreen.TopActivity is FragmentActivity top && activityType.IsInstanceOfType(top))
                action(top);
            else
                new Handler(Looper.MainLooper).Post(() => WhenOnTop(activityType, action));
        }

        static void Add(FragmentActivity activity, Fragment fragment, MvxFragmentPresentationAttribute attribute)
        {
            var manager = activity.SupportFragmentManager;
            var name = fragment.GetType().Name;
            if (attribute.FragmentHostViewType != null)
                manager = (Find(manager, attribute.FragmentHostViewType)
                    ?? throw new InvalidOperationException($"No {attribute.FragmentHostViewType.Name} to host {name}")).ChildFragmentManager;
            var transaction = manager.BeginTransaction().Replace(attribute.FragmentContentId, fragment, name);
            if (attribute.AddToBackStack)
                transaction.AddToBackStack(name);
            transaction.Commit();
        }

        static Fragment Find(FragmentManager manager, Type type)
        {
            manager.ExecutePendingTransactions();
            return manager.Fragments.FirstOrDefault(type.IsInstanceOfType)
                ?? manager.Fragments.Select(f => Find(f.ChildFragmentManager, type)).FirstOrDefault(f => f != null);
        }
    }
}
