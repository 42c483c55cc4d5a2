/*
 * Picks a random video from the repository, matched by starting letter, by word text, or from all
 * videos. Each method loads the matches into a list, reorders it with Randomize and takes the
 * first entry. It throws ArgumentException when there are no matches. Before returning, it
 * prefixes the filename with the relative Videos folder and loads the tagged word into SelectedTag
 * by SelectedTagId.
 */
using ZenleVik.Shared;
using ZenleVik.Shared.Interfaces;
using System;
using System.Linq;
using ZenleVik.Alphabet.Data;
using ZenleVik.Alphabet.Domain;
using ZenleVik.Utils;

namespace ZenleVik.Alphabet.Application
{
    public class VideoServices 
    {
        /// <summary>
        /// Prefixed to the stored filename, so "a.mp4" becomes "./Videos/a.mp4".
        /// </summary>
        private const string VIDEO_PATH = "./Videos/";

        private IVideoRepository videoRepository;
        private IWordRepository wordRepository;

        public VideoServices(IVideoRepository videoRepository, IWordRepository wordRepository)
        {
            this.videoRepository = videoRepository;
            this.wordRepository = wordRepository;
        }

        public Video GetRandomVideo(string startingLetter)
        {
            // The whole match list is loaded and reordered before FirstOrDefault runs, so no
            // matches yields null, which is then turned into an exception.
            Video video = this.videoRepository.GetByStartOfWord(startingLetter).ToList().Randomize().FirstOrDefault();

            if (video == null)
            {
                throw new ArgumentException("no video exists for this letter");
            }

            // The prefix is written onto the returned Video object itself.
            video.Filename = VIDEO_PATH + video.Filename;
            video.SelectedTag = this.wordRepository.Get(video.SelectedTagId);
            return video;
        }

        /// <summary>
        /// Follows the same steps as the starting-letter lookup, but matches on word text.
        /// </summary>
        public Video GetRandomVideoUrlForTag(string tag)
        {
            Video video = this.videoRepository.GetByWordText(tag).ToList().Randomize().FirstOrDefault();

            if (video == null)
            {
                throw new ArgumentException("no video exists for this word");
            }

            video.Filename = VIDEO_PATH + video.Filename;
            video.SelectedTag = this.wordRepository.Get(video.SelectedTagId);
             return video;
        }

        /// <summary>
        /// Draws from every video, so it throws only when the repository holds none.
        /// </summary>
        public Video GetRandomVideo()
        {
            Video video = this.videoRepository.GetAll().ToList().Randomize().FirstOrDefault();

            if (video == null)
            {
                throw new ArgumentException("no videos exists");
            }

            video.Filename = VIDEO_PATH + video.Filename;
            video.SelectedTag = this.wordRepository.Get(video.SelectedTagId);
            return video;
        }
    }
}
