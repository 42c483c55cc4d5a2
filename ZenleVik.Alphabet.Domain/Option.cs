/*
 * Holds a keyed setting whose value is kept both as an object and as a byte array, plus a
 * permanence flag.
 */
namespace ZenleVik.Alphabet.Domain
{
    public class Option
    {
        public int OptionId { get; set; }
        public string Key { get; set; }
        public object Value { get; set; }
        public byte[] SerialisedValue { get; set; }
        public bool IsPermanent { get; set; }
    }
}
