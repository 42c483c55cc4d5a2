/*
 * Runs the main menu. When its view loads it checks the registration state: on first use it starts
 * the trial and shows the trial dialog, and once the trial has run out it shows the expiry dialog.
 * It then starts one update check when the options and dates call for one. The other public
 * methods are menu commands that build the next view model through ViewModelFactory and navigate
 * to it or open a dialog. TrialDaysLeft is read from the registration service on each get, so
 * change notices refresh it after the trial starts.
 */
using System;
using System.Windows;
using ZenleVik.Alphabet.Application;
using ZenleVik.Alphabet.Application.Options;
using ZenleVik.Shared.Application;
using ZenleVik.Shared.Classes;
using ZenleVik.Shared.ViewModels;
using ZenleVik.Shared.Framework;
using ApplicationModule = ZenleVik.Shared.Classes.ApplicationModule;

namespace ZenleVik.Alphabet.ViewModels
{
    public class MainMenuViewModel : AlphabetViewModel
    {
        private bool withinTrialPeriod = false;
        private RegistrationService registrationService;
        private AlphabetApplication alphabetApplication;
        private GeneralOptions generalOptions;
        /// <summary>
        /// Blocks a second overlapping update check; it is set once the check has been started and
        /// cleared by the check's completion callback.
        /// </summary>
        private bool currentlyCheckingForUpdates;

        public MainMenuViewModel(RegistrationService registrationService, AlphabetApplication alphabetApplication, GeneralOptions generalOptions)
        {
            this.registrationService = registrationService;
            this.alphabetApplication = alphabetApplication;
            this.generalOptions = generalOptions;
            ShowHomeButton = false;
        }

        public string TrialDaysLeft
        {
            get
            {
                // Registered copies show no day count, and the registration service is not asked.
                if (alphabetApplication.IsRegistered)
                    return String.Empty;
                
                var numOfTrialDaysLeft = registrationService.GetNumOfTrialDaysLeft();
                // A negative count throws; TrialDaysLeft must only be bound while the trial is
                // still running.
                if (numOfTrialDaysLeft < 0)
                    throw new Exception("Trial period is expired");

                return numOfTrialDaysLeft.ToString();
            }
        }

        public bool WithinTrialPeriod
        {
            get { return withinTrialPeriod; }
            set
            {
                withinTrialPeriod = value;
                NotifyOfPropertyChange(() => WithinTrialPeriod);
            }
        }

        public void LearnAlphabet(string keyboard)
        {
            var vm = ViewModelFactory.GetViewModel<LearnAlphabetViewModel>();
            // Only the exact argument "keyboard", in any case, turns the keyboard on.
            vm.ShowKeyboard = keyboard.Equals("keyboard", StringComparison.InvariantCultureIgnoreCase);
            Navigate(vm);
        }

        public void BalloonGame()
        {
            Navigate<BalloonGameViewModel>(false);
        }

        public void TestAlphabet(string numberOfLetters)
        {
            var vm = ViewModelFactory.GetViewModel<TestAlphabetViewModel>(
                tavm => tavm.NumLetterOptions = Convert.ToInt32(numberOfLetters));
            Navigate(vm);
        }

        public void NavigateToView(string view)
        {
            switch (view)
            {
                case "Sing":
                    Navigate<SingStatViewModel>(false);
                    break;
                case "Options":
                    NavigateToOptionsScreen();
                    break;
                case "Scene":
                    Navigate<SceneViewModel>(false);
                    break;
            }
        }
        
        public void Quit()
        {
            // The application closes only when the user confirms; a refusal leaves the menu as it
            // was.
            DialogService.OpenConfirmationDialog(string.Empty, TextResourceService.GetResourceString("QuitConfirmation"),
                result =>
                    {
                        if (result)
                            ApplicationModule.CloseApplication();
                    });
        }

        public void VisitWebsite()
        {
            SharedViewModel.VisitWebsite();
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // Registration is checked first, and ShouldCheckForUpdates also requires a registered
            // copy, so unregistered copies never check for updates.
            CheckRegistration();
            if (ShouldCheckForUpdates())
                CheckForUpdates();
        }

