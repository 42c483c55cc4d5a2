/*
 * View model for choosing the sound attached to an item. The sound can come from a file, which
 * passes a file validator and an asynchronous SoundChecker, from the recorder dialog, or from
 * LoadSound. It holds the bytes and an upper-case type such as WAV. NewSound marks a sound chosen
 * in this view, and SoundHasChanged is raised only when that flag changes value.
 */
using System;
using ZenleVik.Shared.Application;
using ZenleVik.Shared.Framework;
using ZenleVik.Shared.Interfaces;
using ZenleVik.Shared.Sound;
using ZenleVik.Utils;
using System.IO;
using ZenleVik.Shared.Services;

namespace ZenleVik.Shared.ViewModels
{
    public class SoundSelectionViewModel : BaseViewModel
    {
        //Fields
        private bool hasSoundFile;
        private bool newSound;
        private string recordToolTip;
        private byte[] currentSound;
        private string soundType;
        /// <summary>
        /// Raised only through OnSoundChange, which runs when the NewSound setter changes the
        /// flag's value.
        /// </summary>
        public event EventHandler SoundHasChanged;
        private SoundChecker soundChecker = new SoundChecker();

        //Constructors

        #region constructors
        public SoundSelectionViewModel()
        {
            IOService = IoC.GetInstance<IOService>();
        }

        #endregion constructors

        //Properties
        //  Public Properties
        public bool HasSoundFile
        {
            get
            {
                return hasSoundFile;
            }
            set
            {
                hasSoundFile = value;
                NotifyOfPropertyChange(() => HasSoundFile);
            }
        }

        public bool NewSound
        {
            get
            {
                return newSound;
            }
            set
            {
                // Example: setting NewSound to true while it is already true notifies the view but
                // does not raise SoundHasChanged.
                var oldValue = newSound;
                newSound = value;

                NotifyOfPropertyChange(() => NewSound);

                if (oldValue != value)
                {
                    OnSoundChange();
                }
            }
        }

        public bool HasRecordingCapabilities
        {
            get
            {
                // Reading this property also updates RecordToolTip, so the tooltip matches the
                // result of the last check.
                var canRecord = SoundRecorder.CanRecord();

                if (canRecord)
                {
                    RecordToolTip = TextResourceService.GetResourceString("SoundSelection_RecordToolTip");
                }
                else
                {
                    RecordToolTip = TextResourceService.GetResourceString("NoRecordingDevicesToolTip");
                }

                return canRecord;
            }
        }

        public string RecordToolTip
        {
            get { return recordToolTip; }
            set
            {
                recordToolTip = value;
                NotifyOfPropertyChange(() => RecordToolTip);
            }
        }

        public byte[] CurrentSound
        {
            get { return currentSound; }
            set
            {
                currentSound = value;

                NotifyOfPropertyChange(() => CurrentSound);
            }
        }

        public string SoundType
        {
            get { return soundType; }
            set
            {
                soundType = value;

                NotifyOfPropertyChange(() => SoundType);
            }
        }


        //  Private Properties

        #region private properties
        private IOService IOService { get; set; }

        #endregion private properties

        //Methods
        //  Public Methods
        #region public methods

        public void SelectSound()
        {
            // Any playing sound is stopped before the file dialog opens.
            SoundPlayer.Stop();

            var filePath = DialogService.OpenSoundDialog();

            if (string.IsNullOrWhiteSpace(filePath))
                return;

            // The file must pass both checks: the validator runs at once on the path, and the
            // SoundChecker reports its result later through the callback.
            var validator = new FileValidator();

            var isValidFile = validator.IsValidSoundFile(filePath);

            if (isValidFile)
            {
                soundChecker.StartSoundFileCheck(filePath, result =>
                {
                    if (result)
                    {
                        // The file is read only after the checker accepts it, and NewSound is set
                        // after CurrentSound, so SoundHasChanged handlers see the new bytes.
                        CurrentSound = IOService.ReadFileWithPath(filePath);
                        HasSoundFile = true;
                        NewSound = true;
                        // Example: a file named clip.mp3 has the extension .mp3, which becomes
                        // MP3.
                        SoundType = new FileInfo(filePath).Extension.TrimStart('.').ToUpper();
                        SoundPlayer.Stop();
                    }
                    else
                    {
                        DisplayInvalidSoundFileMessage();
                    }
                });
            }
            else
            {
                DisplayInvalidSoundFileMessage();
            }
        }

        public void LoadSound(byte[] sound, string soundType = "WAV")
        {
            // A null sound is ignored and the current state stays unchanged.
            if (sound != null)
            {
                // An empty or null type falls back to WAV; the default parameter covers only an
                // omitted argument.
                if (string.IsNullOrEmpty(soundType))
                {
                    soundType = "WAV";
                }

                SoundType = soundType;
                CurrentSound = sound;

                // A loaded sound is not new; SoundHasChanged fires here only if NewSound was true
                // before.
                NewSound = false;
                HasSoundFile = true;
            }
        }

        public void PlaySound()
        {
            if (CurrentSound != null)
            {
                SoundPlayer.QueueSound(CurrentSound, SoundType).Play();
            }
        }

        public void RecordSound()
        {
            SoundPlayer.Stop();

            DialogService.OpenStandardDialog(ViewModelFactory.GetViewModel<SoundRecorderViewModel>(), SoundRecorderComplete);
        }

        public void SoundRecorderComplete(object vm)
        {
            // The flags are set before CurrentSound here, so SoundHasChanged handlers run while
            // CurrentSound still holds the previous bytes.
            if (vm != null)
            {
                HasSoundFile = true;
                NewSound = true;
                SoundType = "WAV";
                // The argument is cast, so it must be the SoundRecorderViewModel that was opened;
                // the recording may be null if nothing was captured.
                CurrentSound = ((SoundRecorderViewModel)vm).GetCurrentRecording();
            }
        }

        public void Close()
        {
            if (SoundPlayer != null)
            {
                SoundPlayer.Stop();
            }
        }

        #endregion public methods

        #region private methods

        private void DisplayInvalidSoundFileMessage()
        {
            DialogService.DisplayWarningMessage(TextResourceService.GetResourceString("Warning"), TextResourceService.GetResourceString("SoundSelection_InvalidSoundFile"));
        }

        private void OnSoundChange()
        {
            if (SoundHasChanged != null)
            {
                SoundHasChanged(this, new EventArgs());
            }
        }
        #endregion private methods
    }
}
