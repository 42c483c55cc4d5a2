/*
 * Declares the dialogs the application opens: messages, confirmations, view-model dialogs and file
 * pickers. Most results come back through the optional onComplete callbacks. The file, sound and
 * image pickers return a path string directly.
 */
namespace ZenleVik.Shared.Framework
{
	using System;
	using System.Windows.Controls;

	public interface IDialogService
	{
		void DisplayInformationMessage(string title, string message, double? width = null, double? height = null, Action onComplete = null);

		void DisplayWarningMessage(string title, string message, double? width = null, double? height = null, Action onComplete = null);

		/// <summary>
		/// The bool given to onComplete is the user's choice.
		/// </summary>
		void OpenConfirmationDialog(string title, string message, Action<bool> onComplete);

		void OpenStandardDialog(BaseViewModel viewModel, Action<object> complete = null);

		void OpenFullscreenDialog(BaseViewModel vm, double viewWidth = 0, double viewHeight = 0, Action<BaseViewModel> onComplete = null);

		string OpenFileDialog(string defaultExt, string filter, string defaultFilename = null, string initialDirectory = "");

		string OpenSoundDialog();

		string OpenImageDialog(string initialDirectory = "");
	}
}
