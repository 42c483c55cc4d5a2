/*
 * Collects a username, licence key and licence type for registration and exposes CanSave as the
 * combined validity of those inputs. Each input setter re-raises CanSave, so bindings to it update
 * on every edit. Register passes the inputs to RegistrationService. On success it refreshes the
 * application's registration state and moves to the options screen. Cancel navigates according to
 * CancelAction.
 */
using System;

using ZenleVik.Alphabet.Application;
using ZenleVik.Shared.Application;
using ZenleVik.Shared.Classes;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.ViewModels
{
    public class RegisterViewModel : AlphabetViewModel
    {
        /// <summary>
        /// Injected through the constructor and used only by Register.
        /// </summary>
        private RegistrationService registrationService;

        /// <summary>
        /// Indicates where to go from Cancel
        /// </summary>
        public CancelActions CancelAction {get;set;}
        /// <summary>
        /// Single-user is selected by default.
        /// </summary>
        private bool isSingleUserLicence = true;
        public bool IsSingleUserLicence
        {
            get { return this.isSingleUserLicence; }
            set
            {
                this.isSingleUserLicence = value;
                this.NotifyOfPropertyChange(() => this.IsSingleUserLicence);
                this.NotifyOfPropertyChange(() => this.CanSave);
            }
        }

        private bool isSiteLicence;
        public bool IsSiteLicence
        {
            get { return this.isSiteLicence; }
            set
            {
                this.isSiteLicence = value;
                this.NotifyOfPropertyChange(() => this.IsSiteLicence);
                this.NotifyOfPropertyChange(() => this.CanSave);
            }
        }
        
        private string username;
        public string Username
        {
            get { return this.username; }
            set
            {
                this.username = value;
                this.NotifyOfPropertyChange(() => this.Username);
                this.NotifyOfPropertyChange(() => this.CanSave);
            }
        }
                
        private string licenceKey;
        public string LicenceKey
        {
            get { return this.licenceKey; }
            set
            {
                this.licenceKey = value;
                this.NotifyOfPropertyChange(() => this.LicenceKey);
                this.NotifyOfPropertyChange(() => this.CanSave);
            }
        }

        private bool isLicenceRead = false;
        public bool IsLicenceRead
        {
            get { return this.isLicenceRead; }
            set
            {
                this.isLicenceRead = value;
                this.NotifyOfPropertyChange(() => this.IsLicenceRead);
                this.NotifyOfPropertyChange(() => this.CanSave);
            }
        }

        public bool CanSave
        {
            get 
            {
                // Requires a licence type and the licence-read flag. The username must have at
                // least 5 characters after trimming and the key exactly 19 after trimming; for
                // example "  abcd " trims to 4 and fails.
                return (this.IsSingleUserLicence || this.IsSiteLicence) && this.IsLicenceRead && 
                       !string.IsNullOrWhiteSpace(this.Username) && this.Username.Trim().Length >= 5 &&
                       !string.IsNullOrWhiteSpace(this.LicenceKey) && this.LicenceKey.Trim().Length == 19;
            }
        }

        #region Constructors
        public RegisterViewModel(RegistrationService registrationService)
            : base()
        {
            this.registrationService = registrationService;
            // The home button is hidden on this screen.
            this.ShowHomeButton = false;
        }
        #endregion

        #region Methods
        public void Register()
        {
            // Username and key are sent as entered, untrimmed; Site is sent only when
            // IsSingleUserLicence is false.
            if (this.registrationService.Register(this.Username, this.LicenceKey,
                this.IsSingleUserLicence ? LicenceTypes.SingleUser : LicenceTypes.Site))
            {
                // Registration state is rechecked before the success message and navigation.
                ApplicationModule.CheckRegistration();
                this.DialogService.DisplayInformationMessage(
                    TextResourceService.GetResourceString("Registration_Complete"),
                    TextResourceService.GetResourceString("Registration_Successful"));
                this.Navigate(ViewModelFactory.GetViewModel<OptionsViewModel>());
            }
            else
            {
                this.DialogService.DisplayInformationMessage(
                    TextResourceService.GetResourceString("Registration_Problem"),
                    TextResourceService.GetResourceString("Registration_Failed"),
                    450, 160);
            }
        }

        public void Cancel()
        {
            // An unset CancelAction has the enum's zero value, Options, so by default Cancel
            // returns to the options screen, as the default branch also does.
            switch (this.CancelAction)
            {
                case CancelActions.Options:
                    this.Navigate(ViewModelFactory.GetViewModel<OptionsViewModel>());
                    break;
                case CancelActions.MainMenu:
                    this.Navigate(ViewModelFactory.GetViewModel<MainMenuViewModel>());
                    break;
                case CancelActions.CloseApplication:
                    ApplicationModule.CloseApplication();
                    break;
                default:
                    this.Navigate(ViewModelFactory.GetViewModel<OptionsViewModel>());
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Targets for Cancel: options screen, main menu, or closing the application.
        /// </summary>
        public enum CancelActions
        {
            Options,
            MainMenu,
            CloseApplication
        }
    }   
}
