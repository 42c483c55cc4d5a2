/*
 * Builds the app's registration settings by parsing a fixed encoded string, and exposes a
 * thirty-day trial length, whether registering is still possible (only while unregistered), and an
 * in-memory flag for the update check.
 */
using ZenleVik.Shared.Classes;
using ZenleVik.Utils;

namespace ZenleVik.Alphabet.Application
{
    public class AlphabetApplication : ApplicationDetails
    {
		public bool CanRegister { get { return !IsRegistered; } }

        /// <summary>
        /// Trial length in days, shown in the start-of-trial dialog.
        /// </summary>
        public int TRIAL_PERIOD_LENGTH { get { return 30; } }

        public bool HasUpdateCheckBeenDone { get; set; }

        protected override void SetRegistrationDetails()
        {
            RegistrationSpecificSettings = RegistrationSpecificSettings.GetFromString(
@"ChRla1NrdWhpUjdQWmsyMk1GMHBOWBIMYWxwaGFiZXQubGljGOgFIJkpKK4HMOsIOgJaQUIQWmVubGVWaWtBbHBoYWJldA==");
        }
    }
}
