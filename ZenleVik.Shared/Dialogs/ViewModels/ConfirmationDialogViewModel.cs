/*
 * Backs the yes/no confirmation dialog: Title and Message are bound text, and each action closes
 * the dialog with a result that DialogService.OpenConfirmationDialog hands to its callback.
 */
using System.Windows;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Dialogs.ViewModels
{
    public class ConfirmationDialogViewModel : DialogViewModel
    {
        private string title;
        private string message;

        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                NotifyOfPropertyChange(()=>Title);
            }
        }

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
                NotifyOfPropertyChange(() => Message);
            }
        }

        public void Yes()
        {
            Close();
        }

        public void No()
        {
            // Closing as a cancel makes TryClose report false, which the caller treats as No.
            Close(true);
        }
    }
}
