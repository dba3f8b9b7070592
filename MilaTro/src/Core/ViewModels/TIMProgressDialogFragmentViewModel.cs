/*
 * Holds progress-dialog state and pushes changes to the view through Action callbacks the view
 * assigns. Each update first stores the latest message and progress in fields, so the view can
 * redraw from them, and then invokes the matching callback if one is set. Prepare reads two
 * display flags from a JSON bundle.
 */
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using MilaTro.Core.Utils;

namespace MilaTro.Core.ViewModels
{
    public class TIMProgressDialogFragmentViewModel : MvxViewModel<MvxBundle,bool>
    {
        public Action<string> UpdateProgress;
        public Action<string, int?> UpdateDeterminateProgress;
        public Action HideProgress;
        public Action DismissProgress;
        public Action CancellableAction;
        public string _message = "";
        public int? _progress;
        public bool _isIndeterminate = false;
        public bool _isDownload = false;

        public TIMProgressDialogFragmentViewModel()
        {
            CloseCompletionSource = new TaskCompletionSource<object>();
        }

        public void UpdateProgressDialog(string message)
        {
            _message = message;
            UpdateProgress?.Invoke(_message);
        }

        /// <summary>
        /// Progress is nullable and is passed to the view unchanged, null included.
        /// </summary>
        public void UpdateProgressDialog(string message, int? progress)
        {
            _message = message;
            _progress = progress;
            UpdateDeterminateProgress?.Invoke(_message, _progress);
        }

        public void HideProgressDialog()
        {
            HideProgress?.Invoke();
        }
        public void DismissProgressDialog ()
        {
            DismissProgress?.Invoke();
        }

        public override void Prepare(MvxBundle parameter)
        {
            // isDownload is read only for a determinate dialog; for an indeterminate one it stays
            // false even if the bundle contains it.
            _isIndeterminate = parameter.Read<bool>("isIndeterminate");
            if (!_isIndeterminate)
            {
                _isDownload = parameter.Read<bool>("isDownload");
            }
        }

        /// <summary>
        /// Only stores the action; this view model never invokes it.
        /// </summary>
        public void SetCancellableAction(Action Cancellable)
        {
            CancellableAction = Cancellable;
        }
    }
}
