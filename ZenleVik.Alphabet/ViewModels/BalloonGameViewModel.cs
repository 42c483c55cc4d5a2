/*
 * Drives the balloon game screen. On construction and on each GetNewWord call it picks a random
 * video, takes that video's selected tag as the word to play and its file name as the completion
 * clip. Finish returns to the main menu. Both values are set through notifying properties so the
 * view picks them up.
 */
using ZenleVik.Alphabet.Application;
using ZenleVik.Alphabet.Application.Options;
using ZenleVik.Alphabet.Domain;
using ZenleVik.Shared.Framework;

namespace ZenleVik.Alphabet.ViewModels
{
    public class BalloonGameViewModel : AlphabetViewModel
    {
        private Word word;

        public Word Word
        {
            get { return word; }
            set
            {
                word = value;
                NotifyOfPropertyChange(() => Word);
            }
        }

        private string completionVideoUrl;

        public string CompletionVideoUrl
        {
            get { return completionVideoUrl; }
            set
            {
                completionVideoUrl = value;
                NotifyOfPropertyChange(() => CompletionVideoUrl);
            }
        }

        public GeneralOptions GeneralOptions { get; set; }

        private VideoServices videoServices;

        public BalloonGameViewModel(VideoServices videoServices, GeneralOptions generalOptions)
        {
            this.videoServices = videoServices;
            GeneralOptions = generalOptions;
            ShowHomeButton = true;
            // Runs last, after videoServices is assigned, so a word is ready before the view
            // binds.
            GetNewWord();
        }

        public void GetNewWord()
        {
            var video = videoServices.GetRandomVideo();
            Word = video.SelectedTag;
            CompletionVideoUrl = video.Filename;
        }

        public void Finish()
        {
            Navigate<MainMenuViewModel>();
        }
    }
}
