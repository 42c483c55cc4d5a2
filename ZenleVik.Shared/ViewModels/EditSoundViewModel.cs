/*
 * View model for a dialog that edits one recording through a SoundEditor created by SetSound. It
 * exposes the editor's waveform, length, undo state and bytes, and keeps a selection in seconds.
 * The remove, play and save actions use that selection, and after each edit FirePropertyChanges
 * makes the view re-read the editor's values. Until SetSound runs, the editor-backed getters
 * return false, null or 0.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.Sound;

namespace ZenleVik.Shared.ViewModels
{
    public class EditSoundViewModel : DialogViewModel
    {
        //Fields
        //  Private Fields
        private SoundEditor soundEditor;
        /// <summary>
        /// The selection bounds in seconds, bound to the view; they are converted to TimeSpan only
        /// when passed to the editor.
        /// </summary>
        private double startOfSelectionInSeconds;
        private double endOfSelectionInSeconds;
        private bool canPlay = true;
        private bool playStarted = false;
        private bool showAdvancedOptions = false;

        //Properties
        //  Public Properties
        #region public properties
        public bool CanUndo { get { return soundEditor == null ? false : soundEditor.CanUndo(); } }
        public bool CanRedo { get { return soundEditor == null ? false : soundEditor.CanRedo(); } }

        /// <summary>
        /// These return the editor's lists as they are, and null before SetSound.
        /// </summary>
        public List<float> MinValues { get { return soundEditor == null ? null : soundEditor.MinValues; } }
        public List<float> MaxValues { get { return soundEditor == null ? null : soundEditor.MaxValues; } }
        public double TotalLengthOfSound { get { return soundEditor == null ? 0 : soundEditor.TotalLengthOfSound; } }

        public double StartOfSelectionInSeconds
        {
            get { return startOfSelectionInSeconds; }
            set
            {
                startOfSelectionInSeconds = value;
                NotifyOfPropertyChange(() => StartOfSelectionInSeconds);
            }
        }

        /// <summary>
        /// Unlike the start setter, this one also refreshes the remove and undo guards, so they are
        /// re-evaluated whenever the end of the selection moves.
        /// </summary>
        public double EndOfSelectionInSeconds
        {
            get { return endOfSelectionInSeconds; }
            set
            {
                endOfSelectionInSeconds = value;

                FireSoundChangedPropertyEvents();
            }
        }

        public bool CanPlay
        {
            get { return canPlay; }
            set
            {
                canPlay = value;
                NotifyOfPropertyChange(() => CanPlay);
            }
        }
        /// <summary>
        /// Both mirror HasValidSelection, and each matching method checks them again before acting.
        /// </summary>
        public bool CanRemoveSelected { get { return HasValidSelection; } }
        public bool CanRemoveNonSelected { get { return HasValidSelection; } }
        public bool PlayStarted
        {
            get { return playStarted; }
            set
            {
                playStarted = value;
                NotifyOfPropertyChange(() => PlayStarted);
            }
        }
        public byte[] CurrentRecording { get { return soundEditor == null ? null : soundEditor.CurrentRecording; } }

        public bool ShowAdvancedOptions
        {
            get { return showAdvancedOptions; }
            set
            {
                showAdvancedOptions = value;
                NotifyOfPropertyChange(() => ShowAdvancedOptions);
            }
        }
        #endregion public properties

        //  Private Properties
        #region private properties

        private bool HasValidSelection
        {
            get
            {
                // Only the bounds are checked, not their order. Example: with start 0 and end 0
                // there is no valid selection, while start 0 and end 2.5 is valid.
                return StartOfSelectionInSeconds >= 0 && EndOfSelectionInSeconds > 0;
            }
        }

        #endregion private properties

        //Methods
        //  Public Methods
        #region public methods

        public void SetSound(byte[] soundToEdit)
        {
            // The sound is normalised as soon as it is loaded, before the first notification, so
            // the view's first waveform already shows the normalised data.
            soundEditor = new SoundEditor(soundToEdit);
            soundEditor.Normalise();
            FirePropertyChanges();
        }

        public void Play()
        {
            // Play stays disabled until the editor's completion callback sets CanPlay back to
            // true.
            CanPlay = false;

            // Both bounds stay 0 when there is no valid selection and are passed to the editor as
            // they are.
            double startTime = 0;
            double endTime = 0;

            if (HasValidSelection)
            {
                startTime = StartOfSelectionInSeconds;
                endTime = EndOfSelectionInSeconds;
            }

            PlayStarted = true;
            soundEditor.Play(startTime, endTime, () => CanPlay = true);
        }

        public void RemoveSelected()
        {
            if (!CanRemoveSelected) return;

            // Example: a selection from 1.5 to 3 seconds becomes TimeSpans of 00:00:01.5 and
            // 00:00:03 for the editor.
            soundEditor.RemoveSection(TimeSpan.FromSeconds(StartOfSelectionInSeconds), TimeSpan.FromSeconds(EndOfSelectionInSeconds));

            FirePropertyChanges();
        }

        public void RemoveNonSelected()
        {
            if (!CanRemoveNonSelected) return;

            soundEditor.RemoveAllButSection(TimeSpan.FromSeconds(StartOfSelectionInSeconds), TimeSpan.FromSeconds(EndOfSelectionInSeconds));

            FirePropertyChanges();
        }

        public void Undo()
        {
            if (!CanUndo) return;

            // The view is notified only if the editor reports that the undo succeeded.
            var success = soundEditor.Undo();

            if (success) FirePropertyChanges();
        }


        public void Redo()
        {
            if (!CanRedo) return;

            var success = soundEditor.Redo();

            if (success) FirePropertyChanges();
        }

        public void Normalise()
        {
            soundEditor.Normalise();

            FirePropertyChanges();
        }

        /// <summary>
        /// A valid selection is kept and everything else is cut before closing. The opener then
        /// reads CurrentRecording, which holds only the selected part.
        /// </summary>
        public void Save()
        {
            if (HasValidSelection)
            {
                RemoveNonSelected();
            }

            Close(false);
        }

        public void Cancel()
        {
            Close(true);
        }

        public void DisplayAdvancedOptions()
        {
            ShowAdvancedOptions = true;
        }

        #endregion public methods

        //  Private Methods
        #region private methods

        private void FirePropertyChanges()
        {
            // Refreshes every value read from the editor after its contents change;
            // CurrentRecording and the selection are not included.
            NotifyOfPropertyChange(() => TotalLengthOfSound);
            NotifyOfPropertyChange(() => MinValues);
            NotifyOfPropertyChange(() => MaxValues);
            NotifyOfPropertyChange(() => CanUndo);
            NotifyOfPropertyChange(() => CanRedo);
        }

        /// <summary>
        /// Used by the end-of-selection setter: it refreshes that property plus the guards that
        /// depend on the selection.
        /// </summary>
        private void FireSoundChangedPropertyEvents()
        {
            NotifyOfPropertyChange(() => EndOfSelectionInSeconds);

            NotifyOfPropertyChange(() => CanRemoveSelected);
            NotifyOfPropertyChange(() => CanRemoveNonSelected);
            NotifyOfPropertyChange(() => CanUndo);
            NotifyOfPropertyChange(() => CanRedo);
        }

        #endregion private methods
    }
}
