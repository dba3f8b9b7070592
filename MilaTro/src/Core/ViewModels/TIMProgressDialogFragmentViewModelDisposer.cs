/*
 * Wraps a progress dialog so that a using block dismisses it on exit, including when an exception
 * is thrown. A null dialog makes Dispose do nothing.
 */
using System;

namespace MilaTro.Core.ViewModels
{
    public class TIMProgressDialogFragmentViewModelDisposer : IDisposable
    {
        private TIMProgressDialogFragmentViewModel viewModel;

        public TIMProgressDialogFragmentViewModelDisposer(TIMProgressDialogFragmentViewModel dialog)
        {
            viewModel = dialog;
        }

        public void Dispose()
        {
            viewModel?.DismissProgressDialog();
        }
    }
}
