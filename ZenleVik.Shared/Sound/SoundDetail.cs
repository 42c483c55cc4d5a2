namespace ZenleVik.Shared.Sound
{
    using System;

    /// <summary>
    /// Stores Details about a Sound
    /// </summary>
    internal class SoundDetail
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoundDetail" /> class.
        /// </summary>        
        /// <param name="soundData">the bytes of the sound</param>
        /// <param name="soundType">the sound type</param>
        /// <param name="useComputerVoiceIfAvailable">if true will use the computer voice rather than the sound data</param>
        /// <param name="wordsToSpeak">the words to say</param>
        internal SoundDetail(byte[] soundData, string soundType = "WAV", bool useComputerVoiceIfAvailable = false, string wordsToSpeak = "")
        {
            this.SoundData = soundData;
            this.SoundType = soundType;
            // With FromFile false, the player uses SoundData and ignores Filename.
            this.FromFile = false;
            this.UseComputerVoiceIfAvailable = useComputerVoiceIfAvailable;
            this.WordsToSpeak = wordsToSpeak;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundDetail" /> class.
        /// </summary>        
        /// <param name="filename">the physical path to the sound to be played</param>
        /// <param name="isInCurrentDirectory">if true prefixes with current directory</param>
        /// <param name="useComputerVoiceIfAvailable">if true will use the computer voice rather than the sound data</param>
        /// <param name="wordsToSpeak">the words to say</param>
        internal SoundDetail(string filename, bool isInCurrentDirectory = true, bool useComputerVoiceIfAvailable = false, string wordsToSpeak = "")
        {
            this.Filename = filename;
            if (isInCurrentDirectory)
            {
                // The name is joined to the application base directory with a "/". For example
                // "sounds\a.wav" becomes "<base>/sounds\a.wav".
                this.Filename = AppDomain.CurrentDomain.BaseDirectory + "/" + this.Filename;
            }

            // With FromFile true, the player opens Filename and SoundData stays null.
            this.FromFile = true;
            this.UseComputerVoiceIfAvailable = useComputerVoiceIfAvailable;
            this.WordsToSpeak = wordsToSpeak;
        }

        /// <summary>
        /// Gets or sets the sound bytes
        /// </summary>
        internal byte[] SoundData { get; set; }

        /// <summary>
        /// Gets or sets the sound type
        /// </summary>
        internal string SoundType { get; set; }

        /// <summary>
        /// Gets or sets the filename
        /// </summary>
        internal string Filename { get; set; }        

        /// <summary>
        /// Gets or sets a value indicating whether the specified sound is from a file
        /// </summary>
        internal bool FromFile { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use the current computer voice instead
        /// </summary>
        internal bool UseComputerVoiceIfAvailable { get; set; }

        /// <summary>
        /// Gets or sets the words to speak on a sound record
        /// </summary>
        internal string WordsToSpeak { get; set; }
    }
}
