using MvvmCross;
using MvvmCross.ViewModels;
using MilaTro.Core.Utils;
using Brimeto.Logging;
using MilaTro.Core.Models;
using MilaTro.Core.Utils.Interfaces;
using MilaTro.Core.WebServices;
using MvvmCross.IoC;
using MilaTro.Core.WebServices.Interfaces;
using MilaTro.Core.ViewModels;

namespace MilaTro.Core
{
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            //Dependency injection registration
            // picks up classes in the assembly that end with "Service"
            CreatableTypes().EndingWith("Service").AsInterfaces().RegisterAsLazySingleton();

            // HomeViewModel is the start screen, so registration above must finish before the app
            // navigates to it.
            RegisterAppStart<HomeViewModel>();
        }
    }
}
