/*
 * Runs a letter-recognition quiz. Start picks a target letter and plays its spoken prompt. When
 * NumLetterOptions is 26 the target comes from the whole alphabet and is answered on the keyboard;
 * otherwise it comes from a small tile set built by GetLetters. On-screen keyboard presses and
 * physical keys both reach LetterSelected. A correct pick marks the answer, locks the question
 * through isQuestionEnabled, plays clapping and hands Start to the sound player for the next
 * round. K/C and X/Z are accepted as interchangeable answers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ZenleVik.Alphabet.Application.Options;
using ZenleVik.Alphabet.Helpers;
using ZenleVik.Shared.Framework;
using ZenleVik.Utils;

namespace ZenleVik.Alphabet.ViewModels
{
	public class TestAlphabetViewModel : AlphabetViewModel
	{
        /// <summary>
        /// GetLetters builds a plain random set only when Random.Next(10) falls below this, so
        /// values 0–2 out of 0–9 do.
        /// </summary>
        private const int TRICKY_LETTER_THRESHOLD = 3;

        /// <summary>
        /// Start reassigns this in upper or lower case each round, so it is not fixed after
        /// construction.
        /// </summary>
        public String ALPHABET = TextResourceService.GetResourceString("AlphabetString");

		private readonly GeneralOptions generalOptions;
    	private readonly KeyboardViewModel keyboardViewModel = ViewModelFactory.GetViewModel<KeyboardViewModel>();
    	private String letterToMatch = null;
    	private ObservableCollection<CheckLetterViewModel> letters;
        private bool isQuestionEnabled = true;
        private bool showFullAlphabet = false;
        /// <summary>
        /// A value of 26 switches to full-alphabet keyboard mode, and any other value shows that
        /// many tiles.
        /// </summary>
        private int numLetterOptions = 4;

        public TestAlphabetViewModel(GeneralOptions generalOptions)
		{
			this.generalOptions = generalOptions;
			ShowHomeButton = true;
            // Keyboard keys are upper-cased here, but IsCorrect compares without regard to case
            // anyway.
            KeyboardViewModel.KeyPressed += (o, e) => LetterSelected(e.KeyPressed.ToUpper());
            KeyboardViewModel.DisplayInUpperCase = generalOptions.CheckUseUpperCase;
		    KeyboardViewModel.KeyboardStyle = generalOptions.ShowQwertyKeyboard ? KeyboardStyles.Qwerty : KeyboardStyles.Abc;
		}

        public int NumLetterOptions
        {
            get { return numLetterOptions; }
            set
            {
                numLetterOptions = value;
                this.NotifyOfPropertyChange(() => NumLetterOptions);
            }
        }

        public ObservableCollection<CheckLetterViewModel> Letters
        {
			get { return letters; }
			set
			{
				letters = value; 
				this.NotifyOfPropertyChange(() => Letters);
			}
		}

        public bool ShowFullAlphabet
        {
            get { return showFullAlphabet; }
            set
            {
                showFullAlphabet = value;
                this.NotifyOfPropertyChange(() => ShowFullAlphabet);
            }
        }

        public KeyboardViewModel KeyboardViewModel
        {
            get { return keyboardViewModel; }
        }

        private bool IsFullAlphabet
        {
            get { return NumLetterOptions == 26; }
        }

        public void PlayAgain()
        {
            // Repeats the prompt only while the question is still open.
            if (isQuestionEnabled)
                PlayClickOnSound();
        }

        /// <summary>
        /// Wrong answers are ignored silently; only a correct pick locks the question and queues
        /// the next round. Picks while the question is locked are ignored too.
        /// </summary>
        public void LetterSelected(String letter)
		{
		    if (isQuestionEnabled && IsCorrect(letter))
		    {
                if (IsFullAlphabet)
                {
                    KeyboardViewModel.HighlightLetter(letterToMatch);
                }
                else
		        {
                    // When the pick is an accepted alias that is not among the tiles, the target's
                    // tile is marked instead. For example, if the target is C and no K tile is
                    // shown, pressing K marks the C tile.
                    var selectedLetterViewModel = Letters.FirstOrDefault(x => x.Letter.Equals(letter, StringComparison.CurrentCultureIgnoreCase))
                        ?? Letters.First(x => x.Letter.Equals(letterToMatch, StringComparison.CurrentCultureIgnoreCase));
                    selectedLetterViewModel.HasBeenCorrectlySelected = true;
		        }

                // Locking before the clapping plays makes picks made during the sound fall through
                // the isQuestionEnabled check.
                isQuestionEnabled = false;

                SoundPlayer
                    .QueueSound(SoundConstants.Clapping)
                    .Play(Start);
            }
		}

		private bool IsCorrect(String letter)
		{
		    // Needs letterToMatch to be set by Start first. && binds tighter than ||, so the
		    // result is an exact match, both letters in {K,C}, or both letters in {X,Z}. For
		    // example, target "c" and click "k" become C and K, which gives true.
		    var letterToMatchUpper = letterToMatch.ToUpper();
		    var letterClicked = letter.ToUpper();
		    return letter.Equals(letterToMatch, StringComparison.CurrentCultureIgnoreCase)
                || (letterToMatchUpper == "K" || letterToMatchUpper == "C")
                && (letterClicked == "K" || letterClicked == "C")
                || (letterToMatchUpper == "X" || letterToMatchUpper == "Z")
                && (letterClicked == "X" || letterClicked == "Z");
		}

        public override void KeyDown(Key key)
		{
			base.KeyDown(key);
			// key.ToString() gives the enum name, so a letter key yields "A", while keys such as
			// Space yield longer names that match no letter.
			LetterSelected(key.ToString());
		}

		protected override void OnViewLoaded(object view)
		{
			base.OnViewLoaded(view);
            // Start sets the first question once the view exists.
            Start();
		}

		private void Start()
		{
		    isQuestionEnabled = true;
		    // The case option is read again each round, so a changed setting takes effect on the
		    // next question.
		    ALPHABET = generalOptions.CheckUseUpperCase ? ALPHABET.ToUpper() : ALPHABET.ToLower();
            if (IsFullAlphabet)
            {
                KeyboardViewModel.Clear();
                ShowFullAlphabet = true;
                letterToMatch = ALPHABET.Randomize().Select(x => x.ToString()).First();
            }
            else
            {
                ShowFullAlphabet = false;
                Letters = new ObservableCollection<CheckLetterViewModel>(GetLetters().Select(x => new CheckLetterViewModel(x.ToString(), false)));
                // The target is drawn from the tiles themselves, so it is one of the shown
                // options.
                letterToMatch = Letters.Randomize().First().Letter;
            }
            PlayClickOnSound();
		}

	    private void PlayClickOnSound()
	    {
            // Both sound tables are indexed by the upper-cased letter, and a letter missing from
            // the table makes the lookup throw.
            if (generalOptions.CheckWordUsesPhonics)
            {
                SoundPlayer
                    .QueueSound(SoundConstants.ClickOn)
                    .QueueSound(SoundConstants.LettersPhonics[letterToMatch.ToUpper()])
                    .Play();
            }
            else
            {
                SoundPlayer
                    .QueueSound(SoundConstants.ClickOn)
                    .QueueSound(SoundConstants.Letters[letterToMatch.ToUpper()])
                    .Play();
            }
        }

		/// <summary>
		/// With NumLetterOptions 4 and group "bd", the result is b, d and two other distinct
		/// alphabet letters, shuffled. With 2 or fewer options, the pair itself is cut down. The
		/// pair is upper-cased under the same option as ALPHABET, which keeps the Contains check in
		/// line.
		/// </summary>
		private string GetLetters()
		{
		    // Depending on the settings show all random letters or maybe some letters of a group like 'bpdq'
			if (!generalOptions.WhenTestingUseTrickyLettersMore || new Random().Next(10) < TRICKY_LETTER_THRESHOLD)
		        return new string(ALPHABET.Randomize().Take(NumLetterOptions).ToArray());

            // Randomize the tricky letters
            var trickyLetters = new List<string> {"bd","bp","dp","li","ou","jy","pq"}.Randomize().First();

            // Covert to upper case if the test mode is lower/upper
            if (generalOptions.CheckUseUpperCase)
                trickyLetters = trickyLetters.ToUpper();

            // Convert to a list of chars
            var group = trickyLetters.ToList();

            // If the number of letters required for the choice is smaller than the tricky group
            // just shorten the group
            if (NumLetterOptions <= group.Count)
                return new string(group.Take(NumLetterOptions).Randomize().ToArray());

            // Letters already in the group are filtered out so no option repeats. Only
            // NumLetterOptions minus the group size are added.
            group.AddRange(ALPHABET.Where(x=> !group.Contains(x)).Randomize().Take(NumLetterOptions - group.Count));

		    // A final shuffle keeps the tricky pair from always leading.
		    return new string(group.Randomize().ToArray());
		}
	}

    /// <summary>
    /// The constructor chooses the value from ShowQwertyKeyboard.
    /// </summary>
    public enum KeyboardStyles
    {
        Abc,
        Qwerty,
    }

}
