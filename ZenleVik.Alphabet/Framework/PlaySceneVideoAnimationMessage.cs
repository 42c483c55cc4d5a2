/*
 * A message object naming the letter whose scene video animation it concerns; Letter stays
 * settable after construction.
 */
namespace ZenleVik.Alphabet.Framework
{
    public class PlaySceneVideoAnimationMessage
    {
        public PlaySceneVideoAnimationMessage(string letter)
        {
            Letter = letter;
        }

        public string Letter { get; set; }
    }
}
