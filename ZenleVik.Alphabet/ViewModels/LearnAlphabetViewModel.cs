/*
 * Drives the learn-the-alphabet screen. A new letter, picked by on-screen keyboard, letter key or
 * arrow key, goes through the SelectedLetter setter, which skips hidden letters and loads and
 * shuffles that letter's word list from the word service. It then plays the letter name, "is for",
 * the word and optionally its phoneme as a chain of sound callbacks. The list and currentWordIndex
 * are shared state: GetWordList must fill them before ShowSelectedLetter reads them, and NextWord
 * steps the index with wraparound. Input handlers return early while a sound is playing.
 */
using System;
using System.Linq;
using System.Windows.Input;
using ZenleVik.Alphabet.Helpers;
using ZenleVik.Alphabet.Domain;
using ZenleVik.Alphabet.Application;
using ZenleVik.Alphabet.Application.Options;
using ZenleVik.Shared.Framework;
using LearnDisplayTypes = ZenleVik.Alphabet.Application.Options.LearnDisplayTypes;
using ZenleVik.Utils;

namespace ZenleVik.Alphabet.ViewModels
{
    public class LearnAlphabetViewModel : AlphabetViewModel
    {
        private Word word;
        private string selectedLetter;
        private bool startHighlightLetter;
        private bool startHighlightWord;
        /// <summary>
        /// Position in currentSelectedLetterWordList of the word being shown; GetWordList resets it
        /// to 0 and NextWord wraps it back to 0 past the end.
        /// </summary>
        private int currentWordIndex;
        /// <summary>
        /// Stays null until the first letter is selected; after that it holds the selected letter's
        /// words in shuffled order and is empty when the letter has no words.
        /// </summary>
        private Word[] currentSelectedLetterWordList = null;
        private readonly WordServices wordService;
        private readonly GeneralOptions generalOptions;
        private bool showKeyboard = true;
        private readonly KeyboardViewModel keyboardViewModel = ViewModelFactory.GetViewModel<KeyboardViewModel>();
        /// <summary>
        /// The hidden-letter set from the options; every path here that picks a letter consults it,
        /// and the on-screen keyboard is given the same letters to hide.
        /// </summary>
        private readonly SelectedLetterOption lettersToHide;

        public LearnAlphabetViewModel(WordServices wordService, GeneralOptions generalOptions)
        {
            this.wordService = wordService;
            this.generalOptions = generalOptions;
            // Must be assigned before SelectedLetter is first set below, because the setter calls
            // ContainsLetter on it.
            lettersToHide = generalOptions.LearnLettersToHide;
            ShowHomeButton = true;
            // Key presses during playback are dropped so sounds do not overlap or get cut.
            KeyboardViewModel.KeyPressed += (o, e) =>
                                                {
                                                    if (SoundPlayer.IsPlaying)
                                                        return;

                                                    // Going through the setter means pressing the
                                                    // selected letter again advances to its next word,
                                                    // while a new letter reloads the list.
                                                    SelectedLetter = e.KeyPressed.ToUpper();
                                                };
            KeyboardViewModel.LettersToHide = generalOptions.LearnLettersToHide.GetAll();
            KeyboardViewModel.DisplayInUpperCase = generalOptions.LearnDisplayType == LearnDisplayTypes.UpperCase;
            KeyboardViewModel.KeyboardStyle = generalOptions.ShowQwertyKeyboard ? KeyboardStyles.Qwerty : KeyboardStyles.Abc;
            // selectedLetter starts null, so setting "A" counts as a change: the word list is
            // loaded and the letter's sounds start playing during construction.
            SelectedLetter = "A";

            // Fallback when "A" is hidden: the setter refuses it and SelectedLetter stays null, so
            // the first visible letter is picked.
            if (string.IsNullOrWhiteSpace(SelectedLetter))
                NextLetter();
        }

        public Word Word
        {
            get { return word; }
            set
            {
                word = value;
                // FirstLetter and RestOfWord are computed from Word, so the view is told they
                // changed too.
                NotifyOfPropertyChange(() => Word);
                NotifyOfPropertyChange(() => FirstLetter);
                NotifyOfPropertyChange(() => RestOfWord);
            }
        }

