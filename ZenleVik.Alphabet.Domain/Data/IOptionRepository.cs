/*
 * Declares fetching an Option by its key string, plus inserting and updating Option records.
 */
using ZenleVik.Alphabet.Domain;

namespace ZenleVik.Alphabet.Data
{
    public interface IOptionRepository
    {
        Domain.Option GetOption(string key);
        void Insert(Domain.Option objectToInsert);
        void Update(Domain.Option objectToUpdate);
    }
}
