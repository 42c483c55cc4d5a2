/*
 * Represents a word with its text, optional image and sound, phoneme string, and flags for
 * selection and computer voice.
 */
namespace ZenleVik.Alphabet.Domain
{
    public class Word
    {
        public int WordId { get; set; }
        public string Text { get; set; }
        public Image Image { get; set; }
        public Sound Sound { get; set; }
        public bool IsSelectedForUse { get; set; }
        public bool UseComputerVoiceIfAvailable { get; set; }
        public string Phoneme { get; set; }
        /// <summary>
        /// True only when an Image exists and its ImageData is non-null, so an empty byte array
        /// still counts as having an image.
        /// </summary>
        public bool HasImage {
            get{
                return this.Image != null && this.Image.ImageData != null;
            }
        }
        /// <summary>
        /// Uses the same rule as HasImage, applied to Sound and its SoundData bytes.
        /// </summary>
        public bool HasSound
        {
            get
            {
                return this.Sound != null && this.Sound.SoundData != null;
            }
        }
    }
}
