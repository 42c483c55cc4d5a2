using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;
using Autofac;
using ZenleVik.Shared;
using ZenleVik.Shared.Application;
using ZenleVik.Shared.Classes;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Shared.Classes
{
    using Application = System.Windows.Application;

    /// <summary>
    /// Static application-wide setup: data directory, unhandled error handlers, logging and
    /// registration checks.
    /// </summary>
    public abstract class ApplicationModule
    {
        private static TraceSource loggingSource = new TraceSource("TraceSource");

        #region Exposed Methods
        /// <summary>
        /// Needs Application.Current to exist; the data directory is set before anything can
        /// resolve a connection string that uses it.
        /// </summary>
        public static void BaseInitialise()
        {
            SetDatabaseDirectory();
            Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            //Start the Logging Service
            LoggingService.Initialise();
        }

        public static void CloseApplication()
        {
            Application.Current.Shutdown();
        }

        public static void MinimiseApplication()
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Both services must already be registered with IoC; product details are loaded only for
        /// registered or trial states.
        /// </summary>
        public static void CheckRegistration()
        {
            //Check registration state
            var registrationService = IoC.GetInstance<RegistrationService>(null);
            var applicationDetails = IoC.GetInstance<ApplicationDetails>(null);
            applicationDetails.RegistrationState = registrationService.GetRegistrationState();
            
            if (applicationDetails.IsRegistered || applicationDetails.IsTrialVersion)
            {
                //Now need to sort out ProductKey and ProductUsername
                registrationService.SetProductDetails();
            }
        }
        #endregion

        #region Exception Handling
        internal static void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Handled here, so the domain handler doesn't report it and close the application again.
            e.Handled = true;
            HandleException(e.Exception);
        }

        internal static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may not be an Exception, in which case null is passed on.
            HandleException(e.ExceptionObject as Exception);
        }
        #endregion

        #region Private Methods
        private static void SetDatabaseDirectory()
        {
            //Using a data directory here to cater for a possible database being put into CommonApplicationData - which is not writeable by the user
            AppDomain.CurrentDomain.SetData("DataDirectory", IOService.GetBasePath());
        }

        /// <summary>
        /// Every unhandled error ends the application: the finally block shuts down, through the UI
        /// dispatcher when the error came from another thread, even if logging or the message box
        /// throws, and that exception is then rethrown.
        /// </summary>
        private static void HandleException(Exception exception)
        {
            try
            {
                LoggingService.LogError("An unhandled exception has occurred", exception);
                MessageBox.Show("Unfortunately an error has occurred and the application has to close", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            catch
            {
                throw;
            }
            finally
            {
                Application.Current.Dispatcher.Invoke(new Action(CloseApplication));
            }
        }
        #endregion
    }
}
