namespace ZenleVik.Shared.Application
{
	using System;
	using System.Text;

	using ZenleVik.Shared.Classes;
	using ZenleVik.Shared.Interfaces;
	using ZenleVik.Utils;

	using Registration;

	/// <summary>
	/// Trial and licence state live in one AES-encrypted file whose location, key and vector come
	/// from Register. For a trial, the first line holds the start date as yyyyMMdd.
	/// </summary>
	public class RegistrationService
	{
		#region Fields

		private IOService ioService;

		private ApplicationDetails applicationDetails;

		private IApplicationFirstUse applicationFirstUse;

		private Register register;

		#endregion
		public RegistrationService(IOService ioService, ApplicationDetails applicationDetails, IApplicationFirstUse applicationFirstUse)
		{
			this.ioService = ioService;
			this.applicationDetails = applicationDetails;
			this.applicationFirstUse = applicationFirstUse;

			// Every read and write of the registration file uses this instance's directory,
			// filename, KEY and VT.
			this.register = new Register(applicationDetails.RegistrationSpecificSettings);
		}

		/// <summary>
		/// Register the product with the username and licence key
		/// </summary>
		/// <param name="username">Username</param>
		/// <param name="licenceKey">Licence Key</param>
		/// <returns>True if product was registered successfully else false</returns>
		public bool Register(string username, string licenceKey, LicenceTypes licenceType)
		{
			switch (licenceType)
			{
				case LicenceTypes.SingleUser:
					return this.register.RegisterSingleUserInstall(username, licenceKey);
				case LicenceTypes.Site:
					return this.register.RegisterSiteInstall(username, licenceKey);
				default:
					// An unknown licence type returns false without touching the registration
					// file.
					return false;
			}
		}

		/// <summary>
		/// Attempts to get the decrypted username and licence key from the registration file
		/// </summary>
		/// <returns>Tuple containing the username and licence key, or null if there is no registration file</returns>
		public Tuple<string, string> GetProductUsernameLicenceKey()
		{
			// Read the registration file
			byte[] fileContents = this.ioService.ReadFileWithPath(this.register.REGISTRATION_DIRECTORY, this.register.REGISTRATION_FILENAME);

			if (fileContents == null || fileContents.Length == 0)
			{
				// No file, or an empty file, gives null, and SetProductDetails then leaves the
				// application details unchanged.
				return null;
			}
			else
			{
				// Decrypt
				string unencryptedData = Encryptor.DecryptStringFromBytes_Aes(fileContents, this.register.KEY, this.register.VT);

				// Check for valid data in the file
				if (string.IsNullOrWhiteSpace(unencryptedData) || unencryptedData.IndexOf("\n") < 0)
				{
					// The decrypted text must contain a line break. The trial file qualifies
					// because StartTrialPeriod uses AppendLine.
					throw new ArgumentException("unencryptedData");
				}

				// Split up the data - 1st Line was registration date for trial (YYYYMMDD), 2nd was username and 3rd was user key
				string[] splitData = unencryptedData.Split(new char[] { '\n' });

				string username = string.Empty;
				string key = string.Empty;
				// A trial file "20240305\r\n" splits into two parts, so username and key both stay
				// empty. Three or more parts give the username from line two and the key from line
				// three.
				if (splitData.Length == 1)
				{
					username = "Trial";
				}
				else if (splitData.Length >= 3)
				{
					// Trim removes the '\r' left over when lines end with CRLF.
					username = splitData[1].Trim(new char[] { '\n', '\r' });
					key = splitData[2].Trim(new char[] { '\n', '\r' });
				}

				return Tuple.Create<string, string>(username, key);

			}
		}

		/// <summary>
		/// Set the products username and licence key if it can be retrieved from the registration file successfully
		/// </summary>
		public void SetProductDetails()
		{
			Tuple<string, string> productDetails = this.GetProductUsernameLicenceKey();

			if (productDetails == null)
			{
				return;
			}

			this.applicationDetails.ProductUsername = productDetails.Item1;
			this.applicationDetails.ProductLicenceKey = productDetails.Item2;
		}

