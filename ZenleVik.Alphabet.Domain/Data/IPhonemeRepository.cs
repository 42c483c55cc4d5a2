/*
 * Declares a single operation that returns every Phoneme as an enumerable sequence.
 */
using System.Collections.Generic;
using ZenleVik.Alphabet.Domain;

namespace ZenleVik.Alphabet.Data
{
    public interface IPhonemeRepository
    {
        IEnumerable<Phoneme> GetAll();
    }
}