        /// <summary>
        /// Registered copies skip every trial dialog and leave WithinTrialPeriod false.
        /// </summary>
        private void CheckRegistration()
        {
            if (!alphabetApplication.IsRegistered)
            {
                // Any other unregistered state opens no dialog here but still sets
                // WithinTrialPeriod below.
                if (alphabetApplication.RegistrationState == RegistrationService.RegistrationStates.TrialPeriodExpired)
                {
                    TrialPeriodExpired();
                }
                else if (alphabetApplication.RegistrationState == RegistrationService.RegistrationStates.TrialPeriodNotStarted)
                {
                    TrialPeriodNotStarted();
                }
                // Set in every unregistered case, expired included; the expiry dialog itself
                // handles closing.
                WithinTrialPeriod = true;
            }
        }

        private void TrialPeriodExpired()
        {
            // Cancelling registration from the expiry dialog closes the application rather than
            // returning to the menu.
            var registerViewModel = ViewModelFactory.GetViewModel<RegisterViewModel>(
                x => x.CancelAction = RegisterViewModel.CancelActions.CloseApplication);

            Action action = () => ApplicationModule.CloseApplication();
            var vm = ViewModelFactory.GetViewModel<TrialPeriodExpiredViewModel>(
                vm1 =>
                {
                    vm1.RegisterViewModel = registerViewModel;
                    vm1.CloseApplicationAction = action;
                });
            DialogService.OpenStandardDialog(vm);
        }

        private void TrialPeriodNotStarted()
        {
            // The trial is started before TrialDaysLeft is refreshed so the binding reads a count
            // that is not negative.
            registrationService.StartTrialPeriod(alphabetApplication);
            NotifyOfPropertyChange(() => TrialDaysLeft);
            // Here cancelling registration returns to the main menu, so the trial can be used.
            var registerViewModel = ViewModelFactory.GetViewModel<RegisterViewModel>(
                x => x.CancelAction = RegisterViewModel.CancelActions.MainMenu);

            var vm = ViewModelFactory.GetViewModel<StartTrialPeriodViewModel>(
                vm1 =>
                    {
                        vm1.RegisterViewModel = registerViewModel;
                        vm1.TrialPeriodLength = alphabetApplication.TRIAL_PERIOD_LENGTH.ToString();
                    });
            DialogService.OpenStandardDialog(vm, vm1 => WithinTrialPeriod = true);
        }

        private void NavigateToOptionsScreen()
        {
            // A blank options password opens the options screen directly; otherwise only the
            // password dialog is opened.
            if (string.IsNullOrWhiteSpace(generalOptions.OptionsPassword))
                Navigate<OptionsViewModel>(false);
            else DialogService.OpenStandardDialog(ViewModelFactory.GetViewModel<PasswordViewModel>());
        }

        private bool ShouldCheckForUpdates()
        {
            // All four conditions must hold, and the date test is strict: with a frequency of 7
            // and a last check on day D, the first new check can happen on day D + 8.
            return !alphabetApplication.HasUpdateCheckBeenDone
                   && alphabetApplication.IsRegistered
                   && generalOptions.CheckForUpdates 
                   && DateTime.Now.Date > generalOptions.DateOfLastUpdateCheck.Date.AddDays(generalOptions.CheckForUpdateFrequency);
        }

        private void CheckForUpdates()
        {
            // Marked done before the call, so a failed check is not retried this run.
            alphabetApplication.HasUpdateCheckBeenDone = true;
            // Within this class CheckForUpdates is reached only after ShouldCheckForUpdates, which
            // already fails once HasUpdateCheckBeenDone is set.
            if (!currentlyCheckingForUpdates)
            {
                // The view's Dispatcher is passed so the callback runs on the UI thread; the date
                // is saved only on success.
                IoC.GetInstance<UpdateChecker>().CheckForUpdates(alphabetApplication.VersionNumber, success =>
                    {
                        // Cleared whether or not the check succeeded, so only the saved date
                        // depends on success.
                        currentlyCheckingForUpdates = false;
                        if (success)
                            generalOptions.DateOfLastUpdateCheck = DateTime.Now;
                    }, ((FrameworkElement)GetView()).Dispatcher);
                currentlyCheckingForUpdates = true;
            }
        }
    }
}
