/*
 * Finds videos through their word tags. Every query shares one join from Video through VideoTag to
 * Word, so each row is one video-word pair. A video tagged with several words appears once per
 * word, with that word's id as SelectedTagId.
 */
using ZenleVik.Alphabet.Domain;
using System.Collections.Generic;

namespace ZenleVik.Alphabet.Data
{
    public class VideoRepository : RepositoryBase, IVideoRepository
    {
        private string query = @"SELECT a.VideoId, Filename, c.WordId as SelectedTagId FROM [Video] a 
                                                                                 INNER JOIN [VideoTag] b ON a.VideoId = b.VideoId
                                                                                 INNER JOIN [Word] c ON b.WordId = c.WordId";
        public IEnumerable<Video> GetByWordText(string wordText)
        {
            var db = GetOpenConnection();

            return db.Query<Video>(this.query + " WHERE c.Text = ?", wordText);
        }

        public IEnumerable<Video> GetByStartOfWord(string startOfWord)
        {
            var db = this.GetOpenConnection();

            // Prefix match: for example, "ca" becomes "ca%" and finds tags such as cat or cake.
            return db.Query<Video>(this.query + " WHERE c.Text like ?", startOfWord + "%");
        }

        public IEnumerable<Video> GetAll()
        {
            return this.GetOpenConnection().Query<Video>(query);
        }
    }
}
