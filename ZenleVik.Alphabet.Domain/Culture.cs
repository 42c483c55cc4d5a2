/*
 * Holds a single process-wide culture name in a static field that any caller can read or
 * overwrite.
 */
namespace ZenleVik.Alphabet.Domain
{
    public class Culture
    {
        private static string currentCulture;

        public static string CurrentCulture
        {
            get { return currentCulture; }
            set { currentCulture = value; }
        }
    }
}
