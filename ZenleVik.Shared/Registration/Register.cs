/*
 * Checks a username and licence key pair against keys derived from the username and per-product
 * settings, and on a match writes an AES-encrypted registration record to a file under the common
 * application data folder. A key is derived by cleaning the username, fitting it with the prefix
 * to 16 characters, and folding those characters into an integer. That integer is then scaled with
 * a multiplier and additive, square-rooted, and its digits are formatted as four dash-separated
 * groups. Single-user and site keys share the prefix and differ only in their multiplier and
 * additive pair. The public Register methods trim their input, validate it, and save only on
 * success.
 */
namespace Registration
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Text;
    using ZenleVik.Shared.Classes;
    using ZenleVik.Utils;

    internal sealed class Register
    {
        private RegistrationSpecificSettings registrationSpecificSettings;
        /// <summary>
        /// The default VT is the first 16 bytes of the serialised text "Vt"; it is passed with KEY
        /// to the encryptor when saving.
        /// </summary>
        private byte[] vt = BinarySerialiser.SerialiseValue<string>("Vt").Take(16).ToArray();
        private string fullRegistrationDirectory;

        public Register(RegistrationSpecificSettings registrationSpecificSettings)
        {
            this.registrationSpecificSettings = registrationSpecificSettings;

            // KEY is the first 32 bytes of the serialised settings key.
            KEY = BinarySerialiser.SerialiseValue<string>(registrationSpecificSettings.Key).Take(32).ToArray();
            REGISTRATION_FILENAME = registrationSpecificSettings.Filename;

            fullRegistrationDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\" + registrationSpecificSettings.RegistrationDirectory;            
        }

        internal byte[] KEY { get; set; }

        internal byte[] VT
        {
            get
            {
                return this.vt;
            }
            set
            {
                this.vt = value;
            }
        }

        internal string REGISTRATION_FILENAME { get; set; }

        internal string REGISTERED_KEY
        {
            get
            {
                // A fixed marker written as the first line of every saved record.
                return "Correctly Registered";
            }
        }

        internal string REGISTRATION_DIRECTORY
        {
            get
            {
                return this.fullRegistrationDirectory;
            }
        }

        #region Public Methods

        /// <summary>
        /// Returns false on blank input. Otherwise the input is accepted if it matches either
        /// licence kind, and the trimmed values are saved.
        /// </summary>
        internal bool RegisterInstall(string username, string licenceKey)
        {
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(licenceKey))
            {
                return false;
            }

            username = username.Trim();
            // Only this entry point maps underscores to spaces. Key derivation turns both into 'Z'
            // anyway, so this changes only the username that gets saved.
            username = username.Replace("_", " ");
            licenceKey = licenceKey.Trim();

            // Both checks always run, even when the first one already matches.
            bool validSingleUser = this.IsValidSingleUserRegistration(username, licenceKey);
            bool validSite = this.IsValidSiteRegistration(username, licenceKey);

            if (!validSingleUser && !validSite)
            {
                return false;
            }

            this.SaveRegistration(username, licenceKey);

            return true;
        }

        internal bool RegisterSingleUserInstall(string username, string licenceKey)
        {
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(licenceKey))
            {
                return false;
            }

            username = username.Trim();
            licenceKey = licenceKey.Trim();

            bool validSingleUser = this.IsValidSingleUserRegistration(username, licenceKey);

            if (!validSingleUser)
            {
                return false;
            }

            this.SaveRegistration(username, licenceKey);

            return true;
        }

        internal bool RegisterSiteInstall(string username, string licenceKey)
        {
            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(licenceKey))
            {
                return false;
            }

            username = username.Trim();
            licenceKey = licenceKey.Trim();

            bool validSite = this.IsValidSiteRegistration(username, licenceKey);

            if (!validSite)
            {
                return false;
            }

            this.SaveRegistration(username, licenceKey);

            return true;
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so the entered key must include the dashes
        /// and prefix. Derivation errors that are ArgumentExceptions, including the null and
        /// out-of-range subclasses, give false instead of propagating.
        /// </summary>
        internal bool IsValidSingleUserRegistration(string username, string licenceKey)
        {
            bool valid = false;

            try
            {
                valid = licenceKey == this.CreateSingleUserAlphabetLicenceKey(username);
            }
            catch (ArgumentException exception)
            {
                string message = exception.Message;
                valid = false;
            }

            return valid;
        }

        internal bool IsValidSiteRegistration(string username, string licenceKey)
        {
            bool valid = false;

            try
            {
                valid = licenceKey == this.CreateSiteAlphabetLicenceKey(username);
            }
            catch (ArgumentException exception)
            {
                string message = exception.Message;
                valid = false;
            }

            return valid;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Example: "Jo Ann-Smith_2" becomes "JoZAnnSmithZ2". Spaces and underscores become 'Z' and
        /// the hyphen is dropped. IsLetterOrDigit also keeps non-Latin letters.
        /// </summary>
        private static string RemoveOrReplaceInvalidCharacters(string originalUsername)
        {
            string result = string.Empty;
            originalUsername = originalUsername.Replace("_", "Z");
            originalUsername = originalUsername.Replace(" ", "Z");

            foreach (char c in originalUsername)
            {
                if (char.IsLetterOrDigit(c))
                {
                    result = result + c;
                }
            }

            return result;
        }

        /// <summary>
        /// The cleaned username has at least 5 characters, so the result always has exactly 16
        /// characters. Lengths from 5 to 10 become 2L−2 and then double to at least 16, and lengths
        /// from 11 to 15 gain 9 more characters. Example with prefix "PX" and "Alice": "PXAlice"
        /// (7) gains "Alice" to give "PXAliceAlice" (12), doubles to 24 characters, and is cut to
        /// "PXAliceAlicePXAl".
        /// </summary>
        private static string EnsureLicenceKeyIsCorrectLength(string licenceKeyPrefix, string licenceKey)
        {
            if (licenceKey.Length > 13)
            {
                licenceKey = licenceKey.Substring(0, 13);
            }

            licenceKey = licenceKeyPrefix + licenceKey;

            if (licenceKey.Length < 16)
            {
                string extraBit = string.Empty;

                if (licenceKey.Length >= 11)
                {
                    extraBit = licenceKey.Substring(2, 9);
                }
                else
                {
                    extraBit = licenceKey.Substring(2);
                }

                licenceKey = licenceKey + extraBit;

                if (licenceKey.Length < 16)
                {
                    licenceKey = licenceKey + licenceKey;
                }
            }

            licenceKey = licenceKey.Substring(0, 16);
            return licenceKey;
        }

        /// <summary>
        /// Reads exactly 16 characters, which EnsureLicenceKeyIsCorrectLength guarantees. An
        /// uppercase letter adds |90 − code| + 47, so 'A' adds 72. A digit or other character adds
        /// |57 − code| + 37, so '0' adds 46. A lowercase letter's contribution is computed from the
        /// running total k.
        /// </summary>
        private static string ProduceNumberString(int multiplier, int additive, string licenceKey)
        {
            int k = 0;

            int i;

            for (i = 0; i < 16; i++)
            {
                char c = licenceKey[i];
                int current = c;
                if (char.IsLower(c))
                {
                    current = Math.Abs(122 - k) + 10;
                }
                else
                {
                    if (char.IsUpper(c))
                    {
                        current = Math.Abs(90 - current) + 47;
                    }
                    else
                    {
                        current = Math.Abs(57 - current) + 37;
                    }
                }

                k += current;
            }

            k = (k * multiplier) + additive;
            double d = Math.Sqrt(k);
            // The decimal point is removed and zeros are padded on, then 15 characters are kept.
            // Example: k = 144 gives 12, which becomes "120000000000000".
            string result = d.ToString().Replace(".", string.Empty).PadRight(16, '0').Substring(0, 15);
            return result;
        }

        private static string FormatLicenceKey(string licenceKeyPrefix, string result)
        {
            // The prefix plus 14 digits is split into four groups of four, and anything after 16
            // characters is dropped. Example: "PX" with "12000000000000" gives
            // "PX12-0000-0000-0000".
            result = licenceKeyPrefix + result.Substring(0, 14);
            result = result.Substring(0, 4) + "-" + result.Substring(4, 4) + "-" + result.Substring(8, 4) + "-" + result.Substring(12, 4);
            return result;
        }

        private void SaveRegistration(string username, string licenceKey)
        {

            StringBuilder registrationBuilder = new StringBuilder();
            registrationBuilder.AppendLine(this.REGISTERED_KEY);
            registrationBuilder.AppendLine(username);
            registrationBuilder.AppendLine(licenceKey);
            // The record holds four lines: the marker, the username, the key and today's date in
            // the current culture's long format.
            registrationBuilder.AppendLine(DateTime.Now.ToLongDateString());
            byte[] datedRegistrationsFormat = Encryptor.EncryptStringToBytes_Aes(registrationBuilder.ToString(), this.KEY, this.VT);

            this.SaveRegistrationFile(datedRegistrationsFormat);
        }

        private void SaveRegistrationFile(byte[] encryptedData)
        {
            if (!Directory.Exists(this.REGISTRATION_DIRECTORY))
            {
                Directory.CreateDirectory(this.REGISTRATION_DIRECTORY);
            }

            string fileName = this.REGISTRATION_DIRECTORY + "\\" + this.REGISTRATION_FILENAME;

            // FileMode.Create overwrites any earlier registration file.
            using (FileStream s = new FileStream(fileName, FileMode.Create))
            {
                s.Write(encryptedData, 0, encryptedData.Length);
            }
        }

        private string CreateSingleUserAlphabetLicenceKey(string originalUsername)
        {
            return this.CreateLicenceKey(originalUsername, this.registrationSpecificSettings.Prefix, this.registrationSpecificSettings.SU1, this.registrationSpecificSettings.SU2);
        }

        private string CreateSiteAlphabetLicenceKey(string originalUsername)
        {
            return CreateLicenceKey(originalUsername, this.registrationSpecificSettings.Prefix, this.registrationSpecificSettings.SL1, this.registrationSpecificSettings.SL2);
        }

        private string CreateLicenceKey(string originalUsername, string licenceKeyPrefix, int multiplier, int additive)
        {
            if (string.IsNullOrWhiteSpace(originalUsername))
            {
                throw new ArgumentNullException("originalUsername");
            }

            string licenceKey = RemoveOrReplaceInvalidCharacters(originalUsername);

            // A blank username throws ArgumentNullException above, and a username with fewer than
            // 5 usable characters throws here. Both are caught by the IsValid methods.
            if (licenceKey.Length < 5)
            {
                throw new ArgumentException("The username can contain only letters, numbers and spaces and must have at least 5 characters", "originalUsername");
            }

            licenceKey = EnsureLicenceKeyIsCorrectLength(licenceKeyPrefix, licenceKey);
            string result = ProduceNumberString(multiplier, additive, licenceKey);
            result = FormatLicenceKey(licenceKeyPrefix, result);
            return result;
        }
        #endregion
    }
}
