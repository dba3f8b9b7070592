// Stands in for MvvmCross's view model requests and loader (construction by IoC, then the lifecycle).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Navigation.EventArguments;

namespace MvvmCross.Navigation.EventArguments
{
    public interface IMvxNavigateEventArgs
    {
    }
}

namespace MvvmCross.ViewModels
{
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public MvxViewModelRequest(Type viewModelType, IMvxBundle parameterBundle, IMvxBundle presentationBundle) : this(viewModelType)
        {
            ParameterValues = parameterBundle?.Data;
            PresentationValues = presentationBundle?.Data;
        }

        public Type ViewModelType { get; }
        public IDictionary<string, string> ParameterValues { get; }
        public IDictionary<string, string> PresentationValues { get; set; }
    }

    // A request for a view model that already exists (the one navigation made or was given).
    public class MvxViewModelInstanceRequest : MvxViewModelRequest
    {
        public MvxViewModelInstanceRequest(IMvxViewModel viewModel) : base(viewModel.GetType())
        {
            ViewModelInstance = viewModel;
        }

        public IMvxViewModel ViewModelInstance { get; }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// The savedState, navigationArgs and request's ParameterValues are ignored in this stub,
        /// whereas MvvmCross passes parameters to Init and saved state to ReloadState before
        /// calling Start.
        /// </summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest)
                return instanceRequest.ViewModelInstance;
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            RunLifecycle(viewModel, null);
            return viewModel;
        }

        // Start, then Prepare, then Prepare(parameter), then Initialize.
        internal static Task RunLifecycle(IMvxViewModel viewModel, Action prepareParameter)
        {
            viewModel.Start();
            viewModel.Prepare();
            prepareParameter?.Invoke();
            return viewModel.Initialize();
        }
    }
}
