// Stands in for MvvmCross's setup: builds the container, registers the framework services, then runs the app's Initialize.
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Core
{
    // The platform's setup derives from this (presenter, platform services, target bindings); the app's Setup from that.
    public abstract class MvxSetup
    {
        public virtual void Initialize()
        {
            var ioc = MvxIoCProvider.Initialize();
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioc.RegisterSingleton<IMvxJsonConverter>(new MvxJsonConverter());
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
            ioc.RegisterSingleton<IMvxViewsContainer>(new MvxViewsContainer(GetViewAssemblies()));
            ioc.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter);
            var converters = new MvxValueConverterRegistry();
            ioc.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            var targets = new MvxTargetBindingFactoryRegistry();
            ioc.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targets);
            InitializePlatformServices();
            InitializeFirstChance();
            var app = CreateApp();
            ioc.RegisterSingleton(app);
            app.Initialize();
            converters.Fill(GetViewAssemblies());
            FillValueConverters(converters);
            FillTargetFactories(targets);
            InitializeLastChance();
        }

        protected abstract IMvxApplication CreateApp();

        // Made on first use, after setup.
        protected abstract IMvxViewPresenter CreateViewPresenter();

        // Where views and value converters are looked for: the assembly of the app's Setup.
        protected virtual IEnumerable<Assembly> GetViewAssemblies() => new[] { GetType().Assembly };

        protected virtual void InitializePlatformServices() { }

        protected virtual void InitializeFirstChance() { }

        protected virtual void InitializeLastChance() { }

        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry) { }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) { }
    }
}
