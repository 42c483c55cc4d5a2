using System.IO;

namespace ZenleVik.Utils
{
    public static class StreamHelper
    {
        /// <summary>
        /// Reads the stream from its current position to its end.
        /// </summary>
        public static byte[] ReadFully(Stream input)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                input.CopyTo(ms);
                return ms.ToArray();
            }
        }
    }
}
