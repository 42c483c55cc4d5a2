/*
 * Declares read-only Video queries: every video, or those matched by the start of a word or by a
 * word's text.
 */
using System.Collections.Generic;
using ZenleVik.Alphabet.Domain;

namespace ZenleVik.Alphabet.Data
{
    public interface IVideoRepository
    {
        IEnumerable<Video> GetAll();
        IEnumerable<Video> GetByStartOfWord(string startOfWord);
        IEnumerable<Video> GetByWordText(string wordText);
    }
}
