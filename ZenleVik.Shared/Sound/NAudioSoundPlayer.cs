namespace ZenleVik.Shared.Sound
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Threading;
    using Caliburn.Micro;
    using global::NAudio.Wave;

    /// <summary>
    /// the lowest level sound playing manager. This uses the NAudio Library to handle the actual playback
    /// </summary>
    internal class NAudioSoundPlayer : PropertyChangedBase
    {
        /// <summary>
        /// An instances of the Computer Voice player in case we want to speak words
        /// </summary>
         private ComputerVoicePlayer computerVoicePlayer = new ComputerVoicePlayer();

        /// <summary>
        /// the backing field for the playback player
        /// </summary>
        private WaveOutEvent playbackDevice;

        /// <summary>
        /// the backing field for the sound to play as a stream
        /// </summary>
        private WaveStream soundToPlay;

        /// <summary>
        /// the time to play this for
        /// </summary>
        private DispatcherTimer maxlengthTimer;

        /// <summary>
        /// The currently running grouping transition
        /// </summary>
        private GroupSoundTracker groupSoundTracker;

        /// <summary>
        /// the backing field for the length to play this sound for
        /// </summary>
        private double maxTimeToPlaySound;


        /// <summary>
        /// Gets or sets a value indicating whether this is playing
        /// </summary>
        public bool IsPlaying { get; set; }

        /// <summary>
        /// Gets or sets the playback device that we are using to Play
        /// </summary>
        public WaveOutEvent PlaybackDevice
        {
            get
            {
                return this.playbackDevice;
            }
            
            set
            {
                this.playbackDevice = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum time that this sound should play
        /// </summary>
        public double MaxTimeToPlaySound
        {
            get
            {
                return this.maxTimeToPlaySound;
            }

            set
            {
                this.maxTimeToPlaySound = value;
                this.NotifyOfPropertyChange(() => this.MaxTimeToPlaySound);
            }
        }

        /// <summary>
        /// Plays a collection of sounds, one after another. If they are a mix of sounds from data and disk, from data will take precedence
        /// </summary>        
        /// <param name="soundDetails">The sounds to play in sequence</param>
        /// <param name="callback">the action that gets called when everything is done</param>
        public void PlaySounds(IEnumerable<SoundDetail> soundDetails, System.Action callback = null)
        {
            // A null or empty collection does nothing, and the callback is never called.
            if (soundDetails != null && soundDetails.Count() > 0)
            {
                // Any running group and the current sound are stopped before a new tracker takes
                // over.
                this.StopPlaying();

                // Now start the new play using the group player
                this.groupSoundTracker = new GroupSoundTracker(this);
                this.groupSoundTracker.Play(soundDetails, callback);
            }
        }

        /// <summary>
        /// PLays a mp3 or wav given a stream
        /// </summary>        
        /// <param name="waveStream">the stream to play</param>
        /// <param name="startTime">the start time (in seconds)</param>
        /// <param name="endTime">the end time (in seconds)</param>
        /// <param name="callback">the callback to be called when finished playing</param>
        public void PlaySoundFromStream(WaveStream waveStream, double startTime, double endTime, Action callback)
        {
            this.StopPlayingCurrentSound();

            this.soundToPlay = waveStream;
            // The limit is the section length. For example, start 2 and end 5 give 3 seconds. The
            // value holds for this sound only; stopping it clears the limit.
            this.MaxTimeToPlaySound = endTime - startTime;
            PlaySoundFromStream(callback, startTime);
        }

        /// <summary>
        /// Stops any currently playing media
        /// </summary>
        public void StopPlaying()
        {
            if (this.groupSoundTracker != null)
            {
                this.groupSoundTracker.Stop();
            }

            this.StopPlayingCurrentSound();
        }

        /// <summary>
        /// Plays a single sound
        /// </summary>        
        /// <param name="soundDetail">the sound detail</param>
        /// <param name="callback">the action that gets called when everything is done</param>
        internal void PlaySound(SoundDetail soundDetail, System.Action callback = null)
        {
            // The computer voice flag is checked first, so it wins over file or byte data.
            if (soundDetail.UseComputerVoiceIfAvailable)
            {
                this.computerVoicePlayer.Play(soundDetail.WordsToSpeak, callback);
            }
            else if (soundDetail.FromFile)
            {
                this.PlaySound(soundDetail.Filename, callback);
            }
            else
            {
                this.PlaySound(soundDetail.SoundData, soundDetail.SoundType, callback);
            }
        }

        /// <summary>
        /// If callback is not null then call it
        /// </summary>        
        /// <param name="callback">The callback to be called</param>
        private static void Callback(Action callback)
        {
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Stop anything that we have playing now
        /// </summary>
        private void StopPlayingCurrentSound()
        {
             // The cleanup runs through the current thread's dispatcher and blocks until it is
             // done.
             Action callAction = () =>
            {
                this.StopPreviousMaxlengthTimer();
                this.MaxTimeToPlaySound = 0;
                if (this.playbackDevice != null)
                {
                    this.playbackDevice.Stop();
                    // The stream is rewound before it is disposed below.
                    this.soundToPlay.Position = 0;
                }

                if (this.soundToPlay != null)
                {
                    // The field is cleared before Dispose, so no later code sees a disposed
                    // stream.
                    WaveStream dispose = this.soundToPlay;
                    this.soundToPlay = null;
                    dispose.Dispose();
                }

                if (this.PlaybackDevice != null)
                {
                    this.PlaybackDevice.Dispose();
                    this.PlaybackDevice = null;
                }
            };

            // Invoke is synchronous, so the device and stream are released when this call returns.
            Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Normal, callAction);
        }

        /// <summary>
        /// Plays a sound from given disk filename, we need to know the type
        /// </summary>        
        /// <param name="filename">the filename to play</param>
        /// <param name="callback">the callback to be called when finished playing</param>
        private void PlaySound(string filename, System.Action callback = null)
        {
            // do nothing if we are given an empty filename
            if (string.IsNullOrWhiteSpace(filename))
            {
                // An empty name returns without stopping anything and without calling the
                // callback.
                return;
            }

            this.StopPlayingCurrentSound();

            FileInfo fileInfo = new FileInfo(filename);
            // The extension is compared in lower case. Only .mp3 and .wav are accepted. Any other
            // extension throws after the current sound has already been stopped.
            if (fileInfo.Extension.ToLower() == ".mp3")
            {
                this.soundToPlay = this.OpenMp3Stream(filename);
            }
            else if (fileInfo.Extension.ToLower() == ".wav")
            {
                this.soundToPlay = this.OpenWavStream(filename);
            }
            else
            {
                // The callback is not called when this throws.
                throw new ArgumentException("invalid filename or type");
            }

            PlaySoundFromStream(callback);
        }

        /// <summary>
        /// Plays a sound from a stream of bytes
        /// </summary>        
        /// <param name="soundData">the sound to play</param>
        /// <param name="soundType">the type of sound, eg Mp3 or Wav</param>
        /// <param name="callback">the callback to be called when finished playing</param>
        private void PlaySound(byte[] soundData, string soundType = "WAV", System.Action callback = null)
        {
            // do nothing if we have passed in empty data
            if (soundData == null)
            {
                // Null data returns without calling the callback.
                return;
            }

            // map bad sound types to something
            if (string.IsNullOrWhiteSpace(soundType))
            {
                // A missing type is treated as WAV.
                soundType = "WAV";
            }

            this.StopPlayingCurrentSound();

            // This comparison is case-sensitive, so any type other than exactly "MP3", "mp3"
            // included, is opened as WAV.
            if (soundType == "MP3")
            {
                this.soundToPlay = this.OpenMp3Stream(soundData);
            }
            else
            {
                this.soundToPlay = this.OpenWavStream(soundData);
            }

            PlaySoundFromStream(callback);
        }

        /// <summary>
        /// Plays a mp3 or wav given a stream
        /// </summary>        
        /// <param name="callback">the callback to be called when finished playing</param>
        /// <param name="startTime">the start time (in seconds)</param>
        private void PlaySoundFromStream(System.Action callback, double startTime = 0)
        {
            this.PlaybackDevice = new WaveOutEvent();
            // PlaybackStopped fires both on natural end and on a Stop from the length timer. Both
            // paths clean up and then call the callback once. A device already stopped or replaced
            // raises it late; that is ignored so it does not end the sound now playing.
            this.PlaybackDevice.PlaybackStopped += (o, e) =>
             {
                 if (o != this.playbackDevice)
                 {
                     return;
                 }

                 this.StopPlayingCurrentSound();
                 if (callback != null)
                 {
                     callback();
                 }
             };

            this.StopPreviousMaxlengthTimer();
            // Zero or a negative value means no time limit.
            if (this.MaxTimeToPlaySound > 0)
            {
                this.maxlengthTimer = new DispatcherTimer();
                this.maxlengthTimer.Interval = TimeSpan.FromSeconds(this.MaxTimeToPlaySound);

                System.EventHandler handler = delegate
                {
                    // Stopping the device raises PlaybackStopped, and that handler does the
                    // cleanup and calls the callback.
                    this.PlaybackDevice.Stop();
                    this.maxlengthTimer.Stop();
                    this.maxlengthTimer = null;
                };

                this.maxlengthTimer.Tick += handler;

                this.maxlengthTimer.Start();
            }

            // start playing if we are not already playing sounds
            if (this.playbackDevice != null && this.soundToPlay != null && this.playbackDevice.PlaybackState != PlaybackState.Playing)
            {
                if (startTime > 0)
                {
                    // The seek has to happen before Init so that playback starts at the section
                    // start.
                    this.soundToPlay.CurrentTime = TimeSpan.FromSeconds(startTime);
                }

                this.PlaybackDevice.Init(this.soundToPlay);
                this.PlaybackDevice.Play();
            }
        }

        /// <summary>
        /// stops the previous time length timer
        /// </summary>
        private void StopPreviousMaxlengthTimer()
        {
            if (this.maxlengthTimer != null)
            {
                this.maxlengthTimer.Stop();
                this.maxlengthTimer = null;
            }
        }

        /// <summary>
        /// Nothing special needed for mp3 files
        /// </summary>        
        /// <param name="filename">the file to play</param>
        /// <returns>The stream</returns>
        private WaveStream OpenMp3Stream(string filename)
        {
            return new Mp3FileReader(filename);
        }

        /// <summary>
        /// Nothing special needed for mp3 files
        /// </summary>        
        /// <param name="soundData">the bytes of the sound</param>
        /// <returns>The stream</returns>
        private WaveStream OpenMp3Stream(byte[] soundData)
        {
            return new Mp3FileReader(new MemoryStream(soundData));
        }
        
        /// <summary>
        /// Converts a WAV that is not PCM encoded to a playable PCM stream
        /// </summary>        
        /// <param name="filename">the wav filename</param>
        /// <returns>The playable stream</returns>
        private WaveStream OpenWavStream(string filename)
        {
            WaveStream stream = new WaveFileReader(filename);
            // Non-PCM WAV data is converted to PCM. The block-align stream then lets reads of any
            // size line up on whole blocks.
            if (stream.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
            {
                stream = WaveFormatConversionStream.CreatePcmStream(stream);
                stream = new BlockAlignReductionStream(stream);
            }

            return stream;
        }

        /// <summary>
        /// Converts a WAV that is not PCM encoded to a playable PCM stream
        /// </summary>        
        /// <param name="soundData">the bytes of the sound</param>
        /// <returns>The playable stream</returns>
        private WaveStream OpenWavStream(byte[] soundData)
        {
            WaveStream stream = new WaveFileReader(new MemoryStream(soundData));
            if (stream.WaveFormat.Encoding != WaveFormatEncoding.Pcm)
            {
                stream = WaveFormatConversionStream.CreatePcmStream(stream);
                stream = new BlockAlignReductionStream(stream);
            }

            return stream;
        }
    }
}
