/*
 * Reads the installed font families from WPF's system font list: GetFonts returns their names
 * sorted, and IsFontInstalled matches a name by upper-casing both sides.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace ZenleVik.Shared.Framework
{
    public class FontService
    {
        public IEnumerable<string> GetFonts()
        {
            return Fonts.SystemFontFamilies.Select(x => x.Source).OrderBy(x => x);
        }

        public static bool IsFontInstalled(string fontFamilyName)
        {
            return Fonts.SystemFontFamilies.Any(x => x.Source.ToString().ToUpper() == fontFamilyName.ToUpper());
            
        }
    }
}
