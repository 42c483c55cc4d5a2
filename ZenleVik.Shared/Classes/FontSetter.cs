/*
 * Sets the application-wide font by storing a FontFamily under one resource key, so every resource
 * lookup of that key gets the new family.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ZenleVik.Shared;

namespace ZenleVik.Shared.Classes
{
    public class FontSetter
    {
        const string FONT_FAMILY = "StandardFontFamily";

        public void ApplyFontFamily(string fontFamilyStr)
        {
            var fontFamily = new FontFamily(fontFamilyStr);
            // Replaces an existing entry, because adding a key that is already present would
            // throw.
            if (System.Windows.Application.Current.Resources.Contains(FONT_FAMILY))
                System.Windows.Application.Current.Resources[FONT_FAMILY] = fontFamily;
            else
                System.Windows.Application.Current.Resources.Add(FONT_FAMILY, fontFamily);
        }
    }
}
