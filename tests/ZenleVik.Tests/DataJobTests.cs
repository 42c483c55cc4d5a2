/*
 * Drives the word, image, sound, option, video and phoneme services through their real
 * repositories on the shared database that TestDatabase.EnsureCreated builds once per process.
 * Words are saved by storing their image and sound first and then the word, as Save does. The
 * tests add words alongside the data the upgrader ships and assert against both, so they depend on
 * that data, such as queen being the only selected word under q and zebra being the word for z's
 * video.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenleVik.Alphabet.Application;
using ZenleVik.Alphabet.Application.Options;
using ZenleVik.Alphabet.Data;
using ZenleVik.Alphabet.Domain;

namespace ZenleVik.Tests
{
    /// <summary>
    /// The jobs' data paths through the real services, on the database DatabaseUpgrader builds.
    /// </summary>
    public class DataJobTests
    {
        /// <summary>
        /// The leading bytes that the shipped image and thumbnail data are expected to start with;
        /// Riff plays the same role for the sound data.
        /// </summary>
        private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47 };
        private static readonly byte[] Riff = { 0x52, 0x49, 0x46, 0x46 };
        private readonly WordServices words;

        /// <summary>
        /// xUnit builds a new instance for each test, so EnsureCreated is called every time but
        /// builds the database only once.
        /// </summary>
        public DataJobTests()
        {
            TestDatabase.EnsureCreated();
            this.words = new WordServices(new WordRepository(), new ImageRepository(), new SoundRepository(), new PhonemeRepository());
        }

        [Fact]
        public void LearnListsTheLettersSelectedWordsWithPictureAndSound()
        {
            // quilt is added unselected, so the single result shows that unselected words are left
            // out of the letter's list.
            this.AddWord("quilt", false);

            var word = Assert.Single(this.words.GetWordListForSelectedLetter("q"));

            Assert.Equal("queen", word.Text);
            Assert.Equal("/q/", word.Phoneme);
            Assert.True(StartsWith(word.Image.ImageData, Png) && StartsWith(word.Image.ThumbnailImageData, Png));
            Assert.True(StartsWith(word.Sound.SoundData, Riff));
            Assert.Equal("WAV", word.Sound.SoundType);
        }

        [Fact]
        public void SetUpWordsPagesTogglesAndRemoves()
        {
            this.AddWord("mat", true);
            var mug = this.AddWord("mug", true);

            // Two selected words join the shipped moon, which makes three words under m; the
            // expected count of 2 matches pages of two. FetchRange(0, 2) gives mat and moon in
            // text order, and FetchRange(2, 2) starts at index 2 and gives only mug.
            Assert.Equal(2, this.words.FetchCount("m", 2));
            Assert.Equal(new[] { "mat", "moon" }, this.words.FetchRange(0, 2, "m").Select(x => x.Text));
            Assert.Equal(new[] { "mug" }, this.words.FetchRange(2, 2, "m").Select(x => x.Text));

            this.words.ToggleWordSelection(mug.WordId, false);
            Assert.False(this.words.GetWord(mug.WordId).IsSelectedForUse);

            this.words.RemoveWord(mug);
            Assert.Null(this.words.GetWord(mug.WordId));
            // Rows reads the Image and Sound tables directly because no repository reads a removed
            // word's media back; a count of 0 shows that RemoveWord deleted them along with the
            // word.
            Assert.Equal(0, new Rows().Count("SELECT COUNT(*) FROM [Image] WHERE [ImageId] = ?", mug.Image.ImageId));
            Assert.Equal(0, new Rows().Count("SELECT COUNT(*) FROM [Sound] WHERE [SoundId] = ?", mug.Sound.SoundId));
        }

        [Fact]
        public void EditedWordIsFoundInAnotherCaseAndSavedAgainInPlace()
        {
            // The text is saved with spaces around it and looked up in upper case and then lower
            // case, so the asserts expect it trimmed to "Gnu" and matched regardless of case.
            var word = this.AddWord(" Gnu ", true);
            // total counts every word with a page size of 1; comparing it after the second save
            // shows that the save updated the row rather than adding a new one.
            var total = this.words.FetchCount(null, 1);

            var found = this.words.GetWordFromExactText("GNU");
            Assert.Equal(word.WordId, found.WordId);
            Assert.Equal("Gnu", found.Text);
            Assert.Equal(new byte[] { 1, 2, 3 }, found.Image.ImageData);
            Assert.Equal(new byte[] { 4 }, found.Image.ThumbnailImageData);
            Assert.Equal(new byte[] { 5, 6 }, found.Sound.SoundData);

            found.Phoneme = "/n/";
            found.Image.ImageData = new byte[] { 7 };
            found.Sound.SoundData = new byte[] { 8 };
            // The second save goes through the same image, sound and word services, and the
            // asserts below expect it to reuse the stored image id.
            this.Save(found);

            var again = this.words.GetWordFromExactText("gnu");
            Assert.Equal(total, this.words.FetchCount(null, 1));
            Assert.Equal(found.Image.ImageId, again.Image.ImageId);
            Assert.Equal("/n/", again.Phoneme);
            Assert.Equal(new byte[] { 7 }, again.Image.ImageData);
            Assert.Equal(new byte[] { 8 }, again.Sound.SoundData);
        }

        /// <summary>
        /// The DateTime? and IsPermanent checks use a key of their own: FirstUseOfApp belongs to the trial tests.
        /// </summary>
        [Fact]
        public void OptionsGiveDefaultsThenReadBackWhatIsSet()
        {
            var services = new OptionServices(new OptionRepository());
            var options = new GeneralOptions(services);
            // The first block expects the defaults that OptionServices returns when no row has
            // been written yet.
            Assert.True(options.LearnIncludePhonics);
            Assert.Equal(6, options.BalloonSpeed);
            Assert.Equal("Candara", options.FontFamily);
            Assert.Equal(LearnDisplayTypes.BothCases, options.LearnDisplayType);
            Assert.Equal(0, options.LearnLettersToHide.Count());
            // Test_Date has no row yet, so the supplied default of null comes back.
            Assert.Null(services.GetOption<DateTime?>("Test_Date", null));

            var hidden = new SelectedLetterOption();
            hidden.AddLetter("x");
            options.LearnIncludePhonics = false;
            options.BalloonSpeed = 9;
            options.FontFamily = "Arial";
            options.LearnDisplayType = LearnDisplayTypes.UpperCase;
            options.LearnLettersToHide = hidden;
            var date = new DateTime(2020, 2, 3, 4, 5, 6);
            // The value is first set with the permanent flag, then overwritten without it; the
            // asserts below expect the later value and that IsPermanent stays true.
            services.SetOption<DateTime?>("Test_Date", date, true);
            services.SetOption<DateTime?>("Test_Date", date.AddDays(1));

            // New services and options read from the database, so the values below come from
            // storage and not from the instances that set them.
            options = new GeneralOptions(new OptionServices(new OptionRepository()));
            Assert.False(options.LearnIncludePhonics);
            Assert.Equal(9, options.BalloonSpeed);
            Assert.Equal("Arial", options.FontFamily);
            Assert.Equal(LearnDisplayTypes.UpperCase, options.LearnDisplayType);
            // SelectedLetterOption stores letters in upper case, so the "x" added above reads back
            // as "X".
            Assert.Equal("X", options.LearnLettersToHide.GetAll());
            Assert.Equal(date.AddDays(1), services.GetOption<DateTime?>("Test_Date", null));
            Assert.True(services.GetOption("Test_Date").IsPermanent);
        }

        [Fact]
        public void BalloonAndSceneGetAShippedVideoWithItsWord()
        {
            var videos = new VideoServices(new VideoRepository(), new WordRepository());

            var any = videos.GetRandomVideo();
            var forZ = videos.GetRandomVideo("z");

            // Both the unfiltered pick and the pick for z are expected to be blank.wmv, and the
            // file is looked up under the base directory to check that it ships with the build.
            Assert.Equal("./Videos/blank.wmv", any.Filename);
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, any.Filename)));
            Assert.True(any.SelectedTag.HasImage && any.SelectedTag.HasSound);
            Assert.Equal("./Videos/blank.wmv", forZ.Filename);
            Assert.Equal("zebra", forZ.SelectedTag.Text);
            // A character that is not a letter is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => videos.GetRandomVideo("9"));
        }

        [Fact]
        public void PhonemeListHoldsTheShippedPhonemesOfEveryWord()
        {
            var phonemes = this.words.GetPhonemes().ToList();

            // 24 is the number of phonemes the upgrader ships.
            Assert.Equal(24, phonemes.Count);
            Assert.Contains(phonemes, p => p.Value == "/k/" && p.DisplayText == "k");
            // Linux paths keep case, so this looks in the shipped lower-case folder directly.
            Assert.All(phonemes, p => Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds/en-nz/phonics", p.Value.Trim('/') + ".mp3")), p.Value));
            // The phoneme of every stored word, where one is set, must be among the listed
            // phonemes.
            Assert.All(this.words.GetAllWordsWithoutData().Where(w => w.Phoneme != null), w => Assert.Contains(phonemes, p => p.Value == w.Phoneme));
        }

        [Fact]
        public void SelectedLetterOptionKeepsSingleLettersOnceInUpperCase()
        {
            var letters = new SelectedLetterOption();
            Assert.False(letters.ContainsLetter("a"));

            letters.AddLetter("a");
            letters.AddLetter("A");
            // A space and a repeated letter in the other case add nothing, so only A and B remain;
            // any string longer than one character throws.
            letters.AddLetter(" ");
            letters.AddLetter("b");
            Assert.Equal("AB", letters.GetAll());
            Assert.True(letters.ContainsLetter("a"));
            Assert.Throws<ArgumentException>(() => letters.AddLetter("ab"));
            Assert.Throws<ArgumentException>(() => letters.RemoveLetter("ab"));

            letters.RemoveLetter("b");
            Assert.Equal(1, letters.Count());
        }

        private static bool StartsWith(byte[] data, byte[] prefix)
        {
            // Take yields fewer bytes when data is shorter than prefix, so SequenceEqual then
            // returns false instead of reading past the end.
            return data.Take(prefix.Length).SequenceEqual(prefix);
        }

        private Word AddWord(string text, bool selected)
        {
            // Every added word gets the same small image, thumbnail and sound bytes, which the
            // edit test later reads back.
            var word = new Word
            {
                Text = text,
                IsSelectedForUse = selected,
                Image = new Image { ImageData = new byte[] { 1, 2, 3 }, ThumbnailImageData = new byte[] { 4 } },
                Sound = new Sound { SoundData = new byte[] { 5, 6 }, SoundType = "WAV" }
            };
            this.Save(word);
            return word;
        }

        private void Save(Word word)
        {
            // The image and sound are stored through their own services before SaveWord stores the
            // word that refers to them.
            new ImageServices(new ImageRepository()).SaveImage(word.Image);
            new SoundServices(new SoundRepository()).SaveSound(word.Sound);
            this.words.SaveWord(word);
        }

        /// <summary>
        /// Counts rows on the shared connection, for what no repository reads back.
        /// </summary>
        private class Rows : RepositoryBase
        {
            public int Count(string query, int id)
            {
                // The single int argument binds to the ? placeholder in the query.
                return this.GetOpenConnection().ExecuteScalar<int>(query, id);
            }
        }
    }
}
