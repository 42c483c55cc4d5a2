/*
 * Reads every Phoneme row onto Phoneme objects by column name, using the shared connection; this
 * is the table whose absence makes DatabaseUpgrader run its script.
 */
using System.Collections.Generic;
using ZenleVik.Alphabet.Domain;

namespace ZenleVik.Alphabet.Data
{
    public class PhonemeRepository : RepositoryBase, IPhonemeRepository
    {
        public IEnumerable<Phoneme> GetAll()
        {
            const string query = @"SELECT Id,
                                        Value,
                                        DisplayText,
                                        Examples
                                  FROM  Phoneme";

            return GetOpenConnection().Query<Phoneme>(query);
        }
    }
}
