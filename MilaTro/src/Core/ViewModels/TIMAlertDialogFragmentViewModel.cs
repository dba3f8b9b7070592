/*
 * Holds the state of an alert dialog and connects it to its view. Prepare records the dialog type.
 * SetMessage stores the title and message and pushes them to the view through a callback.
 * PublishResponse reports the user's choice to subscribers through the messenger.
 */
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using System;
using System.Threading.Tasks;
using MilaTro.Core.Models;
using MilaTro.Core.Models.Enums;

namespace MilaTro.Core.ViewModels
{
    public class TIMAlertDialogFragmentViewModel : MvxViewModel<AlertDialogTypes, bool>
    {
        IMvxMessenger _messenger;
        public string _message;
        public string _title;
        public Action<string, string> SetTitleAndMessage;
        public AlertDialogTypes _dialogtype;
        public TIMAlertDialogFragmentViewModel()
        {
            // The messenger is resolved from the IoC container here instead of being injected
            // through the constructor.
            _messenger = MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
            _message = "";
            _title = "";
            // Setting the completion source gives navigation a task to await until the dialog
            // closes.
            CloseCompletionSource = new TaskCompletionSource<object>();
        }

        public override void Prepare(AlertDialogTypes parameter)
        {
            _dialogtype = parameter;
        }

        public void SetMessage(string title, string message)
        {
            _title = title;
            _message = message;
            // The text is stored in fields as well, so a view that assigns the callback later can
            // still read the current title and message.
            SetTitleAndMessage?.Invoke(title, message);
        }

        internal void PublishResponse(AlertBoxReturnMessageState state)
        {
            _messenger.Publish(new AlertDialogResponseMessage(state));
        }
    }
}
