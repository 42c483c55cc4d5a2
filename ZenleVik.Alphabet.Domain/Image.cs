/*
 * Carries one image record: full and thumbnail bytes, a description, the source filename, an
 * identifier string, a modification time and a supplied flag.
 */
using System;

namespace ZenleVik.Alphabet.Domain
{
    public class Image
    {
        public int ImageId { get; set; }
        /// <summary>
        /// Word.HasImage treats a null here as no image, even when the Image object itself exists.
        /// </summary>
        public byte[] ImageData { get; set; }
        public byte[] ThumbnailImageData { get; set; }
        public string Description { get; set; }
        public string OriginalFilename { get; set; }
        public string FlashcardsId { get; set; }
        public DateTime ModifiedDate { get; set; }
        public bool IsSupplied { get; set; }
    }
}
