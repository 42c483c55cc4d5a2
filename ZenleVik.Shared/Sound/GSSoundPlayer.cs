namespace ZenleVik.Shared.Sound
{
    using System.Collections.Generic;

    /// <summary>
    /// Implementation of a Sound Player
    /// </summary>
    public class GSSoundPlayer : Caliburn.Micro.PropertyChangedBase, IGSSoundPlayer
    {
        /// <summary>
        /// Holds the instance of the low level NAudio Player
        /// </summary>
        private NAudioSoundPlayer soundPlayer;

        /// <summary>
        /// Hold a list of the sounds to play
        /// </summary>
        private List<SoundDetail> soundsToPlay = new List<SoundDetail>();

        /// <summary>
        /// Holds whether this player is currently Playing
        /// </summary>
        private bool isPlaying = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public GSSoundPlayer()
        {
            // Each player owns one low-level player, and every queued sound is played through it.
            this.soundPlayer = new NAudioSoundPlayer();
        }

        /// <summary>
        /// Gets or sets whether this player is Playing
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                return this.isPlaying;
            }

            set
            {
                this.isPlaying = value;
                // Raises the change so that views bound to IsPlaying update when playback starts
                // or stops.
                this.NotifyOfPropertyChange(() => this.IsPlaying);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this system contains a computer voice that can SayWords
        /// </summary>
        public bool IsComputerVoiceAvailable
        {
            get
            {
                // A new voice player is made on every read, so the answer reflects the system at
                // the time of the call.
                ComputerVoicePlayer player = new ComputerVoicePlayer();
                return player.IsComputerVoiceAvailable;
            }
        }

        /// <summary>
        /// Add a sound to the queue to play
        /// </summary>
        /// <param name="soundData">the sound data</param>
        /// <param name="soundType">what type is the sound</param>
        /// <returns>chaining</returns>
        public IGSSoundPlayer QueueSound(byte[] soundData, string soundType)
        {
            this.QueueSound(new SoundDetail(soundData, soundType));
            return this;
        }

        /// <summary>
        /// Add a sound to the queue to play. If a computervoice is not available will use the sound data or from file
        /// </summary>
        /// <param name="soundData">the sound data</param>
        /// <param name="soundType">what type is the sound</param>
        /// <param name="useComputerVoice">if true will speak the above words</param>
        /// <param name="wordsToSpeak">the words to say</param>
        /// <returns>chaining</returns>
        public IGSSoundPlayer QueueSound(byte[] soundData, string soundType, bool useComputerVoice, string wordsToSpeak)
        {
            this.QueueSound(new SoundDetail(soundData, soundType, useComputerVoice, wordsToSpeak));
            return this;
        }

        /// <summary>
        /// Plays a sound that is on disk
        /// </summary>
        /// <param name="filename">the full path name to a sound file</param>
        /// <returns>chaining</returns>
        public IGSSoundPlayer QueueSound(string filename)
        {
            this.QueueSound(new SoundDetail(filename));
            return this;
        }

        /// <summary>
        /// Stops any playback and clears the queue
        /// </summary>        
        /// <returns>chaining</returns>
        public IGSSoundPlayer Stop()
        {
            this.StopAndClear();
            return this;
        }

        /// <summary>
        /// Play a single sound of a stream of bytes
        /// </summary>        
        /// <param name="soundData">the sound data</param>
        /// <param name="soundType">what type is the sound</param>
        /// <param name="callback">an action to call when completed</param>
        public void Play(byte[] soundData, string soundType, System.Action callback = null)
        {
            // This plays the whole queue, so sounds queued earlier and not yet played go first, in
            // order.
            this.QueueSound(new SoundDetail(soundData, soundType));
            this.Play(callback);
        }

        /// <summary>
        /// Play a single sound from disk
        /// </summary>
        /// <param name="filename">the full path name to a sound file</param>
        /// <param name="callback">an action to call when completed</param>
        public void Play(string filename, System.Action callback = null)
        {
            this.QueueSound(new SoundDetail(filename));
            this.Play(callback);
        }

        /// <summary>
        /// Sets the playlist to playing and starts playback. When playback completes the queue is cleared and the callback is called
        /// </summary>
        /// <param name="callback">an action to call when completed</param>
        public void Play(System.Action callback = null)
        {
            this.IsPlaying = true;
            // The queue list itself is passed on. StopAndClear later empties this same list.
            this.soundPlayer.PlaySounds(this.soundsToPlay, () => 
                {
                    // The queue is emptied and IsPlaying reset before the caller's callback runs,
                    // so the callback can queue and play again.
                    this.StopAndClear();
                    if (callback != null)
                    {
                        callback();
                    }
                });
        }

        /// <summary>
        /// Queue a sound
        /// </summary>
        /// <param name="soundToAdd">the sound detail to add</param>
        /// <returns>chaining</returns>
        private IGSSoundPlayer QueueSound(SoundDetail soundToAdd)
        {
            // Queueing while playing stops the current playback and drops the old queue. The new
            // sound starts a fresh list instead of being added to the running one.
            if (this.IsPlaying)
            {
                this.StopAndClear();
            }

            this.soundsToPlay.Add(soundToAdd);
            return this;
        }

        /// <summary>
        /// Stop and clear the current queue
        /// </summary>
        private void StopAndClear()
        {
            // The flag is cleared first, so listeners see the stopped state before the device is
            // stopped.
            this.IsPlaying = false;
            this.soundsToPlay.Clear();
            this.soundPlayer.StopPlaying();
        }
    }
}
