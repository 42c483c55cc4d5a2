/*
 * Keeps key/value settings in the Option table: a lookup by key, an insert that writes the
 * generated id back onto the object, and an update that finds the row by that id.
 */
using System.Linq;
using ZenleVik.Alphabet.Domain;

namespace ZenleVik.Alphabet.Data
{
    public class OptionRepository : RepositoryBase, IOptionRepository
    {
        public Option GetOption(string key)
        {
            var query = "SELECT * FROM [OPTION] WHERE [key]=?";

            // Returns the first row with that key, or null when none matches.
            return this.GetOpenConnection().Query<Option>(query, key).FirstOrDefault();
        }

        public void Insert(Option objectToInsert)
        {
            var query = @"INSERT INTO [Option]
                                               ([Key]
                                               ,[SerialisedValue]
                                               ,[IsPermanent])
                                         VALUES
                                               (?
                                               ,?
                                               ,?);";

            GetOpenConnection().Execute(query, objectToInsert.Key, objectToInsert.SerialisedValue, objectToInsert.IsPermanent);

            // Update finds the row only by this id, so it must be set before Update is called.
            objectToInsert.OptionId = GetLastInsertRowId();
        }

        public void Update(Option objectToUpdate)
        {
            var query = @"UPDATE  [Option] 
                               SET [Key] = ?
                                  ,[SerialisedValue] = ?
                                  ,[IsPermanent] = ?
                             WHERE [OptionId]=?";

            // Because the row is matched by OptionId, this can also change the Key.
            GetOpenConnection().Execute(query, objectToUpdate.Key, objectToUpdate.SerialisedValue, objectToUpdate.IsPermanent, objectToUpdate.OptionId);
        }
    }
}