        public string SelectedLetter
        {
            get { return selectedLetter; }
            set
            {
                // Hidden letters are rejected without any notice; the previous letter stays
                // selected.
                if (lettersToHide.ContainsLetter(value))
                    return;

                var previous = selectedLetter;
                selectedLetter = value;

                // Choosing the same letter again moves on to its next word instead of reloading
                // the list.
                if (previous != selectedLetter)
                {
                    // The list must be loaded first, since ShowSelectedLetter reads it at
                    // currentWordIndex.
                    GetWordList();
                    ShowSelectedLetter();
                }
                else
                {
                    // NextWord returns early while a sound plays, so a repeat pick during playback
                    // changes nothing.
                    NextWord();
                }
                
                NotifyOfPropertyChange(() => SelectedLetter);
                // Letters is derived from SelectedLetter and needs its own notice.
                NotifyOfPropertyChange(() => Letters);
            }
        }

        public bool StartHighlightLetter
        {
            get { return startHighlightLetter; }
            set
            {
                startHighlightLetter = value; 
                NotifyOfPropertyChange(() => StartHighlightLetter);
            }
        }

        public bool StartHighlightWord
        {
            get { return startHighlightWord; }
            set
            {
                startHighlightWord = value;
                NotifyOfPropertyChange(() => StartHighlightWord);
            }
        }

