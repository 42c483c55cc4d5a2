/*
 * Declares deletion, insertion and update of Sound records, without any read operation.
 */
using ZenleVik.Alphabet.Domain;

namespace ZenleVik.Alphabet.Data
{
    public interface ISoundRepository
    {
        void Delete(Sound objectToDelete);
        void Insert(Sound soundToSave);
        void Update(Sound soundToSave);
    }
}
