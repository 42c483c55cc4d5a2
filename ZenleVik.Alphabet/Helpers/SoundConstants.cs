/*
 * Builds relative paths to sound files for prompts, letter names and letter phonics, placed under
 * a folder named by Culture.CurrentCulture. Every field is static readonly, so each path is
 * concatenated once when the class is first initialized. Each path then keeps that culture segment
 * for the rest of the process, even if the culture value changes later. Callers read the prompt
 * fields directly or look up clips by uppercase letter key in the two dictionaries.
 * GetPhonemeFilename ignores the current culture and always builds under a fixed en-nz Phonics
 * folder.
 */
using ZenleVik.Alphabet.Domain;
using System.Collections.Generic;

namespace ZenleVik.Alphabet.Helpers
{
    public static class SoundConstants
    {
        public static readonly string Clapping = "Sounds/" + Culture.CurrentCulture + "/Clapping.mp3";
        public static readonly string BottlePop = "Sounds/" + Culture.CurrentCulture + "/bottle_pop_2.wav";
        public static readonly string Sorry = "Sounds/" + Culture.CurrentCulture + "/Sorry.mp3";
        public static readonly string IsSpelt = "Sounds/" + Culture.CurrentCulture + "/IsSpelt.mp3";
        public static readonly string StartWith = "Sounds/" + Culture.CurrentCulture + "/StartWith.mp3";
        public static readonly string StartsWith = "Sounds/" + Culture.CurrentCulture + "/StartsWith.mp3";
        public static readonly string WhatDoes = "Sounds/" + Culture.CurrentCulture + "/WhatDoes.mp3";
        public static readonly string Yes = "Sounds/" + Culture.CurrentCulture + "/Yes.mp3";
        public static readonly string Beep = "Sounds/" + Culture.CurrentCulture + "/Beep.mp3";
        public static readonly string ClickOn = "Sounds/" + Culture.CurrentCulture + "/Click_On.mp3";
        public static readonly string IsFor = "Sounds/" + Culture.CurrentCulture + "/IsFor.mp3";

        /// <summary>
        /// Maps one-character keys to the spoken name of that character: the 26 uppercase letters
        /// plus space, hyphen and apostrophe, so a word containing those can be spelt out clip by
        /// clip. Keys use the default case-sensitive comparer, so a lowercase "a" is not found and
        /// the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, string> Letters = new Dictionary<string, string>
        {
            {"A", "Sounds/" + Culture.CurrentCulture + "/a.mp3"},
            {"B", "Sounds/" + Culture.CurrentCulture + "/b.mp3"},
            {"C", "Sounds/" + Culture.CurrentCulture + "/c.mp3"},
            {"D", "Sounds/" + Culture.CurrentCulture + "/d.mp3"},
            {"E", "Sounds/" + Culture.CurrentCulture + "/e.mp3"},
            {"F", "Sounds/" + Culture.CurrentCulture + "/f.mp3"},
            {"G", "Sounds/" + Culture.CurrentCulture + "/g.mp3"},
            {"H", "Sounds/" + Culture.CurrentCulture + "/h.mp3"},
            {"I", "Sounds/" + Culture.CurrentCulture + "/i.mp3"},
            {"J", "Sounds/" + Culture.CurrentCulture + "/j.mp3"},
            {"K", "Sounds/" + Culture.CurrentCulture + "/k.mp3"},
            {"L", "Sounds/" + Culture.CurrentCulture + "/l.mp3"},
            {"M", "Sounds/" + Culture.CurrentCulture + "/m.mp3"},
            {"N", "Sounds/" + Culture.CurrentCulture + "/n.mp3"},
            {"O", "Sounds/" + Culture.CurrentCulture + "/o.mp3"},
            {"P", "Sounds/" + Culture.CurrentCulture + "/p.mp3"},
            {"Q", "Sounds/" + Culture.CurrentCulture + "/q.mp3"},
            {"R", "Sounds/" + Culture.CurrentCulture + "/r.mp3"},
            {"S", "Sounds/" + Culture.CurrentCulture + "/s.mp3"},
            {"T", "Sounds/" + Culture.CurrentCulture + "/t.mp3"},
            {"U", "Sounds/" + Culture.CurrentCulture + "/u.mp3"},
            {"V", "Sounds/" + Culture.CurrentCulture + "/v.mp3"},
            {"W", "Sounds/" + Culture.CurrentCulture + "/w.mp3"},
            {"X", "Sounds/" + Culture.CurrentCulture + "/x.mp3"},
            {"Y", "Sounds/" + Culture.CurrentCulture + "/y.mp3"},
            {"Z", "Sounds/" + Culture.CurrentCulture + "/z.mp3"},
            {" ", "Sounds/" + Culture.CurrentCulture + "/space.mp3"},
            {"-", "Sounds/" + Culture.CurrentCulture + "/hyphen.mp3"},
            {"'", "Sounds/" + Culture.CurrentCulture + "/apostrophe.mp3"}
        };