		/// <summary>
		/// Gets the application registration state
		/// </summary>
		/// <returns></returns>
		public RegistrationStates GetRegistrationState()
		{
			// Read the registration file
			byte[] fileContents = this.ioService.ReadFileWithPath(register.REGISTRATION_DIRECTORY, register.REGISTRATION_FILENAME);

			if (fileContents == null || fileContents.Length == 0)
			{
				// With no file, a recorded first use separates a removed file from a fresh
				// install, so removing the file reports expired instead of not started.
				if (this.HasApplicationBeenUsedPreviously())
				{
					return RegistrationStates.TrialPeriodExpired;
				}

				return RegistrationStates.TrialPeriodNotStarted;				
			}

			string unencryptedData = Encryptor.DecryptStringFromBytes_Aes(fileContents, register.KEY, register.VT);

			// The registered marker is checked before any date parsing, so a registered file need
			// not match the eight-character date layout.
			if (unencryptedData.StartsWith(this.register.REGISTERED_KEY))
			{
				return RegistrationStates.Registered;
			}

			// Read trial start date from the unencrypted data
			if (string.IsNullOrWhiteSpace(unencryptedData) || unencryptedData.Trim(new char[] { '\n', '\r' }).Length != 8)
			{
				// Only exactly eight characters after stripping line breaks count as a start date.
				// For example, "20240305\r\n" becomes "20240305". Anything else reads as expired.
				return RegistrationStates.TrialPeriodExpired;
			}

			var trialStartDate = GetTrialPeriodStartDate(unencryptedData);

			// Not enough info in the file was available, fail
			if (!trialStartDate.HasValue)
			{
				return RegistrationStates.TrialPeriodExpired;
			}

			// Check to see if it is within the trial period length of the trial period start date
			if (DateTime.Now <= trialStartDate.Value.AddDays(this.applicationDetails.TrialPeriodLength) && trialStartDate.Value < DateTime.Now)
			{
				return RegistrationStates.WithinTrialPeriod;
			}

			return  RegistrationStates.TrialPeriodExpired;
		}

		/// <summary>
		/// Starts the trial period from the date specified
		/// </summary>
		/// <param name="applicationDetails">Application details to use</param>
		/// <param name="registrationStartDate">Start date of the trial period</param>
		public void StartTrialPeriod(ApplicationDetails applicationDetails, DateTime? registrationStartDate = null)
		{
			if (!registrationStartDate.HasValue)
			{
				registrationStartDate = DateTime.Now;
			}

			// Create text data
			StringBuilder unencryptedData = new StringBuilder();
			string year = registrationStartDate.Value.Year.ToString();
			string month = registrationStartDate.Value.Month.ToString().PadLeft(2, '0');
			// Builds yyyyMMdd by padding month and day to two digits. For example, 5 March 2024
			// becomes "20240305".
			string day = registrationStartDate.Value.Day.ToString().PadLeft(2, '0');
			unencryptedData.AppendLine(year + month + day);

			// Encrypt the data
			byte[] encryptedData = Encryptor.EncryptStringToBytes_Aes(unencryptedData.ToString(), register.KEY, register.VT);

			// Write file
			this.ioService.CreateFileWithPath(register.REGISTRATION_DIRECTORY, register.REGISTRATION_FILENAME, encryptedData);

			// This sets the state on the details object passed in, which is not the one held by
			// this service.
			applicationDetails.RegistrationState = RegistrationStates.WithinTrialPeriod;

			// Recording first use makes a later missing file read as TrialPeriodExpired.
			this.SetApplicationFirstUse();
		}

		/// <summary>
		/// Get the number of trial days that the user has left
		/// </summary>
		/// <returns>Number of trial days left</returns>
		public int GetNumOfTrialDaysLeft()
		{
			byte[] fileContents = ioService.ReadFileWithPath(this.register.REGISTRATION_DIRECTORY, this.register.REGISTRATION_FILENAME);

			if (fileContents == null || fileContents.Length == 0)
			{
				// registration not started
				return -1;
			}

			string unencryptedData = Encryptor.DecryptStringFromBytes_Aes(fileContents, this.register.KEY, this.register.VT);

			var trialPeriodStartDate = this.GetTrialPeriodStartDate(unencryptedData); 

			if (!trialPeriodStartDate.HasValue)
			{
				return -1;
			}

			// Whole elapsed days are truncated. For example, a 30-day trial started 10.5 days ago
			// gives 30 - 10 = 20. The result becomes negative once the trial is over.
			return applicationDetails.TrialPeriodLength - (int)(DateTime.Now - trialPeriodStartDate.Value).TotalDays;
		}

		public void SetApplicationFirstUse()
		{
			if (!applicationFirstUse.FirstUseOfApp.HasValue)
			{
				// Only the first call sets the timestamp. Later calls keep the original value.
				applicationFirstUse.FirstUseOfApp = DateTime.Now;
			}
		}

		/// <summary>
		/// Get the trial period start date
		/// </summary>
		/// <param name="unencryptedData">Unencrypted data from the registration file</param>
		/// <returns>Date of the start of the trial period</returns>
		private DateTime? GetTrialPeriodStartDate(string unencryptedData)
		{
			// Needs at least eight characters, otherwise Substring throws. Digits forming an
			// impossible date, such as month 13, make the DateTime constructor throw.
			var yearString = unencryptedData.Substring(0, 4);
			var monthString = unencryptedData.Substring(4,2);
			var dayString = unencryptedData.Substring(6,2);

			int year = 0;
			int month = 0;
			int day = 0;
			if (int.TryParse(yearString, out year) && int.TryParse(monthString, out month) && int.TryParse(dayString, out day))
			{
				return new DateTime(year, month, day);
			}

			return null;
		}

		private bool HasApplicationBeenUsedPreviously()
		{
			return applicationFirstUse.FirstUseOfApp != null;
		}

		#region Enums
		public enum RegistrationStates
		{
			Registered,
			WithinTrialPeriod,
			TrialPeriodNotStarted,
			TrialPeriodExpired,
		}

		#endregion
	}
}
