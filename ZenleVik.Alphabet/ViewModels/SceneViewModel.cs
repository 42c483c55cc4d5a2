/*
 * Runs a letter-finding round: Start picks a random target letter, publishes a
 * HideSomeLettersMessage for up to 20 other letters and plays a "click on" prompt for the target.
 * A correct click while no animation runs sets Letter and publishes
 * PlaySceneVideoAnimationMessage; a SceneVideoAnimationCompleteMessage clears the animation flag
 * and calls Start again. A SetupVideoMessage picks a random video for Letter, publishes its word
 * text, plays the letter-is-for-word sentence and then publishes PlayVideoMessage. Deactivation
 * sets isClosing, which keeps Start from beginning new rounds.
 */
namespace ZenleVik.Alphabet.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    using Caliburn.Micro;

    using ZenleVik.Alphabet.Application;
    using ZenleVik.Alphabet.Domain;
    using ZenleVik.Alphabet.Framework;
    using ZenleVik.Alphabet.Helpers;
    using ZenleVik.Shared.Framework;
    using ZenleVik.Utils;

    public class SceneViewModel : AlphabetViewModel, IHandle<SceneVideoAnimationCompleteMessage>, IHandle<SetupVideoMessage>
    {
        /// <summary>
        /// Read from resources when the instance is created; each round draws its target and its
        /// hidden letters from it.
        /// </summary>
        public string ALPHABET = TextResourceService.GetResourceString("AlphabetString");

        private string letter;

        /// <summary>
        /// Target of the current round, set only by Start and compared case-insensitively in
        /// IsLetterCorrect.
        /// </summary>
        private string letterToMatch;

        private VideoServices videoService;

        private WordServices wordService;

        /// <summary>
        /// Set on deactivation and not cleared here, so a completion message arriving later does
        /// not start another round.
        /// </summary>
        private bool isClosing;

        private bool isAnimationPlaying;

        public SceneViewModel(WordServices wordService, VideoServices videoService)
        {
            this.wordService = wordService;
            this.videoService = videoService;
            this.ShowHomeButton = true;
        }

        public string Letter
        {
            get
            {
                return this.letter;
            }

            set
            {
                this.letter = value;

                // Blank values are stored as given; others are upper-cased, so "b" is stored as
                // "B" before it is used as a key into SoundConstants.Letters.
                if (!string.IsNullOrWhiteSpace(this.letter))
                {
                    this.letter = this.letter.ToUpper();
                }

                this.NotifyOfPropertyChange(() => this.Letter);
            }
        }

        public bool IsAnimationPlaying
        {
            get
            {
                return this.isAnimationPlaying;
            }

            set
            {
                this.isAnimationPlaying = value;
                this.NotifyOfPropertyChange(() => this.IsAnimationPlaying);
            }
        }

        public void Handle(SetupVideoMessage message)
        {
            var video = this.videoService.GetRandomVideo(this.letter);
            // The word id on the video's SelectedTag is used to fetch the full word for its text
            // and sound.
            var word = this.wordService.GetWord(video.SelectedTag.WordId);
            
            this.EventAggregator.Publish(new ShowVideoTextMessage(this.letter, word.Text));

            this.SoundPlayer.QueueSound(SoundConstants.Letters[this.Letter])
                .QueueSound(SoundConstants.IsFor)
                .QueueSound(word.Sound.SoundData, word.Sound.SoundType)
                .Play(() =>
                    {
                        // The video is requested only after the whole sentence has played, through
                        // the Play completion callback.
                        this.EventAggregator.Publish(new PlayVideoMessage(video.Filename));
                    });
        }

        public void LetterSelected(string letter)
        {
            // Wrong letters and clicks during a running animation are ignored; the flag set here
            // is cleared by the completion handler.
            if (this.IsLetterCorrect(letter) && !this.IsAnimationPlaying)
            {
                this.Letter = letter;
                this.IsAnimationPlaying = true;
                this.EventAggregator.Publish(new PlaySceneVideoAnimationMessage(letter.ToUpper()));
            }
        }

        public void Handle(SceneVideoAnimationCompleteMessage message)
        {
            this.IsAnimationPlaying = false;
            this.Start();
        }

        public Video GetVideoOfSelectedLetter()
        {
            var video = this.videoService.GetRandomVideo(this.letter);
            // SelectedTag is replaced by the full word looked up by its id, so the returned video
            // carries the word's text and sound.
            video.SelectedTag = this.wordService.GetWord(video.SelectedTag.WordId);
            return video;
        }

        public void PlaySelectedLetterSentence(Word word, Action callback)
        {
            this.SoundPlayer.QueueSound(SoundConstants.Letters[this.Letter])
                .QueueSound(SoundConstants.IsFor)
                .QueueSound(word.Sound.SoundData, word.Sound.SoundType)
                .Play(callback);
        }

        public void PlayClickOnSound()
        {
            // Stops whatever is still playing so the prompt is not queued behind it.
            this.SoundPlayer.Stop();
            this.SoundPlayer
                .QueueSound(SoundConstants.ClickOn)
                .QueueSound(SoundConstants.Letters[this.letterToMatch.ToUpper()])
                .Play();
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            this.isClosing = true;
            this.EventAggregator.Unsubscribe(this);
            // The view is unsubscribed as well as this view model.
            this.EventAggregator.Unsubscribe(this.GetView());
        }

        protected override void OnViewLoaded(object view)
        {
            this.Start();
        }

        private void Start()
        {
            if (!this.isClosing)
            {
                this.letterToMatch = this.ALPHABET.Randomize().Select(x => x.ToString()).First();

                // Twenty letters from a second Randomize call form the hide list; the target is
                // taken out of it when present, so it is not sent to be hidden.
                var hideLetters = this.ALPHABET.Randomize().Take(20).Select(x => x.ToString()).ToList();

                if (hideLetters.Contains(this.letterToMatch))
                {
                    hideLetters.Remove(this.letterToMatch);
                }

                this.EventAggregator.Publish(new HideSomeLettersMessage(hideLetters));

                this.PlayClickOnSound();
            }
        }

        private bool IsLetterCorrect(string letter)
        {
            return letter.Equals(this.letterToMatch, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Empty trigger message; SceneViewModel answers it by choosing a video for the current Letter.
    /// </summary>
    public class SetupVideoMessage
    {
    }

    public class ShowVideoTextMessage
    {
        public ShowVideoTextMessage(string letter, string wordText)
        {
            this.Letter = letter;
            this.WordText = wordText;
        }

        public string Letter { get; set; }

        public string WordText { get; set; }
    }

    public class PlayVideoMessage
    {
        public PlayVideoMessage(string videoFilename)
        {
            this.VideoFilename = videoFilename;
        }
        
        public string VideoFilename { get; set; }
    }

    public class HideSomeLettersMessage
    {
        public HideSomeLettersMessage(List<string> letters)
        {
            this.LettersToHide = letters;
        }

        public List<string> LettersToHide { get; set; }
    }

    public class SceneVideoAnimationCompleteMessage
    {
    }
}
