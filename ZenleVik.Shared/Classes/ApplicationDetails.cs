/*
 * Holds the running application's version, trial length and registration details as bindable
 * properties for the views. The constructor fills the version from the entry assembly and then
 * calls the abstract SetRegistrationDetails, which subclasses implement. IsRegistered and
 * IsTrialVersion are both derived from RegistrationState, so its setter raises change notices for
 * all three.
 */
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using Caliburn.Micro;
using RegistrationStates = ZenleVik.Shared.Application.RegistrationService.RegistrationStates;

namespace ZenleVik.Shared.Classes
{
    public abstract class ApplicationDetails : PropertyChangedBase
    {
        private RegistrationStates registrationState;

        private string productUsername;

        private string productLicenceKey;

        #region Constructor
        public ApplicationDetails()
        {
            // Set before SetRegistrationDetails runs, so an override can replace the 30 through
            // the protected setter.
            TrialPeriodLength = 30;
            var entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
            {
                // With no entry assembly, VersionNumber stays null.
                var fileVersionInfo = FileVersionInfo.GetVersionInfo(entryAssembly.Location);
                VersionNumber = fileVersionInfo.FileVersion;
            }

            // This runs before the derived class's constructor body, so the override cannot rely
            // on anything that body sets.
            SetRegistrationDetails();
        }
        #endregion

        #region Properties
        public bool IsRegistered
        {
            get
            {
                return RegistrationState == RegistrationStates.Registered;
            }
        }

        public RegistrationStates RegistrationState
        {
            get
            {
                return registrationState;
            }

            set
            {
                // Raising only RegistrationState would leave bindings to the two derived flags
                // stale.
                registrationState = value;
                NotifyOfPropertyChange(() => RegistrationState);
                NotifyOfPropertyChange(() => IsRegistered);
                NotifyOfPropertyChange(() => IsTrialVersion);
            }
        }

        public string ProductUsername
        {
            get
            {
                return productUsername;
            }

            set
            {
                productUsername = value;
                NotifyOfPropertyChange(() => ProductUsername);
            }
        }

        public string ProductLicenceKey
        {
            get
            {
                return productLicenceKey;
            }

            set
            {
                productLicenceKey = value;
                NotifyOfPropertyChange(() => ProductLicenceKey);
            }
        }

        public string VersionNumber { get; private set; }

        public int TrialPeriodLength { get; protected set; }

        public bool IsTrialVersion
        {
            get { return RegistrationState == RegistrationStates.WithinTrialPeriod; }
        }

        public RegistrationSpecificSettings RegistrationSpecificSettings { get; set; }
        #endregion

        #region Methods
        protected abstract void SetRegistrationDetails();
        #endregion
    }
}
