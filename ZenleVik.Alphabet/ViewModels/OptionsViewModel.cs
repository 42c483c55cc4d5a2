/*
 * Edits the shared GeneralOptions object directly: most public properties read and write one of
 * its fields and raise change notification, so an option changes the moment its bound control
 * does. The constructor fills FontList from FontService and builds one LettersToHideOptions entry
 * per letter of the resource alphabet, checked when that letter is already in LearnLettersToHide.
 * SelectLetterToHide keeps the hidden set in step with the checkboxes and writes it back to the
 * options. Each navigation method first hands the chosen font to AlphabetModule.SetFontFamily, and
 * CheckForUpdates runs the update checker while a flag blocks overlapping checks.
 */
namespace ZenleVik.Alphabet.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using Caliburn.Micro;

    using ZenleVik.Alphabet.Application;
    using ZenleVik.Alphabet.Application.Options;
    using ZenleVik.Shared.Application;
    using ZenleVik.Shared.Framework;

    public class OptionsViewModel : AlphabetViewModel
    {
        /// <summary>
        /// True from the moment a check starts until the checker's callback reports back;
        /// CheckForUpdates will not start another check in between.
        /// </summary>
        private bool currentlyCheckingForUpdates;

        private GeneralOptions generalOptions;

        private FontService fontService;

        /// <summary>
        /// Working copy of the hidden letters, taken from LearnLettersToHide in the constructor and
        /// assigned back to it after each change in SelectLetterToHide.
        /// </summary>
        private SelectedLetterOption lettersToHide;

        /// <summary>
        /// One checkbox entry per alphabet letter, filled once by SetupLettersToHideOptions from
        /// the constructor.
        /// </summary>
        private List<LettersToHideOptions> lettersToHideOptionList = new List<LettersToHideOptions>();

        public OptionsViewModel(
            GeneralOptions generalOptions, FontService fontService, AlphabetApplication alphabetApplication)
        {
            this.generalOptions = generalOptions;
            this.fontService = fontService;
            this.AlphabetApplication = alphabetApplication;
            // GetFonts is read once here, so FontList stays fixed for the life of this view model
            // unless it is reassigned.
            this.FontList = fontService.GetFonts().ToArray();

            this.lettersToHide = generalOptions.LearnLettersToHide;
            // Must run after lettersToHide is assigned, because each entry's starting IsSelected
            // comes from ContainsLetter on that set.
            this.SetupLettersToHideOptions();
        }

        public List<LettersToHideOptions> LettersToHideOptionList
        {
            get
            {
                return this.lettersToHideOptionList;
            }
        }

        public bool CurrentlyCheckingForUpdates
        {
            get
            {
                return this.currentlyCheckingForUpdates;
            }

            set
            {
                this.currentlyCheckingForUpdates = value;
                this.NotifyOfPropertyChange(() => this.CurrentlyCheckingForUpdates);
            }
        }

        /// <summary>
        /// Stored preference in the options, unlike CurrentlyCheckingForUpdates, which only tracks
        /// a check in progress.
        /// </summary>
        public bool ShouldCheckForUpdates
        {
            get
            {
                return this.generalOptions.CheckForUpdates;
            }

            set
            {
                this.generalOptions.CheckForUpdates = value;
                this.NotifyOfPropertyChange(() => this.ShouldCheckForUpdates);
            }
        }

        public string FontFamily
        {
            get
            {
                return this.generalOptions.FontFamily;
            }

            set
            {
                this.generalOptions.FontFamily = value;
                this.NotifyOfPropertyChange(() => this.FontFamily);
            }
        }

        public string OptionsPassword
        {
            get
            {
                return this.generalOptions.OptionsPassword;
            }

            set
            {
                this.generalOptions.OptionsPassword = value;
                this.NotifyOfPropertyChange(() => this.OptionsPassword);
            }
        }

        public LearnDisplayTypes LearnDisplayType
        {
            get
            {
                return this.generalOptions.LearnDisplayType;
            }

            set
            {
                this.generalOptions.LearnDisplayType = value;
                this.NotifyOfPropertyChange(() => this.LearnDisplayType);
            }
        }

        public bool LearnIncludePhonics
        {
            get
            {
                return this.generalOptions.LearnIncludePhonics;
            }

            set
            {
                this.generalOptions.LearnIncludePhonics = value;
                this.NotifyOfPropertyChange(() => this.LearnIncludePhonics);
            }
        }

        public bool ShowQwertyKeyboard
        {
            get
            {
                return this.generalOptions.ShowQwertyKeyboard;
            }

            set
            {
                this.generalOptions.ShowQwertyKeyboard = value;
                this.NotifyOfPropertyChange(() => this.ShowQwertyKeyboard);
            }
        }

        public bool SingUseUpperCase
        {
            get
            {
                return this.generalOptions.SingUseUpperCase;
            }

            set
            {
                this.generalOptions.SingUseUpperCase = value;
                this.NotifyOfPropertyChange(() => this.SingUseUpperCase);
            }
        }

        public bool CheckUseUpperCase
        {
            get
            {
                return this.generalOptions.CheckUseUpperCase;
            }

            set
            {
                this.generalOptions.CheckUseUpperCase = value;
                this.NotifyOfPropertyChange(() => this.CheckUseUpperCase);
            }
        }

        public bool CheckWordUsesPhonics
        {
            get
            {
                return this.generalOptions.CheckWordUsesPhonics;
            }

            set
            {
                this.generalOptions.CheckWordUsesPhonics = value;
                this.NotifyOfPropertyChange(() => this.CheckWordUsesPhonics);
            }
        }

        /// <summary>
        /// Shows the stored BalloonSpeed mirrored: both directions compute 10 minus the other
        /// value, so a stored 3 shows as 7 and choosing 7 stores 3 again; a larger displayed value
        /// means a smaller stored one.
        /// </summary>
        public int BalloonGameSpeed
        {
            get
            {
                return 8 - this.generalOptions.BalloonSpeed + 2;
            }

            set
            {
                this.generalOptions.BalloonSpeed = 8 - value + 2;
                this.NotifyOfPropertyChange(() => this.BalloonGameSpeed);
            }
        }

        public bool WhenTestingUseTrickyLettersMore
        {
            get
            {
                return this.generalOptions.WhenTestingUseTrickyLettersMore;
            }

            set
            {
                this.generalOptions.WhenTestingUseTrickyLettersMore = value;
                this.NotifyOfPropertyChange(() => this.WhenTestingUseTrickyLettersMore);
            }
        }

        public string[] FontList { get; set; }

        public AlphabetApplication AlphabetApplication { get; private set; }

        public void NavigateToAbout()
        {
            // The font option is passed to AlphabetModule.SetFontFamily on each of the four exit
            // routes, before the next screen's view model is obtained.
            AlphabetModule.SetFontFamily(this.generalOptions.FontFamily);

            this.Navigate(ViewModelFactory.GetViewModel<AboutViewModel>());
        }

        public void NavigateToRegister()
        {
            AlphabetModule.SetFontFamily(this.generalOptions.FontFamily);

            this.Navigate(ViewModelFactory.GetViewModel<RegisterViewModel>());
        }

        public void NavigateToSetupWords()
        {
            AlphabetModule.SetFontFamily(this.generalOptions.FontFamily);

            this.Navigate(ViewModelFactory.GetViewModel<SetupWordsViewModel>());
        }

        public void Back()
        {
            AlphabetModule.SetFontFamily(this.generalOptions.FontFamily);

            this.Navigate(ViewModelFactory.GetViewModel<MainMenuViewModel>());
        }

        /// <summary>
        /// Called with an entry whose IsSelected already holds the new checkbox state; the letter
        /// is added to or removed from the hidden set to match it.
        /// </summary>
        public void SelectLetterToHide(LettersToHideOptions selectedLetter)
        {
            if (selectedLetter.IsSelected)
            {
                this.lettersToHide.AddLetter(selectedLetter.Letter);
            }
            else
            {
                this.lettersToHide.RemoveLetter(selectedLetter.Letter);
            }

            // Reaching 26 hidden letters is refused: the warning is shown and the last change
            // undone by removing the letter again and clearing its checkbox. Example: with 25
            // hidden, checking one more makes 26, which is taken back to 25.
            if (this.lettersToHide.Count() == 26)
            {
                this.DialogService.DisplayWarningMessage(
                    TextResourceService.GetResourceString("Options_LetterRequired"), 
                    TextResourceService.GetResourceString("Options_HideLettersWarning"));

                this.lettersToHide.RemoveLetter(selectedLetter.Letter);
                selectedLetter.IsSelected = false;
                this.NotifyOfPropertyChange(() => this.LettersToHideOptionList);
            }

            // Runs on every path, including the undone one, so the stored option matches the
            // checkbox states after this call.
            this.generalOptions.LearnLettersToHide = this.lettersToHide;
        }

        public void CheckForUpdates()
        {
            if (!this.CurrentlyCheckingForUpdates)
            {
                // The checker is resolved from the container on each call rather than passed into
                // the constructor.
                var updateChecker = ZenleVik.Shared.Framework.IoC.GetInstance<UpdateChecker>();
                updateChecker.CheckForUpdates(
                    this.AlphabetApplication.VersionNumber, 
                    success =>
                        {
                            // The busy flag is cleared whatever the outcome; only a successful
                            // check records the current time in DateOfLastUpdateCheck.
                            this.CurrentlyCheckingForUpdates = false;
                            if (success)
                            {
                                this.generalOptions.DateOfLastUpdateCheck = DateTime.Now;
                            }
                        }, 
                    ((DependencyObject)this.GetView()).Dispatcher);
                this.CurrentlyCheckingForUpdates = true;
            }
        }

        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            // Raises FontFamily again once the view exists, so bindings created with the view read
            // the current font.
            this.NotifyOfPropertyChange(() => this.FontFamily);
        }

        private void SetupLettersToHideOptions()
        {
            // Entries follow the order of the resource alphabet string, one per character; a
            // letter is matched to the hidden set by its one-character string, so entry "Q" starts
            // checked when the set contains "Q".
            var alphabet = TextResourceService.GetResourceString("AlphabetString");
            for (var i = 0; i < alphabet.Length; i++)
            {
                var letter = alphabet[i].ToString();
                this.LettersToHideOptionList.Add(new LettersToHideOptions()
                    {
                        Letter = letter, 
                        IsSelected = this.lettersToHide.ContainsLetter(letter)
                    });
            }

            this.NotifyOfPropertyChange(() => this.LettersToHideOptionList);
        }

        /// <summary>
        /// Checkbox item for the hidden-letters list; both setters raise change notification, so
        /// the check mark and text follow changes made in code, such as SelectLetterToHide clearing
        /// IsSelected.
        /// </summary>
        public class LettersToHideOptions : PropertyChangedBase
        {
            private string letter;

            private bool isSelected;

            public string Letter
            {
                get
                {
                    return this.letter;
                }

                set
                {
                    this.letter = value;
                    this.NotifyOfPropertyChange(() => this.Letter);
                }
            }

            public bool IsSelected
            {
                get
                {
                    return this.isSelected;
                }

                set
                {
                    this.isSelected = value;
                    this.NotifyOfPropertyChange(() => this.IsSelected);
                }
            }
        }
    }
}
