/*
 * Declares deletion, insertion and update of Image records, with no lookup operation.
 */
using ZenleVik.Alphabet.Domain;

namespace ZenleVik.Alphabet.Data
{
    public interface IImageRepository
    {
        void Delete(Image objectToDelete);
        void Insert(Image imageToSave);
        void Update(Image imageToSave);
    }
}
