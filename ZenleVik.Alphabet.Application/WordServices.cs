/*
 * Wraps the word, image, sound and phoneme repositories to look up, select, save, delete and page
 * through words. Single-word lookups return the first match, or null when none is found. Saves
 * insert when WordId is zero and update otherwise. Removal reloads the word so its image and sound
 * are deleted with it, and paging turns the filtered word count into a number of rows.
 */
namespace ZenleVik.Alphabet.Application
{
    using ZenleVik.Alphabet.Data;
    using ZenleVik.Alphabet.Domain;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class WordServices
    {
        private IWordRepository wordRepository;
        private IImageRepository imageRepository;
        private ISoundRepository soundRepository;
        private IPhonemeRepository phonemeRepository;

        private Random random = new Random();

        public WordServices(IWordRepository wordRepository, IImageRepository imageRepository, ISoundRepository soundRepository, IPhonemeRepository phonemeRepository)
        {
            this.wordRepository = wordRepository;
            this.imageRepository = imageRepository;
            this.soundRepository = soundRepository;
            this.phonemeRepository = phonemeRepository;
        }

        public Word GetWord(int wordId)
        {
            return this.wordRepository.Get(wordId);
        }

        public Word GetWord(string text)
        {
            // FirstOrDefault returns null when no word matches.
            return this.wordRepository.GetWordsFromText(text).FirstOrDefault();
        }

        public Word GetWordFromExactText(string text)
        {
            return this.wordRepository.GetWordsFromExactText(text).FirstOrDefault();
        }

        public IEnumerable<Word> GetWordListForSelectedLetter(string letter)
        {
            // Only words flagged IsSelectedForUse are kept; the filter runs again each time the
            // result is enumerated.
            return this.wordRepository.GetWordsFromTextWithData(letter).Where(x => x.IsSelectedForUse == true);
        }

        public IEnumerable<Word> GetAllWordsWithoutData()
        {
            return this.wordRepository.GetAllWordsWithoutData();
        }

        public void ToggleWordSelection(int wordId, bool selection)
        {
            this.wordRepository.ToggleWordSelection(wordId, selection);
        }

        public void SaveWord(Word word)
        {
            if (word.WordId == 0)
            {
                this.wordRepository.Insert(word);
            } 
            else
            {
                this.wordRepository.Update(word);
            }                       
        }

        public void RemoveWord(Word word)
        {
            // The word is reloaded by id so its Image and Sound come from the repository rather
            // than the caller's copy; the word is deleted before its image and sound.
            word = this.wordRepository.Get(word.WordId);
            this.wordRepository.Delete(word);
            this.imageRepository.Delete(word.Image);
            this.soundRepository.Delete(word.Sound);
        }

        public int FetchCount(string filter, int rowSize)
        {
            // Row count rounded up: 23 matching words with rowSize 5 gives 4.6, and the ceiling
            // makes it 5.
            return (int)Math.Ceiling((double)this.wordRepository.GetWordCount(filter) / rowSize);
        }

        public List<Word> FetchRange(int startIndex, int count, string filter)
        {
            // The range is loaded into a List before returning, so callers get a fixed snapshot.
            var words = this.wordRepository.GetWordsWithDataRange(startIndex, count, filter);
            return words.ToList();
        }

        public IEnumerable<Phoneme> GetPhonemes()
        {
            return this.phonemeRepository.GetAll();
        }
    }
}
