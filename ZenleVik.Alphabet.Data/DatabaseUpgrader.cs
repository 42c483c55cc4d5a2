/*
 * Upgrades an older database once: when no table named Phoneme exists, it reads an SQL script
 * embedded in this assembly and runs each of its statements on the shared connection, and once a
 * Phoneme table exists the script is skipped.
 */
using System.IO;
using System;
using System.Reflection;

namespace ZenleVik.Alphabet.Data
{
    public class DatabaseUpgrader : RepositoryBase
    {
        public void PerformDbUpdates()
        {
            var tableCount = GetOpenConnection().QueryScalars<string>("SELECT name FROM sqlite_master WHERE type='table' AND name='Phoneme';").Count;

            if (tableCount <= 0)
            {
                // Line breaks are removed and the text is split on semicolons, so each piece is
                // one statement; blank pieces, such as the one after a final semicolon, are
                // skipped.
                var updateStrings = GetResourceTextFile("1.0.7.0UpgradeScript.sql").Replace("\r\n", "").Split(';');

                foreach (var s in updateStrings)
                {
                    if (!string.IsNullOrWhiteSpace(s))
                        this.GetOpenConnection().Execute(s);
                }
            }
        }

        public string GetResourceTextFile(string filename)
        {
            string result = string.Empty;

            // A resource name not found gives a null stream, which StreamReader rejects by
            // throwing.
            using (Stream stream = this.GetType().Assembly.GetManifestResourceStream("ZenleVik.Alphabet.Data." + filename))
            {
                using (StreamReader sr = new StreamReader(stream))
                {
                    result = sr.ReadToEnd();
                }
            }
            return result;
        }
    }
}