        public string Letters
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(SelectedLetter))
                    switch (generalOptions.LearnDisplayType)
                    {
                        // Both shows the letter twice, e.g. "B" becomes "Bb".
                        case LearnDisplayTypes.BothCases: return SelectedLetter.ToUpper() + SelectedLetter.ToLower();
                        case LearnDisplayTypes.LowerCase: return SelectedLetter.ToLower();
                        case LearnDisplayTypes.UpperCase: return SelectedLetter.ToUpper();
                        // Any other display type falls back to the both-cases form.
                        default: return SelectedLetter.ToUpper() + SelectedLetter.ToLower();
                    }
                return string.Empty;
            }
        }

        public KeyboardViewModel KeyboardViewModel
        {
            get { return keyboardViewModel; }
        }

        public bool ShowKeyboard
        {
            get { return showKeyboard; }
            set
            {
                showKeyboard = value;
                NotifyOfPropertyChange(() => ShowKeyboard);
            }
        }

        public string FirstLetter
        {
            get
            {
                // For a word text of "Ball", FirstLetter is "B" and RestOfWord is "all".
                if (Word != null && !string.IsNullOrWhiteSpace(Word.Text))
                    return Word.Text.First().ToString();
                return string.Empty;
            }
        }

        public string RestOfWord
        {
            get
            {
                // A one-letter word such as "A" gives Substring(1) an empty string, so RestOfWord
                // is empty with no exception.
                return Word != null
                    && !string.IsNullOrWhiteSpace(Word.Text)
                    ? Word.Text.Substring(1) : string.Empty;
            }
        }

        /// <summary>
        /// Plays and shows the word at currentWordIndex of the current list, so GetWordList or
        /// NextWord must have set both first.
        /// </summary>
        public void ShowSelectedLetter()
        {
            // Letters with no words only play the letter name.
            if (currentSelectedLetterWordList == null || !currentSelectedLetterWordList.Any())
            {
                // Clearing Word also empties FirstLetter and RestOfWord through the Word setter's
                // notices.
                Word = null;
                StartHighlightLetterAnimation();
                SoundPlayer
                    .QueueSound(SoundConstants.Letters[SelectedLetter])
                    .Play();
            }
            else
            {
                // Word must be loaded before the sound chain starts, since the callbacks below
                // read it.
                LoadWord(currentSelectedLetterWordList[currentWordIndex].WordId);

                // The chain runs letter, "is for", word, then the phoneme if phonics are on, each
                // step started by the previous one's callback.
                Action playPhonicAction =
                    () =>
                        {
                            // The phonics option is read when this callback runs, at the end of
                            // the word sound, not when the chain is built.
                            if (generalOptions.LearnIncludePhonics)
                            {
                                StartHighlightLetterAnimation();
                                if (!string.IsNullOrWhiteSpace(Word.Phoneme))
                                    SoundPlayer
                                        .QueueSound(SoundConstants.GetPhonemeFilename(Word.Phoneme))
                                        .Play();
                            }
                        };

                Action playWordSoundAction =
                    () =>
                        {
                            StartHighlightWordAnimation();
                            // A word with no sound ends the chain here, so its phoneme is not
                            // played either, though the word highlight still starts.
                            if (Word != null && Word.HasSound)
                            {
                                SoundPlayer
                                    .QueueSound(Word.Sound.SoundData, Word.Sound.SoundType)
                                    .Play(playPhonicAction);
                            }
                        };

                // The letter highlight starts with the first sound; the word highlight waits until
                // "is for" has finished.
                StartHighlightLetterAnimation();
                SoundPlayer
                    .QueueSound(SoundConstants.Letters[SelectedLetter])
                    .QueueSound(SoundConstants.IsFor)
                    .Play(playWordSoundAction);
            }
        }

        public override void KeyDown(Key key)
        {
            base.KeyDown(key);

            // The base handler runs even while a sound plays; only this view's letter handling is
            // skipped.
            if (SoundPlayer.IsPlaying)
                return;

            // Only single-letter key names count; digits come through as "D1" and such and fail
            // the length test.
            if (key.ToString().Length == 1 && char.IsLetter(key.ToString()[0]))
            {
                // Key names for letters are upper case, matching the upper-case SelectedLetter, so
                // the same key advances to the next word directly.
                if (SelectedLetter == key.ToString())
                {
                    NextWord();
                }
                else
                {
                    // If the new letter is hidden the setter refuses it, but the index is already
                    // cleared, so the current letter's next word comes from index 1.
                    currentWordIndex = 0;
                    SelectedLetter = key.ToString();
                }
            }
            else
            {
                // Left and right arrows walk the alphabet, skipping hidden letters and wrapping
                // between A and Z.
                if (key == Key.Left)
                {
                    PreviousLetter();
                }
                else if (key == Key.Right)
                {
                    NextLetter();
                }
            }
        }

        public void PreviousLetter()
        {
            if (SoundPlayer.IsPlaying)
                return;

            // Cleared before the loop as well; SelectedLetter resets it again when the letter
            // changes.
            currentWordIndex = 0;
            var previousLetter = GetPreviousLetter(SelectedLetter);

            // Loops forever if every letter is hidden.
            while (lettersToHide.ContainsLetter(previousLetter))
                previousLetter = GetPreviousLetter(previousLetter);

            if (SelectedLetter != previousLetter)
                currentWordIndex = 0;

            SelectedLetter = previousLetter;
        }

        public void NextLetter()
        {
            if (SoundPlayer.IsPlaying)
                return;

            // In the constructor SelectedLetter is null, so GetNextLetter starts from "A"; with
            // "A" hidden this yields "B", or the next visible letter after it.
            var nextLetter = GetNextLetter(SelectedLetter);

            while (lettersToHide.ContainsLetter(nextLetter))
                nextLetter = GetNextLetter(nextLetter);

            if (SelectedLetter != nextLetter) 
                currentWordIndex = 0;

            // If only one letter is visible the loop comes back to the current letter, and the
            // setter then treats it as a repeat and advances to the next word.
            SelectedLetter = nextLetter;
        }

        public void NextWord()
        {
            if (SoundPlayer.IsPlaying)
                return;

            // With three words, index 2 becomes 3 and wraps to 0; with an empty list, 1 wraps to 0
            // and ShowSelectedLetter plays only the letter name.
            currentWordIndex++;
            // Wraps around to the first word; the list must not be null here.
            if (currentWordIndex >= currentSelectedLetterWordList.Length)
            {
                currentWordIndex = 0;
            }
            ShowSelectedLetter();
        }

        private void LoadWord(int wordId)
        {
            // Only WordId is read from list entries here; the full word, with text, sound and
            // phoneme, is fetched from the word service each time it is shown.
            Word = wordService.GetWord(wordId);
        }

        private void StartHighlightLetterAnimation()
        {
            // Going false then true makes the view see a change, so the animation restarts even
            // when it was already true.
            StartHighlightLetter = false;
            StartHighlightLetter = true;
        }

        private void StartHighlightWordAnimation()
        {
            StartHighlightWord = false;
            StartHighlightWord = true;
        }

        private void GetWordList()
        {
            // Each new letter starts at its first shuffled word.
            currentWordIndex = 0;
            // Shuffled on each letter change, so the word order differs each visit.
            currentSelectedLetterWordList = wordService.GetWordListForSelectedLetter(SelectedLetter).Randomize().ToArray();
        }

        private string GetPreviousLetter(string selectedLetter)
        {
            // A null or blank letter is treated as "A", so stepping back from nothing gives "Z".
            if (string.IsNullOrWhiteSpace(selectedLetter))
                selectedLetter = "A";

            // Wraps A to Z; other letters step back by one character code.
            return @"A" == selectedLetter ? "Z" : ((char)(selectedLetter[0] - 1)).ToString();
        }

        private string GetNextLetter(string selectedLetter)
        {
            // Likewise a blank letter counts as "A", so the first step forward gives "B"; "M"
            // gives "N" by adding one to the character code.
            if (string.IsNullOrWhiteSpace(selectedLetter))
                selectedLetter = "A";

            // Wraps Z to A.
            return @"Z" == selectedLetter ? "A" : ((char)(selectedLetter[0] + 1)).ToString();
        }
    }
}
