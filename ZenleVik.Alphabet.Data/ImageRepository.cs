/*
 * Writes, updates and deletes Image rows through the connection that all repositories share. Full
 * image bytes get five random filler bytes in front before storage, which WordQueryData strips on
 * read, while thumbnails are stored unchanged. ModifiedDate comes from SQLite's date('now') rather
 * than from the object.
 */
using ZenleVik.Alphabet.Domain;

namespace ZenleVik.Alphabet.Data
{
    public class ImageRepository : RepositoryBase, IImageRepository
    {
        public void Delete(Image objectToDelete)
        {
            var query = "DELETE FROM [Image] WHERE [ImageId] = ?";

            GetOpenConnection().Execute(query, objectToDelete.ImageId);
        }

        public void Insert(Image imageToSave)
        {
            var query = @"INSERT INTO [Image]
                            ([ImageData]
                            ,[Description]
                            ,[OriginalFilename]
                            ,[ModifiedDate]
                            ,[IsSupplied]
                            ,[ThumbnailImageData])
                            VALUES
                            (?
                            ,?
                            ,?
                            ,date('now')
                            ,?
                            ,?)";

            // IsSupplied is stored as 1 or 0, and the arguments bind to the ? markers in order.
            GetOpenConnection().Execute(query, AddFiller(imageToSave.ImageData), imageToSave.Description, imageToSave.OriginalFilename, imageToSave.IsSupplied ? 1 : 0, imageToSave.ThumbnailImageData);

            // Read on the same shared connection right after the insert, so the caller's object
            // holds the id that Update and Delete match on.
            imageToSave.ImageId = GetLastInsertRowId();
        }

        public void Update(Image imageToSave)
        {
            var query = @"UPDATE [Image] 
                           SET [ImageData] = ?
                              ,[Description] = ?
                              ,[OriginalFilename] = ?
                              ,[ModifiedDate] = date('now')
                              ,[IsSupplied] = ?
                              ,[ThumbnailImageData] = ?
                         WHERE [ImageId] = ?";

            // Filler is added again here, so pass raw image bytes, not bytes read back from the
            // table.
            GetOpenConnection().Execute(query, AddFiller(imageToSave.ImageData), imageToSave.Description, imageToSave.OriginalFilename, imageToSave.IsSupplied ? 1 : 0, imageToSave.ThumbnailImageData, imageToSave.ImageId);
        }
    }
}
