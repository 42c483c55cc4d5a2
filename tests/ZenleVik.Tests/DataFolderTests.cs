/*
 * Checks IOService and LoggingService against the real data folder. The first test writes a note
 * into a new subfolder, checks how file names are cut down, tries to delete a temporary file
 * through a path that climbs out of the base path, and then deletes the note. Its finally block
 * removes the folder and the temporary file even when an assertion fails. The second test logs an
 * error and reads the log file back.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenleVik.Shared.Application;

namespace ZenleVik.Tests
{
    public class DataFolderTests
    {
        [Fact]
        public void TextFilesAreWrittenInNewFoldersNamedAndDeletedOnlyInsideTheDataFolder()
        {
            var io = new IOService();
            // A new GUID in the name keeps each run's folder apart, so the recursive delete in
            // finally reaches only this test's files.
            string folder = "Tests" + Guid.NewGuid().ToString("N");
            string outside = Path.GetTempFileName();
            try
            {
                string note = io.CreateFile(folder + "\\Notes", "note.txt", "hello");
                Assert.Equal("hello", File.ReadAllText(note));

                Assert.Equal("note", io.GetFilename(note, false));
                Assert.Equal("README", io.GetFilename("/tmp/README", false));
                // Only the last extension is expected to go, so "photo.jpg.jpg" keeps "photo.jpg".
                Assert.Equal("photo.jpg", io.GetFilename("/tmp/photo.jpg.jpg", false));

                // depth counts the '/' separators in the full base path, so for "/a/b/c" it is 3
                // and three "..\\" steps climb to the root before the temporary file's path is
                // added; the file must still exist afterwards.
                int depth = Path.GetFullPath(IOService.GetBasePath()).Count(c => c == '/');
                io.DeleteFile(IOService.GetBasePath() + string.Concat(Enumerable.Repeat("..\\", depth)) + outside.TrimStart('/'));
                Assert.True(File.Exists(outside));

                io.DeleteFile(note);
                Assert.False(File.Exists(note));
            }
            finally
            {
                File.Delete(outside);
                Directory.Delete(io.GetFileDirectoryPath(folder), true);
            }
        }

        [Fact]
        public void AnUnhandledErrorIsWrittenToTheLog()
        {
            string log = IOService.GetBasePath() + "\\Application.log";
            File.Delete(log);
            LoggingService.Initialise();
            LoggingService.LogError("An unhandled exception has occurred", new InvalidOperationException("disk full"));

            // FileShare.ReadWrite lets the log be read while the logging service may still hold it
            // open for writing.
            using (var reader = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                Assert.Contains("disk full", reader.ReadToEnd());
            }
        }
    }
}
