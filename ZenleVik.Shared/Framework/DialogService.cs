/*
 * Implements IDialogService with modal windows shown through Caliburn.Micro's window manager and
 * with the standard Win32 file dialogs. The title and message dialogs get their view model from
 * IoC, set its text, block in ShowDialog, then run the callback; file dialogs return the chosen
 * path, or an empty string on cancel. Filter labels are read from application resources under the
 * keys Images and Sounds.
 */
using System;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Win32;
using ZenleVik.Shared.Dialogs.ViewModels;
using IWindowManager = Caliburn.Micro.IWindowManager;

namespace ZenleVik.Shared.Framework
{
    public class DialogService : IDialogService
    {
        private readonly IWindowManager windowManager;

        public DialogService(IWindowManager windowManager)
        {
            this.windowManager = windowManager;
        }
        /// <summary>
        /// Static, so it needs no instance; OverwritePrompt asks before an existing file is
        /// replaced.
        /// </summary>
        public static string SaveFileDialog(string filename)
        {
            var fileDialog = new SaveFileDialog();
            fileDialog.FileName = filename;
            fileDialog.OverwritePrompt = true;
            if (fileDialog.ShowDialog() == true)
            {
                return fileDialog.FileName;
            }
            return string.Empty;
        }

        public string OpenImageDialog(string initialDirectory = "")
        {
            // A filter entry is a label and patterns split by a pipe, with the four image patterns
            // joined by semicolons.
            return OpenFileDialog("*.jpg",TextResourceService.GetResourceString("Images") + " (*.jpg, *.png, *.gif, *.bmp)|*.jpg; *.png; *.gif; *.bmp", null, initialDirectory);
        }

        public string OpenSoundDialog()
        {
            return OpenFileDialog("*.wav",TextResourceService.GetResourceString("Sounds") + " (*.wav, *.mp3)|*.wav;*.mp3");
        }

        public string OpenFileDialog(string defaultExt, string filter, string defaultFilename = null, string initialDirectory="")
        {
            var fileDialog = new OpenFileDialog();
            fileDialog.InitialDirectory = initialDirectory;
            fileDialog.DefaultExt = defaultExt;
            fileDialog.Filter = filter;
            fileDialog.FileName = defaultFilename;
            // ShowDialog returns bool?, so comparing with true treats both false and null as
            // cancel.
            if (fileDialog.ShowDialog() == true)
            {
                return fileDialog.FileName;
            }
            return string.Empty;
        }

        public void OpenConfirmationDialog(string title, string message, Action<bool> onComplete)
        {
            // Checked before anything is shown, so a null callback throws without opening a
            // window.
            if (onComplete == null)
            {
                throw new ArgumentNullException("onComplete");
            }

            ConfirmationDialogViewModel confirmationDialogViewModel = IoC.GetInstance<ConfirmationDialogViewModel>();
            confirmationDialogViewModel.Title = title;
            confirmationDialogViewModel.Message = message;
            bool? dialogResult = windowManager.ShowDialog(confirmationDialogViewModel);
            
            // A window closed without a result (null) counts as No.
            onComplete(dialogResult.HasValue ? dialogResult.Value : false);
        }

        public void DisplayWarningMessage(string title, string message, double? width=null, double? height=null, Action onComplete = null)
        {
            WarningDialogViewModel warningDialogViewModel = IoC.GetInstance<WarningDialogViewModel>();
            warningDialogViewModel.Title = title;
            warningDialogViewModel.Message = message;
            windowManager.ShowDialog(warningDialogViewModel);

            // Runs after the window closes, whatever the outcome.
            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void DisplayInformationMessage(string title, string message, double? width = null, double? height = null, Action onComplete = null)
        {
            InformationDialogViewModel informationDialogViewModel = IoC.GetInstance<InformationDialogViewModel>();
            informationDialogViewModel.Title = title;
            informationDialogViewModel.Message = message;
            windowManager.ShowDialog(informationDialogViewModel);

            if (onComplete != null)
            {
                onComplete();
            }
        }

        public void OpenFullscreenDialog(BaseViewModel vm, double viewWidth=0, double viewHeight=0, Action<BaseViewModel> onComplete = null)
        {
            windowManager.ShowDialog(vm);
            // onComplete always runs after the window closes and gets the same view model
            // instance, whatever the result.
            if (onComplete != null)
            {
                onComplete(vm);
            }
        }

        public void OpenStandardDialog(BaseViewModel viewModel, Action<object> complete = null)
        {
            bool? dialogResult = windowManager.ShowDialog(viewModel);

            // Unlike OpenFullscreenDialog, the callback runs only for a true result; false or null
            // skips it.
            if (complete != null && dialogResult.HasValue && dialogResult.Value)
            {
                complete(viewModel);
            }
        }
    }
}
