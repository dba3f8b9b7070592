// Stands in for MvvmCross's Android setup: the current top activity, the Android presenter and target bindings, run once by the launcher.
using Android.App;
using MvvmCross.Binding;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Presenters;

namespace MvvmCross.Platforms.Android
{
    public interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    public class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity => DeviceScreen.TopActivity;
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    public abstract class MvxAndroidSetup : MvxSetup
    {
        static bool initialized;

        internal static void EnsureInitialized<TSetup>() where TSetup : MvxAndroidSetup, new()
        {
            lock (typeof(MvxAndroidSetup))
                if (!initialized)
                {
                    new TSetup().Initialize();
                    initialized = true;
                }
        }

        protected override IMvxViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter();

        protected override void InitializePlatformServices()
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());
            base.InitializePlatformServices();
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            MvxAndroidTargetBindings.Register(registry);
            base.FillTargetFactories(registry);
        }
    }
}
