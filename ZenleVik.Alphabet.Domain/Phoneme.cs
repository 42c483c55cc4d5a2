/*
 * Describes a phoneme by string identifier, value, display text and examples text.
 */
namespace ZenleVik.Alphabet.Domain
{
    public class Phoneme
    {
        public string Id { get; set; }
        public string Value { get; set; }
        public string DisplayText { get; set; }
        public string Examples { get; set; }
    }
}
