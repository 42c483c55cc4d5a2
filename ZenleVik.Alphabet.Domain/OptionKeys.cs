/*
 * Supplies the key strings for application settings, where each field's value is the same text as
 * the field's own name. These strings match the key parameter that IOptionRepository.GetOption
 * takes.
 */
namespace ZenleVik.Alphabet.Domain
{
    /// <summary>
    /// The fields are static but neither const nor readonly, so any code can reassign one at run
    /// time, and every later reader sees the new string.
    /// </summary>
    public static class OptionKeys
    {
        /// <summary>
        /// Every key here begins with General_, so all settings share a single prefix group.
        /// </summary>
        public static string General_CheckForUpdates = "General_CheckForUpdates";
        public static string General_DateOfLastUpdateCheck = "General_DateOfLastUpdateCheck";
        public static string General_CheckForUpdateFrequency = "General_CheckForUpdateFrequency";
        public static string General_FirstUseOfApp = "General_FirstUseOfApp";
        public static string General_FontFamily = "General_FontFamily";
        public static string General_OptionsPassword = "General_OptionsPassword";
        public static string General_LearnIncludePhonics = "General_LearnIncludePhonics";
        public static string General_LearnDisplayType = "General_LearnDisplayType";
        public static string General_LearnLettersToHide = "General_LearnLettersToHide";
        public static string General_ShowQwertyKeyboard = "General_ShowQwertyKeyboard";
        public static string General_CheckUseUpperCase = "General_CheckUseUpperCase";
        public static string General_CheckWordUsesPhonics = "General_CheckWordUsesPhonics";
        /// <summary>
        /// Like the other keys, this one says nothing about the type or range of its stored value.
        /// </summary>
        public static string General_BalloonSpeed = "General_BalloonSpeed";
        public static string General_WhenTestingUseTrickyLettersMore = "General_WhenTestingUseTrickyLettersMore";
        public static string General_SingUseUpperCase = "General_SingUseUpperCase";
    }
}
