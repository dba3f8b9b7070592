/*
 * Registers the Android implementations of the core's platform, package, path, localisation and
 * logging services as lazily built singletons, configures logging, and sets up the static
 * AutoMapper maps from install entries and parts to the tree view's item types, all before the
 * framework's own first-chance initialisation runs.
 */
using AutoMapper;
using MilaTro.Core;
using MilaTro.Core.Application;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Interfaces;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Droid.Views.TreeView;
using MilaTro.Droid.Views.Utils;
using MvvmCross;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace MilaTro.Droid
{
    // The app's setup: its Android services, the log, and the maps that turn entries and parts into tree view items.
    public class Setup : MvxAppCompatSetup<App>
    {
        protected override void InitializeFirstChance()
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPlatformSupport, DroidPlatformSupport>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IPackageManager, AndroidPackageManager>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IApplicationPaths, ApplicationPaths>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<ILanguageLocaliser, LanguageLocaliser>();
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IApplicationLogger, ApplicationLogger>();
            // The logger is registered lazily, so resolving it here is what first builds it. That
            // way logging is configured before the base initialisation and everything after it
            // runs.
            Mvx.IoCProvider.Resolve<IApplicationLogger>().ConfigureLogging();
            Mapper.Initialize(config =>
            {
                config.CreateMap<IInstallEntry, InstallEntryItem>();
                config.CreateMap<Part, RelinquishPartsItem>();
            });
            base.InitializeFirstChance();
        }
    }
}
