/*
 * View model for the dialog shown when the trial has ended, with a choice to register or to quit
 * through CloseApplicationAction.
 */
using System;
using Caliburn.Micro;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.Interfaces;

namespace ZenleVik.Shared.ViewModels
{
    public class TrialPeriodExpiredViewModel : BaseViewModel
    {
        public BaseViewModel RegisterViewModel { get; set; }
        public Action CloseApplicationAction { get; set; }

        public void Register()
        {
            // Here navigation happens before the dialog closes, the reverse of the start-trial
            // dialog.
            Navigate(RegisterViewModel);
            TryClose();
        }

        public void CloseApplication()
        {
            TryClose();
            // Must be set before CloseApplication is called; it runs after the dialog has closed.
            CloseApplicationAction.Invoke();
        }
    }
}
