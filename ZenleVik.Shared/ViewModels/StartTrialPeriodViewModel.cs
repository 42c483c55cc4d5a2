/*
 * View model for the dialog shown when a trial starts: StartTrial just closes it, and Register
 * closes it and then opens RegisterViewModel.
 */
using Caliburn.Micro;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.Interfaces;

namespace ZenleVik.Shared.ViewModels
{
    public class StartTrialPeriodViewModel : BaseViewModel
    {
        public BaseViewModel RegisterViewModel { get; set; }
        public string TrialPeriodLength { get; set; }

        public void Register()
        {
            // The dialog is closed before the navigation starts.
            TryClose();
            Navigate(RegisterViewModel);
        }

        public void StartTrial()
        {
            TryClose();
        }
    }
}
