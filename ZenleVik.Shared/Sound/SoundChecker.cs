namespace ZenleVik.Shared.Sound
{
    using System;
    using System.Windows.Media;

    /// <summary>
    /// Used to check whether a Sound can be player or not
    /// </summary>
    public class SoundChecker
    {
        /// <summary>
        /// Holds the action that is called when the check is complete
        /// </summary>
        private Action<bool> checkComplete;

        /// <summary>
        /// Holds the MediaPlayer that we use for wav and mp3 files
        /// </summary>
        private MediaPlayer mediaPlayer = new MediaPlayer();

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundChecker" /> class.
        /// </summary>
        public SoundChecker()
        {
            // Both success and failure go to the same check. A failed open has no duration, so it
            // reports false.
            this.mediaPlayer.MediaOpened += (o, e) => { this.CheckSoundFile(); };
            this.mediaPlayer.MediaFailed += (o, e) => { this.CheckSoundFile(); };
        }

        /// <summary>
        /// Starts a check of whether the input sound file is readable
        /// </summary>
        /// <param name="filePath">the physical path to the file to check</param>
        /// <param name="checkComplete">the action to invoke when the check is complete</param>
        public void StartSoundFileCheck(string filePath, Action<bool> checkComplete)
        {
            // Only one callback is held, so a second check started before the first ends replaces
            // it.
            this.checkComplete = checkComplete;                        
            mediaPlayer.Open(new Uri(filePath, UriKind.RelativeOrAbsolute));           
        }

        /// <summary>
        /// Checks whether the opened sound has a duration, closes the sound file and reports the result
        /// </summary>
        private void CheckSoundFile()
        {
            // The duration must be read before Close, which releases the media.
            var isValid = this.mediaPlayer.NaturalDuration.HasTimeSpan;
            this.mediaPlayer.Close();

            if (this.checkComplete != null)
            {
                this.checkComplete(isValid);
            }
        }
    }
}
