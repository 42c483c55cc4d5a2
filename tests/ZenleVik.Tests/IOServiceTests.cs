using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenleVik.Shared.Application;

namespace ZenleVik.Tests
{
    public class IOServiceTests
    {
        [Fact]
        public void TextFilesAreWrittenInNewFoldersNamedAndDeletedOnlyInsideTheDataFolder()
        {
            var io = new IOService();
            string folder = "Tests" + Guid.NewGuid().ToString("N");
            string outside = Path.GetTempFileName();
            try
            {
                string note = io.CreateFile(folder + "\\Notes", "note.txt", "hello");
                Assert.Equal("hello", File.ReadAllText(note));

                Assert.Equal("note", io.GetFilename(note, false));
                Assert.Equal("README", io.GetFilename("/tmp/README", false));
                Assert.Equal("photo.jpg", io.GetFilename("/tmp/photo.jpg.jpg", false));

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
    }
}
