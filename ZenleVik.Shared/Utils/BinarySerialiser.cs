/*
 * Turns a value into bytes with BinaryFormatter. Serialize throws if the value's type isn't marked
 * serialisable.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZenleVik.Utils
{
    public static class BinarySerialiser
    {
        /// <summary>
        /// The value in .NET binary-formatter form.
        /// </summary>
        public static byte[] SerialiseValue<T>(T value)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                new BinaryFormatter().Serialize(ms, value);
                // ToArray copies only the bytes that were written.
                return ms.ToArray();
            }
        }
    }
}
