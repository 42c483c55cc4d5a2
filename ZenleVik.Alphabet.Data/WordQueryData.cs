/*
 * Holds one row of a query that joins word, image, flashcard and sound columns. The ImageData and
 * SoundData setters drop the first five bytes, which undoes the filler that repositories add on
 * write, so a 105-byte stored value comes back as 100 bytes. Setting either one to null throws,
 * because Skip rejects null.
 */
using System;
using System.Linq;

namespace ZenleVik.Alphabet.Data
{
    internal class WordQueryData
    {
        byte[] imageData;

        byte[] soundData;

        public int WordId { get; set; }

        public string Text { get; set; }

        public string Phoneme { get; set; }

        public bool UseComputerVoiceIfAvailable { get; set; }

        public bool IsSelectedForUse { get; set; }
        
        public int ImageId { get; set; }

        public byte[] ImageData { 
            get { return imageData; } 
            set { imageData = value.Skip(5).ToArray(); }
        }

        public byte[] ThumbnailImageData { get; set; }

        public string Description { get; set; }

        public string OriginalFilename { get; set; }

        public int FlashcardsId { get; set; }

        public DateTime ModifiedDate { get; set; }

        public bool IsSupplied { get; set; }

        public int SoundId { get; set; }

        public byte[] SoundData { 
            get { return soundData; } 
            set { soundData = value.Skip(5).ToArray(); } 
        }

        public string SoundType { get; set; }
    }
}
