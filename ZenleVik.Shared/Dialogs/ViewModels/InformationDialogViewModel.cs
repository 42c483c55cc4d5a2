/*
 * Backs the information dialog opened by DialogService.DisplayInformationMessage, with bound Title
 * and Message text and a single OK action.
 */
using System.Windows;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Dialogs.ViewModels
{
    public class InformationDialogViewModel : DialogViewModel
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

        public bool Result
        {
            get;
            set;
        }

        public void OK()
        {
            // Closes with a true result, but DisplayInformationMessage ignores the outcome and
            // runs its callback however the window closes.
            Close();
        }
    }
}
