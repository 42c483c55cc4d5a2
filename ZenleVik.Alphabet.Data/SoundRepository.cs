/*
 * Inserts, updates and deletes Sound rows on the shared connection. Sound bytes get five random
 * filler bytes in front on both insert and update, and WordQueryData removes them when reading.
 */
using ZenleVik.Alphabet.Domain;

namespace ZenleVik.Alphabet.Data
{
    public class SoundRepository : RepositoryBase, ISoundRepository
    {
        public void Insert(Sound soundToSave)
        {
            var query = @"INSERT INTO [Sound]
                                   ([SoundData]
                                   ,[SoundType])
                             VALUES
                                   (?
                                   ,?)";

            GetOpenConnection().Execute(query, AddFiller(soundToSave.SoundData), soundToSave.SoundType);

            // The new row id is written back so that Update and Delete can target this row.
            soundToSave.SoundId = GetLastInsertRowId();
        }

        public void Update(Sound soundToSave)
        {
            var query = @"UPDATE [Sound] 
                           SET [SoundData] = ?
                              ,[SoundType] = ?
                         WHERE [SoundId] = ?";

            // Pass raw sound bytes here, because bytes already read from the table would gain a
            // second filler.
            GetOpenConnection().Execute(query, AddFiller(soundToSave.SoundData), soundToSave.SoundType, soundToSave.SoundId);
        }

        public void Delete(Sound objectToDelete)
        {
            var query = "DELETE FROM [Sound] WHERE [SoundId] = ?";

            GetOpenConnection().Execute(query, objectToDelete.SoundId);
        }
    }
}
