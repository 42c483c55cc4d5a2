/*
 * Reads and writes rows of the Word table in SQLite and turns each result row into a Word that
 * carries an Image and a Sound. Four SELECT prefixes trade completeness for cost: full image and
 * sound data, full image only, thumbnails only, or Word columns alone. Most reads add their own
 * WHERE, ORDER BY or LIMIT clause to one prefix. Every row read goes through ConvertToWord, and
 * single-word reads keep only the first row. Writes need a Word whose Image and Sound are set, and
 * Insert copies the new row id back onto the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenleVik.Alphabet.Domain;
using SQLite;

namespace ZenleVik.Alphabet.Data
{
    public class WordRepository : RepositoryBase, IWordRepository
    {
        #region --------Constants--------------
        /// <summary>
        /// The LEFT JOINs keep words that have no matching image or sound row; for those words the
        /// image and sound columns come back null.
        /// </summary>
        private const string QueryWithData = @"SELECT  
                                                 a.[WordId]
                                                ,a.[Text]
                                                ,a.[UseComputerVoiceIfAvailable]
                                                ,a.[IsSelectedForUse]
                                                ,a.[Phoneme]
                                                ,b.[ImageId]
                                                ,b.[ImageData]
                                                ,b.[ThumbnailImageData]
                                                ,b.[Description]
                                                ,b.[OriginalFilename]
                                                ,b.[FlashcardsId]
                                                ,b.[ModifiedDate]
                                                ,b.[IsSupplied]
                                                ,c.[SoundId]
                                                ,c.[SoundData]
                                                ,c.[SoundType]
                                            FROM [Word] a
                                            LEFT JOIN IMAGE b 
                                                 ON a.ImageId=b.ImageId 
                                            LEFT JOIN SOUND c 
                                                 ON a.SoundId=c.SoundId ";
        private const string QueryWithImageData = @"SELECT  
                                                 a.[WordId]
                                                ,a.[Text]
                                                ,a.[UseComputerVoiceIfAvailable]
                                                ,a.[IsSelectedForUse]
                                                ,a.[Phoneme]
                                                ,b.[ImageId]
                                                ,b.[ImageData]
                                                ,b.[ThumbnailImageData]
                                                ,b.[Description]
                                                ,b.[OriginalFilename]
                                                ,b.[FlashcardsId]
                                                ,b.[ModifiedDate]
                                                ,b.[IsSupplied]
                                            FROM [Word] a
                                            LEFT JOIN IMAGE b 
                                                 ON a.ImageId=b.ImageId ";
        /// <summary>
        /// Leaves out the full ImageData and every sound column, so the paged range reads below
        /// carry only thumbnails.
        /// </summary>
        private const string QueryWithThumbnailImageData = @"SELECT  
                                                 a.[WordId]
                                                ,a.[Text]
                                                ,a.[UseComputerVoiceIfAvailable]
                                                ,a.[IsSelectedForUse]
                                                ,a.[Phoneme]
                                                ,b.[ImageId]
                                                ,b.[ThumbnailImageData]
                                                ,b.[Description]
                                                ,b.[OriginalFilename]
                                                ,b.[FlashcardsId]
                                                ,b.[ModifiedDate]
                                                ,b.[IsSupplied]
                                            FROM [Word] a
                                            LEFT JOIN IMAGE b 
                                                 ON a.ImageId=b.ImageId ";
        /// <summary>
        /// Returns only the Word table's own columns, including ImageId and SoundId, so converted
        /// words get those ids but no image or sound data.
        /// </summary>
        private const string QueryWithoutData = @"SELECT * 
                                           FROM 
                                                  WORD a ";

        #endregion

        public Word Get(int id)
        {
            var db = GetOpenConnection();

            var wordQueryData = db.Query<WordQueryData>(QueryWithData + " WHERE WordId=?", id);

            var words = this.ConvertToWord(wordQueryData);

            // When no row has the id, the sequence is empty and FirstOrDefault returns null.
            return words.FirstOrDefault();
        }

        public Word GetWithoutData(int id)
        {
            var wordQueryData = GetOpenConnection().Query<WordQueryData>(QueryWithoutData + 
                                    " WHERE WordId=?", id);

            var words = this.ConvertToWord(wordQueryData);

            return words.FirstOrDefault();
        }

        public IEnumerable<Word> GetWordsFromText(string text)
        {
            // Prefix match: "ca" is bound as "ca%" and matches "Cat" and "camel", since SQLite's
            // LIKE ignores ASCII case. Any % or _ inside text also acts as a wildcard.
            var wordQueryData = GetOpenConnection().Query<WordQueryData>(
                QueryWithData + " WHERE Text LIKE ?", text + "%");
            
            return this.ConvertToWord(wordQueryData);
        }

        public IEnumerable<Word> GetWordsFromExactText(string text)
        {
            var wordQueryData = GetOpenConnection().Query<WordQueryData>(
                QueryWithData + " WHERE Text=? COLLATE NOCASE", text);

            return this.ConvertToWord(wordQueryData);
        }


        public IEnumerable<Word> GetAll()
        {
            var wordQueryData = GetOpenConnection().Query<WordQueryData>(
                                    QueryWithData + " ORDER BY Upper(Text)");

            return this.ConvertToWord(wordQueryData);
        }

        public IEnumerable<Word> GetAllWordsWithoutData()
        {
            var wordQueryData = GetOpenConnection().Query<WordQueryData>(
                                    QueryWithoutData + " ORDER BY Upper(Text)");

            return this.ConvertToWord(wordQueryData);
        }

        public IEnumerable<Word> GetWordsFromTextWithData(string text)
        {
            // Runs the same prefix query as GetWordsFromText.
            var wordQueryData = GetOpenConnection().Query<WordQueryData>(
                                    QueryWithData + " WHERE Text LIKE ?", text + "%");

            return this.ConvertToWord(wordQueryData);
        }

        public Word GetWordFromText(string text)
        {
            var wordQueryData = GetOpenConnection().Query<WordQueryData>(
                QueryWithData + " WHERE Text=? COLLATE NOCASE", text);

            var words = this.ConvertToWord(wordQueryData);

            // Several rows can match regardless of case, but only the first is returned, or null
            // if none match.
            return words.FirstOrDefault();
        }
        
        public int GetWordCount()
        {
            return GetOpenConnection().ExecuteScalar<int>(@"SELECT COUNT(*) FROM WORD");
        }

        public int GetWordCount(string filter)
        {
            // A null, empty or whitespace-only filter counts every word rather than matching on a
            // bare "%".
            if (string.IsNullOrWhiteSpace(filter))
            {
                return this.GetWordCount();
            }

            // The filter is a prefix: "b" counts words starting with b or B.
            return GetOpenConnection().ExecuteScalar<int>(@"SELECT COUNT(*) FROM WORD WHERE TEXT LIKE @Text", filter + "%");
        }
        
        public IList<Word> GetWordsWithDataRange(int startIndex, int count)
        {
            var wordQueryData = GetOpenConnection().Query<WordQueryData>(
                                    QueryWithThumbnailImageData + " ORDER BY Upper(Text)" + " LIMIT ? OFFSET ?",
                                    count, startIndex);

            var words = this.ConvertToWord(wordQueryData);

            return words.ToList();
        }
        
        public IList<Word> GetWordsWithDataRange(int startIndex, int count, string filter)
        {
            // A blank filter falls back to the unfiltered page, which keeps paging consistent with
            // GetWordCount(filter).
            if (string.IsNullOrWhiteSpace(filter))
            {
                return this.GetWordsWithDataRange(startIndex, count);
            }

            var wordQueryData = GetOpenConnection().Query<WordQueryData>(
                                    QueryWithThumbnailImageData + " WHERE TEXT LIKE " + "?" + 
                                    " ORDER BY Upper(Text)" + " LIMIT ? OFFSET ?",
                                    filter + "%", count, startIndex);
            
            var words = this.ConvertToWord(wordQueryData);

            return words.ToList();
        }


        /// <summary>
        /// Sets the flag to the given value rather than flipping its stored value.
        /// </summary>
        public void ToggleWordSelection(int wordId, bool selection)
        {
            string updateStatement =  @"UPDATE WORD SET IsSelectedForUse=? WHERE WordId=?";

            GetOpenConnection().Execute(updateStatement, selection, wordId);
        }

        public void Insert(Word objectToInsert)
        {
            // UseComputerVoiceIfAvailable is always written as 0 here, whatever the object holds.
            string insertStatement = @"INSERT INTO  [Word]
                                        ([Text]
                                        ,[ImageId]
                                        ,[SoundId]
                                        ,[IsSelectedForUse]
                                        ,[UseComputerVoiceIfAvailable]
                                        ,[Phoneme])
                                        VALUES
                                        (?
                                        ,?
                                        ,?
                                        ,?, 0, ?)";

            GetOpenConnection().Execute(insertStatement,
                objectToInsert.Text.Trim(),
                objectToInsert.Image.ImageId,
                objectToInsert.Sound.SoundId,
                objectToInsert.IsSelectedForUse,
                objectToInsert.Phoneme);

            // Assigns the id of the newly inserted row back to the object, so later Update or
            // Delete calls can target that row.
            objectToInsert.WordId = GetLastInsertRowId();

        }

        public void Update(Word wordToUpdate)
        {
            // UseComputerVoiceIfAvailable is not in the SET list, so updating leaves its stored
            // value unchanged.
            string updateStatement = @"UPDATE    [Word] 
                                SET  [Text] = ?
                                    ,[ImageId] = ?
                                    ,[SoundId] = ?
                                    ,[IsSelectedForUse] = ?
                                    ,[Phoneme] = ?
                                WHERE WordId=?";

            GetOpenConnection().Execute(updateStatement,
                wordToUpdate.Text.Trim(),
                wordToUpdate.Image.ImageId,
                wordToUpdate.Sound.SoundId,
                wordToUpdate.IsSelectedForUse,
                wordToUpdate.Phoneme,
                wordToUpdate.WordId);
        }

        public void Delete(Word objectToDelete)
        {
            // Removes only the Word row; the image and sound rows it refers to are not touched by
            // this statement.
            string deleteStatement = @"DELETE FROM [Word] WHERE [WordId] = ?";

            GetOpenConnection().Execute(deleteStatement, objectToDelete.WordId);
        }


        /// <summary>
        /// Maps each flat query row to a Word with nested Image and Sound objects. The Select is
        /// deferred, so new objects are built on every enumeration; callers that need stable
        /// instances call ToList.
        /// </summary>
        private IEnumerable<Word> ConvertToWord(IEnumerable<WordQueryData> queryData)
        {
            if (queryData == null)
            {
                // A null input gives null, not an empty sequence.
                return null;
            }

            // Image and Sound are created for every row, even when the join found nothing. For
            // those rows the objects are never null but hold default or null values. Columns a
            // query did not select, such as SoundData under the thumbnail query, keep their
            // defaults.
            return queryData.Select(x =>
                new Word
                {
                    WordId = x.WordId,
                    Text = x.Text,
                    UseComputerVoiceIfAvailable = x.UseComputerVoiceIfAvailable,
                    IsSelectedForUse = x.IsSelectedForUse,
                    Phoneme = x.Phoneme,
                    Image = new Image
                    {
                        ImageId = x.ImageId,
                        IsSupplied = x.IsSupplied,
                        ModifiedDate = x.ModifiedDate,
                        OriginalFilename = x.OriginalFilename,
                        ImageData = x.ImageData,
                        ThumbnailImageData = x.ThumbnailImageData
                    },
                    Sound = new Sound
                    {
                        SoundId = x.SoundId,
                        SoundType = x.SoundType,
                        // Not present in some queries
                        SoundData = x.SoundData
                    }
                });
        }

    }

}
