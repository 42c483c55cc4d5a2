/*
 * Gates the options screen behind a password dialog. OK checks the bound Password: a match closes
 * the dialog and opens options, and a miss shows the error. Any edit to the password hides that
 * error again. Cancel closes the dialog without navigating.
 */
using System;
using ZenleVik.Alphabet.Application;
using ZenleVik.Alphabet.Application.Options;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.ViewModels
{
    public class PasswordViewModel : DialogViewModel
    {
        private string password;

        public string Password
        {
            get { return password; }
            set
            {
                password = value;
                NotifyOfPropertyChange(() => Password);
                // Clearing the error here hides a stale message as soon as the user types.
                ShowErrorMessage = false;
            }
        }

        private bool showErrorMessage;

        public bool ShowErrorMessage
        {
            get { return showErrorMessage; }
            set
            {
                showErrorMessage = value;
                NotifyOfPropertyChange(() => ShowErrorMessage);
            }
        }

        private GeneralOptions generalOptions;
        private AlphabetApplication alphabetApplication;

        public PasswordViewModel(GeneralOptions generalOptions, AlphabetApplication alphabetApplication)
        {
            this.generalOptions = generalOptions;
            this.alphabetApplication = alphabetApplication;
        }

        public void OK()
        {
            if (IsPasswordCorrect())
            {
                Close();
                Navigate<OptionsViewModel>();
            }
            else
            {
              ShowErrorMessage = true;
            }
        }

        public void Cancel()
        {
            Close(true);
        }

        private bool IsPasswordCorrect()
        {
            // Blank input is rejected first, so ToUpper never runs on null. The options password
            // matches ignoring case, the licence key counts only when registered, and "TRIAL"
            // counts only in the trial version. Example: "trial" typed in a trial copy becomes
            // "TRIAL" and passes.
            return !string.IsNullOrWhiteSpace(Password)
                   && (Password.ToUpper() == generalOptions.OptionsPassword.ToUpper()
                       || (Password.ToUpper() == alphabetApplication.ProductLicenceKey && alphabetApplication.IsRegistered)
                       || (Password.ToUpper() == "TRIAL" && alphabetApplication.IsTrialVersion));
        }
    }
}
