/*
 * Dialog view model for recording a sound with a SoundRecorder. StartRecording sets the flags and
 * starts capture. StopRecording only asks the recorder to stop, and the CaptureStopped handler
 * stores the recorded bytes and enables editing. The recording can be played, edited in
 * EditSoundViewModel, or read by the opener through GetCurrentRecording.
 */
using System;
using System.IO;
using System.Media;
using Caliburn.Micro;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.Sound;
using System.Windows;

namespace ZenleVik.Shared.ViewModels
{
    public class SoundRecorderViewModel : DialogViewModel
    {
        //Fields
        private SoundRecorder soundRecorder;

        private bool hasRecording;
        private bool isCurrentlyRecording;
        private byte[] currentRecording;
        /// <summary>
        /// Kept in a field so that CloseDependencies can dispose the last player created for
        /// playback.
        /// </summary>
        private SoundPlayer tempSoundPlayer;

        //Constructors
        #region constructors

        public SoundRecorderViewModel()
        {
            soundRecorder = new SoundRecorder();
            soundRecorder.CaptureStopped += SoundRecorder_CaptureStopped;
        }

        #endregion constructors

        //Properties
        #region public properties

        public bool HasRecording
        {
            get { return hasRecording; }
            set
            {
                hasRecording = value;
                NotifyOfPropertyChange(() => HasRecording);
                NotifyOfPropertyChange(() => CanEdit);
                NotifyOfPropertyChange(() => EditSoundToolTip);
            }
        }

        /// <summary>
        /// CanStopRecording mirrors this flag, so it is notified here too.
        /// </summary>
        public bool IsCurrentlyRecording
        {
            get { return isCurrentlyRecording; }
            set
            {
                isCurrentlyRecording = value;
                NotifyOfPropertyChange(() => IsCurrentlyRecording);
                NotifyOfPropertyChange(() => CanStopRecording);
            }
        }

        public bool CanEdit
        {
            get
            {
                return HasRecording;
            }
        }

        public string EditSoundToolTip
        {
            get
            {
                if (CanEdit)
                {
                    return TextResourceService.GetResourceString("SoundRecorder_EditSoundToolTipEnabled");
                }
                else
                {
                    return TextResourceService.GetResourceString("SoundRecorder_EditSoundToolTipDisabled");
                }
            }
        }

        public bool CanStopRecording
        {
            get
            {
                return IsCurrentlyRecording;
            }
        }

        #endregion public properties

        //Methods
        #region public methods

        public void StartRecording()
        {
            CloseDependencies();
            // The flags are set before capture starts, so the view enables stop and disables edit
            // while recording.
            IsCurrentlyRecording = true;
            HasRecording = false;
            soundRecorder.Capture(44000, 1);
        }

        public void StopRecording()
        {
            // The flags and data are not updated here; SoundRecorder_CaptureStopped does that when
            // the recorder raises CaptureStopped.
            soundRecorder.Stop();
        }

        public void PlayCurrentRecording()
        {
            var stream = new MemoryStream(currentRecording);

            // The player is assigned to the field as well as the using variable, so
            // CloseDependencies can reach it.
            using (var player = tempSoundPlayer = new SoundPlayer(stream))
            { 
                tempSoundPlayer.Play();
            }

            stream.Dispose();
        }

        public void Save()
        {
            CloseDependencies();
            Close(false);
        }

        public byte[] GetCurrentRecording()
        {
            return currentRecording;
        }

        public void EditSound()
        {
            var vm = ViewModelFactory.GetViewModel<EditSoundViewModel>();
            vm.SetSound(currentRecording);

            // When the edit dialog closes, the callback copies the editor's CurrentRecording into
            // this view model.
            DialogService.OpenStandardDialog(vm, result =>
                {
                    currentRecording = vm.CurrentRecording;
                });
        }

        public void Cancel()
        {
            CloseDependencies();
            Close(true);
        }

        #endregion public methods

        //Event Handlers
        #region event handlers

        private void SoundRecorder_CaptureStopped(object sender, EventArgs e)
        {
            IsCurrentlyRecording = false;
            // The bytes are stored before HasRecording is raised, so anything reacting to the flag
            // can already read the recording.
            currentRecording = soundRecorder.GetRecordedData();
            HasRecording = true;
        }

        #endregion event handlers

        //Methods
        #region private methods

        private void CloseDependencies()
        {
            // The player is disposed only if one was ever created; the recorder is always
            // disposed.
            if (tempSoundPlayer != null)
            {
                tempSoundPlayer.Dispose();
            }

            soundRecorder.Dispose();
        }

        #endregion private methods
    }
}
