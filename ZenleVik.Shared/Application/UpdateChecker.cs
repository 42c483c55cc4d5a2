/*
 * Checks a configured version URL for a newer product version on a background thread. If one is
 * found, it asks the user through the dialog service whether to open the upgrade URL. A flag stops
 * a second check while one is running, and the response, timeout and failure callbacks each clear
 * it. Dialogs are marshalled to the given dispatcher. The completion callback gets true only when
 * the update prompt was shown.
 */
namespace ZenleVik.Shared.Application
{
	using System;
	using System.Configuration;
	using System.Diagnostics;
	using System.Threading;
	using System.Windows.Threading;

	using ZenleVik.Shared.Framework;

	/// <summary>
	/// Provides a mechanism to check for product version specific updates
	/// </summary>
	public class UpdateChecker
	{
		#region Fields

		private IDialogService dialogService;

		private bool checkingForUpdates;

		#endregion

		public UpdateChecker(IDialogService dialogService)
		{
			this.dialogService = dialogService;
		}

		/// <summary>
		/// Check to see if there are any updates for the product available
		/// </summary>
		/// <param name="currentVersion">Current product version of the user</param>
		/// <param name="currentDispatcher">Current dispather</param>
		public void CheckForUpdates(string currentVersion, Action<bool> checkForUpdatesCompleted, Dispatcher currentDispatcher)
		{
			// A check already in progress reports false at once instead of starting another
			// request.
			if (this.checkingForUpdates)
			{
				CheckComplete(checkForUpdatesCompleted, false);
				return;
			}

			this.checkingForUpdates = true;

			WebRequestor webRequestor = new WebRequestor(
				ConfigurationManager.AppSettings["VersionUrl"],
				(response) =>
				{
					this.checkingForUpdates = false;

					// Make sure we have a valid version, compared part by part, so 1.10 is newer than 1.9
					Version serverVersion, ourVersion;
					// For example, server "1.10" against current "1.9" prompts. If the current
					// version doesn't parse, any parseable server version prompts.
					if (!string.IsNullOrWhiteSpace(response) && response.Contains(@".") && Version.TryParse(response, out serverVersion)
						&& (!Version.TryParse(currentVersion, out ourVersion) || serverVersion > ourVersion))
					{
						Action updatePromptAction = new Action(
							() =>
							{
								this.dialogService.OpenConfirmationDialog(string.Empty, TextResourceService.GetResourceString("NewVersionAvailable"), (result) =>
									{
										if (result)
										{
											Process.Start(ConfigurationManager.AppSettings["UpgradeUrl"]);
										}

										CheckComplete(checkForUpdatesCompleted, true);
									});
							});

						// The response callback runs off the UI thread, so the prompt is invoked
						// synchronously on the dispatcher.
						currentDispatcher.Invoke(DispatcherPriority.Normal, updatePromptAction);
					}
					else
					{
						CheckComplete(checkForUpdatesCompleted, false);
					}
				},
				30000,
				() =>
				{
					// This runs after 30000 ms without a response. The warning dialog is shown
					// before the completion callback gets false.
					this.checkingForUpdates = false;
					LoggingService.LogInformation("CheckForUpdates Timed out");
					CheckForUpdatesFailed(currentDispatcher);
					CheckComplete(checkForUpdatesCompleted, false);
				},
				(message) =>
				{
					this.checkingForUpdates = false;
					LoggingService.LogInformation("CheckForUpdates Failed: " + message);
					CheckForUpdatesFailed(currentDispatcher);
					CheckComplete(checkForUpdatesCompleted, false);
				});

			// Start a new thread to get the response
			ThreadStart requestThread = new ThreadStart(() => { webRequestor.StartWebRequest(); });
			// The request gets its own thread because StartWebRequest blocks until a callback
			// signals it.
			new Thread(requestThread).Start();
		}

		private static void CheckComplete(Action<bool> checkForUpdatesCompleted, bool success)
		{
			if (checkForUpdatesCompleted != null)
			{
				checkForUpdatesCompleted(success);
			}
		}

		private void CheckForUpdatesFailed(Dispatcher currentDispatcher)
		{
			Action action = new Action(
			() =>
			{
				this.dialogService.DisplayWarningMessage(TextResourceService.GetResourceString("Warning"), TextResourceService.GetResourceString("CheckUpdatesFailed"), 500, 200);
			});

			currentDispatcher.Invoke(DispatcherPriority.Normal, action);
		}
	}
}
