using System;
using System.IO;

namespace ZenleVik.Shared.Services
{
    public class FileValidator
    {
        /// <summary>
        /// True for an existing .wav or .mp3 file, the two types the sound player opens.
        /// </summary>
        public bool IsValidSoundFile(string path)
        {
            var extension = Path.GetExtension(path);
            return File.Exists(path)
                && (string.Equals(extension, ".wav", StringComparison.OrdinalIgnoreCase) || string.Equals(extension, ".mp3", StringComparison.OrdinalIgnoreCase));
        }
    }
}