        /// <summary>
        /// Maps each uppercase letter to its phonic sound under a phonics subfolder. It holds only
        /// the 26 letters, so the space, hyphen and apostrophe keys that Letters accepts are absent
        /// here. Some letters share a clip: C and K both resolve to k.mp3, and X and Z both resolve
        /// to z.mp3.
        /// </summary>
        public static readonly Dictionary<string, string> LettersPhonics = new Dictionary<string, string>
        {
            {"A", "Sounds/" + Culture.CurrentCulture + "/phonics/a.mp3"},
            {"B", "Sounds/" + Culture.CurrentCulture + "/phonics/b.mp3"},
            {"C", "Sounds/" + Culture.CurrentCulture + "/phonics/k.mp3"},
            {"D", "Sounds/" + Culture.CurrentCulture + "/phonics/d.mp3"},
            {"E", "Sounds/" + Culture.CurrentCulture + "/phonics/e.mp3"},
            {"F", "Sounds/" + Culture.CurrentCulture + "/phonics/f.mp3"},
            {"G", "Sounds/" + Culture.CurrentCulture + "/phonics/g.mp3"},
            {"H", "Sounds/" + Culture.CurrentCulture + "/phonics/h.mp3"},
            {"I", "Sounds/" + Culture.CurrentCulture + "/phonics/i.mp3"},
            {"J", "Sounds/" + Culture.CurrentCulture + "/phonics/j.mp3"},
            {"K", "Sounds/" + Culture.CurrentCulture + "/phonics/k.mp3"},
            {"L", "Sounds/" + Culture.CurrentCulture + "/phonics/l.mp3"},
            {"M", "Sounds/" + Culture.CurrentCulture + "/phonics/m.mp3"},
            {"N", "Sounds/" + Culture.CurrentCulture + "/phonics/n.mp3"},
            {"O", "Sounds/" + Culture.CurrentCulture + "/phonics/o.mp3"},
            {"P", "Sounds/" + Culture.CurrentCulture + "/phonics/p.mp3"},
            {"Q", "Sounds/" + Culture.CurrentCulture + "/phonics/q.mp3"},
            {"R", "Sounds/" + Culture.CurrentCulture + "/phonics/r.mp3"},
            {"S", "Sounds/" + Culture.CurrentCulture + "/phonics/s.mp3"},
            {"T", "Sounds/" + Culture.CurrentCulture + "/phonics/t.mp3"},
            {"U", "Sounds/" + Culture.CurrentCulture + "/phonics/u.mp3"},
            {"V", "Sounds/" + Culture.CurrentCulture + "/phonics/v.mp3"},
            {"W", "Sounds/" + Culture.CurrentCulture + "/phonics/w.mp3"},
            {"X", "Sounds/" + Culture.CurrentCulture + "/phonics/z.mp3"},
            {"Y", "Sounds/" + Culture.CurrentCulture + "/phonics/y.mp3"},
            {"Z", "Sounds/" + Culture.CurrentCulture + "/phonics/z.mp3"}
        };

        /// <summary>
        /// Builds a path for a phoneme written with or without surrounding slashes, under the fixed
        /// Sounds/en-nz/Phonics folder instead of the current culture folder.
        /// </summary>
        public static string GetPhonemeFilename (string phoneme)
        {
            // Every slash is removed, not only the outer ones: "/sh/" gives
            // Sounds/en-nz/Phonics/sh.mp3. A null phoneme throws NullReferenceException from
            // Replace.
            return "Sounds/en-nz/Phonics/" + phoneme.Replace("/", "") + ".mp3";
        }
    }
}
