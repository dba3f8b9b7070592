// Stands in for MvvmCross's navigation service: makes or takes the view model, runs its lifecycle, has the presenter show its view.
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    // The platform's presenter, registered by its setup; Show may be called from any thread.
    public interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
    }
}

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;

        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>;

        Task<TResult> Navigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        public async Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            await MvxViewModelLoader.RunLifecycle(viewModel, null);
            return await Show(viewModel, presentationBundle);
        }

        public async Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
        {
            var viewModel = Mvx.IoCProvider.IoCConstruct<TViewModel>();
            await MvxViewModelLoader.RunLifecycle(viewModel, () => viewModel.Prepare(param));
            return await Show(viewModel, presentationBundle);
        }

        // Completes with the result the view sets on CloseCompletionSource.
        public async Task<TResult> Navigate<TParameter, TResult>(IMvxViewModel<TParameter, TResult> viewModel, TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            // A fresh source each time, so an instance can be shown again; the awaiting code does not run inside the view's callback.
            viewModel.CloseCompletionSource = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            await MvxViewModelLoader.RunLifecycle(viewModel, () => viewModel.Prepare(param));
            if (!await Show(viewModel, presentationBundle))
                return default;
            return await viewModel.CloseCompletionSource.Task is TResult result ? result : default;
        }

        private static Task<bool> Show(IMvxViewModel viewModel, IMvxBundle presentationBundle)
        {
            if (!Mvx.IoCProvider.TryResolve<IMvxViewPresenter>(out var presenter))
                return Task.FromResult(false);
            return presenter.Show(new MvxViewModelInstanceRequest(viewModel) { PresentationValues = presentationBundle?.Data });
        }
    }
}
