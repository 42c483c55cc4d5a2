/*
 * A message object carrying one letter string, which stays settable after construction.
 */
namespace ZenleVik.Alphabet.Framework
{
    public class GoToLetterMessage
    {
        public GoToLetterMessage(string letter)
        {
            Letter = letter;
        }

        public string Letter { get; set; }
    }
}
