/*
 * Walks through the registration states on the shared test database. With no registration file and
 * no first-use date the trial has not started. Starting it records the date and leaves 30 days,
 * and wrong keys are refused without changing the state. Once the file is deleted the state reads
 * as expired. The file sits in the machine-wide application data folder, so an existing one is
 * moved aside first and then restored in finally; otherwise an emptied folder is removed.
 */
using System;
using System.IO;
using Xunit;
using ZenleVik.Alphabet.Application;
using ZenleVik.Alphabet.Application.Options;
using ZenleVik.Alphabet.Data;
using ZenleVik.Shared.Application;
using RegistrationStates = ZenleVik.Shared.Application.RegistrationService.RegistrationStates;

namespace ZenleVik.Tests
{
    public class TrialAndRegistrationTests
    {
        [Fact]
        public void TrialStartsRunsAndExpiresAndAWrongKeyIsRefused()
        {
            TestDatabase.EnsureCreated();
            var application = new AlphabetApplication();
            var options = new GeneralOptions(new OptionServices(new OptionRepository()));
            var service = new RegistrationService(new IOService(), application, options);

            var settings = application.RegistrationSpecificSettings;
            // The path is built from the application's own registration settings, so it names the
            // file the service is expected to create and check.
            string file = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/" + settings.RegistrationDirectory + "/" + settings.Filename;
            string backup = File.Exists(file) ? file + ".testbackup" : null;
            if (backup != null)
                File.Move(file, backup);
            // FirstUseOfApp is cleared as well, because the not-started state below is expected
            // only when neither the file nor a first-use date exists.
            options.FirstUseOfApp = null;
            try
            {
                Assert.Equal(RegistrationStates.TrialPeriodNotStarted, service.GetRegistrationState());

                service.StartTrialPeriod(application);
                Assert.Equal(RegistrationStates.WithinTrialPeriod, application.RegistrationState);
                Assert.Equal(RegistrationStates.WithinTrialPeriod, service.GetRegistrationState());
                Assert.Equal(30, service.GetNumOfTrialDaysLeft());
                Assert.NotNull(options.FirstUseOfApp);

                // This key is refused for either licence type and for a different name, and none
                // of these refusals ends the trial.
                Assert.False(service.Register("Some User", "ZA12-3456-7890-1234", LicenceTypes.SingleUser));
                Assert.False(service.Register("Some User", "ZA12-3456-7890-1234", LicenceTypes.Site));
                Assert.False(service.Register("Abc", "ZA12-3456-7890-1234", LicenceTypes.SingleUser));
                Assert.Equal(RegistrationStates.WithinTrialPeriod, service.GetRegistrationState());

                File.Delete(file);
                // The first-use date is still set, so with the file gone the state is expected to
                // read as expired rather than not started.
                Assert.Equal(RegistrationStates.TrialPeriodExpired, service.GetRegistrationState());
            }
            finally
            {
                File.Delete(file);
                // A file moved aside at the start is put back; otherwise the folder is deleted
                // only if nothing else is left in it.
                if (backup != null)
                    File.Move(backup, file);
                else if (Directory.GetFileSystemEntries(Path.GetDirectoryName(file)).Length == 0)
                    Directory.Delete(Path.GetDirectoryName(file));
            }
        }
    }
}
