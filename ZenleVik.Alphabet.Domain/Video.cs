/*
 * Links a video filename to one Word tag, both by identifier and by reference.
 */
namespace ZenleVik.Alphabet.Domain
{
    public class Video
    {
        public int VideoId { get; set; }
        public string Filename { get; set; }
        public int SelectedTagId { get; set; }
        public Word SelectedTag { get; set; }
    }
}
