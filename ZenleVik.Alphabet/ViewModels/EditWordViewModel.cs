/*
 * Drives the screen for creating or editing one alphabet word, which must have an image and a
 * sound. The constructor loads the phoneme list. A caller may assign Word before the view loads;
 * otherwise OnViewLoaded creates a blank word and switches to add mode. Assigning Word pushes any
 * stored image and sound into the two child selector view models, which then hold the working
 * media. Save validates the word, persists newly chosen media through their services before the
 * word itself, and navigates back to the word list.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;

using Caliburn.Micro;

using ZenleVik.Alphabet.Application;
using ZenleVik.Alphabet.Domain;
using ZenleVik.Alphabet.Helpers;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.ViewModels;
using ZenleVik.Utils;

namespace ZenleVik.Alphabet.ViewModels
{
    public class EditWordViewModel : AlphabetViewModel
    {
        /// <summary>
        /// The word being edited; most properties read through it and expect it to be set once the
        /// view has loaded.
        /// </summary>
        private Domain.Word word;
        private string errorMessage;

        #region Shared.Services
        private Application.WordServices wordServices;
        private Application.ImageServices imageServices;
        private Application.SoundServices soundServices;
        #endregion

        #region Constants
        /// <summary>
        /// Largest thumbnail side passed to ImageUtils.ResizeImage when a new image is saved.
        /// </summary>
        private readonly int THUMBNAIL_MAX_DIMENSION = 150;
        #endregion

        #region Child Viewmodels
        /// <summary>
        /// Both selectors are created from the factory with the view model and hold the working
        /// image and sound until Save copies them into the word.
        /// </summary>
        private SelectImageViewModel selectImageViewModel = ViewModelFactory.GetViewModel<SelectImageViewModel>();
        private SoundSelectionViewModel soundSelectionViewModel = ViewModelFactory.GetViewModel<SoundSelectionViewModel>();
        #endregion

        #region Constructors
        public EditWordViewModel(Application.WordServices wordServices, Application.ImageServices imageServices, Application.SoundServices soundServices)
            : base()
        {
            this.wordServices = wordServices;
            this.imageServices = imageServices;
            this.soundServices = soundServices;

            this.HasBeenSaved = false;

            // Loading phonemes here lets the Phoneme lookup resolve as soon as Word is set.
            this.BindData();
        }
        #endregion

        #region Properties
        public Domain.Word Word
        {
            get
            {
                return this.word;
            }
            set
            {
                this.word = value;
                NotifyOfPropertyChange(() => this.Word);

                // Stored media is loaded into the selectors for display; Save copies media back
                // only when a selector reports a new choice.
                if (this.word.HasImage)
                {
                    this.SelectImageViewModel.LoadImage(this.word.Image.ImageData);
                }
                if (this.word.HasSound)
                {
                    this.SoundSelectionViewModel.LoadSound(this.word.Sound.SoundData, this.word.Sound.SoundType);
                }
            }
        }

        public string Text 
        {
            get { return this.Word == null ? string.Empty : this.Word.Text; }
            set 
            {
                this.Word.Text = value;
                this.NotifyOfPropertyChange(() => this.Text);
            }
        }

        public SelectImageViewModel SelectImageViewModel 
        { 
            get { return this.selectImageViewModel; }
            set
            {
                this.selectImageViewModel = value;
                this.NotifyOfPropertyChange(() => this.SelectImageViewModel);
            }
        }
        public SoundSelectionViewModel SoundSelectionViewModel 
        { 
            get { return this.soundSelectionViewModel; }
            set
            {
                this.soundSelectionViewModel = value;
                this.NotifyOfPropertyChange(() => this.SoundSelectionViewModel);
            }
        }

        public Domain.Phoneme Phoneme 
        { 
            get
            {
                // Maps the word's stored phoneme value to the item in Phonemes with the same
                // Value, so the bound selection follows the word; null when no item matches.
                return this.Word == null || this.Phonemes == null ? null : this.Phonemes.FirstOrDefault(x => x.Value == this.Word.Phoneme);
            }
            set
            {
                this.Word.Phoneme = value.Value;
                this.NotifyOfPropertyChange(() => this.Phoneme);
                // HasPhoneme is derived from Phoneme, so its change is raised here too.
                this.NotifyOfPropertyChange(() => this.HasPhoneme);
            }
        }

        public bool HasPhoneme
        {
            get { return this.Phoneme != null; }
        }

        private bool isEdit = true;
        public bool IsEdit
        {
            get { return this.isEdit; }
            set
            {
                this.isEdit = value;
                this.NotifyOfPropertyChange(() => this.IsEdit);
            }
        }

        public string ErrorMessage
        {
            get { return this.errorMessage; }
            set 
            { 
                this.errorMessage = value;
                this.NotifyOfPropertyChange(() => this.ErrorMessage);
                // ShowErrorMessage is derived from ErrorMessage; a null, empty or whitespace
                // message hides it.
                this.NotifyOfPropertyChange(() => this.ShowErrorMessage);
            }
        }

        public bool ShowErrorMessage 
        {
            get { return !string.IsNullOrWhiteSpace(this.ErrorMessage); }
        }

        public BindableCollection<Phoneme> Phonemes { get; set; }

        /// <summary>
        /// Becomes true only after a successful Save; Cancel leaves it as it was.
        /// </summary>
        public bool HasBeenSaved { get; set; }
        #endregion

        #region Methods
        public void Save()
        {
            // Validate sets ErrorMessage itself, so a failed save stops here with nothing
            // persisted.
            if (!this.Validate())
            {
                return;
            }

            // Only a newly chosen image is written; an unchanged image stays as stored. A new
            // Image record takes the word's text as its description.
            if (this.SelectImageViewModel.HasImage && this.SelectImageViewModel.IsNewImage)
            {
                if (this.Word.Image == null)
                {
                    this.Word.Image = new Image() { ImageId = 0, IsSupplied = false, ModifiedDate = DateTime.Now, Description = this.Text };
                }
                this.Word.Image.ImageData = this.SelectImageViewModel.CurrentImage;
                // The thumbnail is regenerated from the full image each time a new image is saved,
                // bounded by THUMBNAIL_MAX_DIMENSION.
                this.Word.Image.ThumbnailImageData = ImageUtils.ResizeImage(this.Word.Image.ImageData, this.THUMBNAIL_MAX_DIMENSION, 100);
                this.imageServices.SaveImage(this.Word.Image);
            }
            if (this.SoundSelectionViewModel.HasSoundFile && this.SoundSelectionViewModel.NewSound)
            {
                if (this.Word.Sound == null)
                {
                    this.Word.Sound = new Sound();
                }
                this.Word.Sound.SoundData = this.SoundSelectionViewModel.CurrentSound;
                this.Word.Sound.SoundType = this.SoundSelectionViewModel.SoundType;
                this.soundServices.SaveSound(this.Word.Sound);
            }

            // The word is saved after its image and sound have been handed to their services.
            this.wordServices.SaveWord(this.Word);

            this.HasBeenSaved = true;

            // The sound selector is closed before navigating away, as Cancel also does.
            this.SoundSelectionViewModel.Close();
            this.Navigate<SetupWordsViewModel>(false);
        }

        public void Cancel()
        {
            this.SoundSelectionViewModel.Close();
            this.Navigate<SetupWordsViewModel>(false);
        }

        public void PlayPhoneme()
        {
            if (this.HasPhoneme)
            {
                // Plays the file that SoundConstants names for the word's stored phoneme; nothing
                // plays when no phoneme item matches.
                this.SoundPlayer.Play(SoundConstants.GetPhonemeFilename(this.Word.Phoneme), null);
            }
        }        
        #endregion

        #region Overrides
        protected override void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);

            // With no Word assigned by the caller, the screen becomes an add screen for a new word
            // marked as selected for use.
            if (this.Word == null)
            {
                this.Word = new Domain.Word() { IsSelectedForUse = true };
                this.IsEdit = false;
            }
            else
            {
                this.IsEdit = true;
            }
        }
        #endregion

        #region Private Methods
        private bool Validate()
        {
            //Check for duplicate text
            Domain.Word duplicateWord = this.wordServices.GetWordFromExactText(this.Text);
            // A match with the same WordId is the word being edited, so keeping its own text
            // passes; another word with exactly this text fails.
            if (duplicateWord != null && duplicateWord.WordId != this.Word.WordId)
            {
                this.ErrorMessage = string.Format(TextResourceService.GetResourceString("EditWord_DuplicateText"), this.Text);
                return false;
            }

            // Checks stop at the first failure, so only one message shows: duplicate text, then
            // missing image, then missing sound.
            if (!this.SelectImageViewModel.HasImage)
            {
                this.ErrorMessage = TextResourceService.GetResourceString("EditWord_ImageRequired");
                return false;
            }

            if (!this.SoundSelectionViewModel.HasSoundFile)
            {
                this.ErrorMessage = TextResourceService.GetResourceString("EditWord_SoundRequired");
                return false;
            }

            return true;
        }

        private void BindData()
        {
            this.Phonemes = new BindableCollection<Phoneme>(this.wordServices.GetPhonemes());
        }
        #endregion
    }
}
