/*
 * Declares storage operations for Word records: single and bulk reads, counts, text lookups, paged
 * ranges, insertion, update, deletion and setting the selection flag. Several reads come in pairs
 * with and without data, as their names distinguish, and counts and ranges each have an unfiltered
 * and a filtered form.
 */
using ZenleVik.Alphabet.Domain;
using System.Collections.Generic;

namespace ZenleVik.Alphabet.Data
{
    public interface IWordRepository
    {
        void Delete(Word objectToDelete);
        Word Get(int id);
        IEnumerable<Word> GetAll();
        IEnumerable<Word> GetAllWordsWithoutData();
        Word GetWithoutData(int id);
        int GetWordCount();
        int GetWordCount(string filter);
        Word GetWordFromText(string text);
        IEnumerable<Word> GetWordsFromExactText(string text);
        IEnumerable<Word> GetWordsFromText(string text);
        IEnumerable<Word> GetWordsFromTextWithData(string text);
        IList<Word> GetWordsWithDataRange(int startIndex, int count);
        /// <summary>
        /// Pairs with GetWordCount(string filter), so a caller can count the filtered words and
        /// then page through them by start index and count.
        /// </summary>
        IList<Word> GetWordsWithDataRange(int startIndex, int count, string filter);
        void Insert(Word objectToInsert);
        void ToggleWordSelection(int wordId, bool selection);
        void Update(Word wordToUpdate);
    }
}
