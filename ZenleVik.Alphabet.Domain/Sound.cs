/*
 * Holds sound bytes together with a type string and a numeric identifier.
 */
namespace ZenleVik.Alphabet.Domain
{
    public class Sound
    {
        public int SoundId { get; set; }
        public byte[] SoundData { get; set; }
        public string SoundType { get; set; }
    }
}
