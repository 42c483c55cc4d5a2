/*
 * Gives every repository one static SQLite connection and database path. The first repository
 * constructed sets the path from the app domain's DataDirectory plus a file name chosen by
 * culture. The connection opens on first use and lasts until CleanUp disposes it.
 */
using System;
using System.Linq;
using ZenleVik.Alphabet.Domain;
using SQLite;

namespace ZenleVik.Alphabet.Data
{
    public abstract class RepositoryBase
    {
        private static string connectionString;
        private static SQLiteConnection connection;
        /// <summary>
        /// The fixed seed makes each new instance produce the same filler byte sequence.
        /// </summary>
        private Random random = new Random(5);

        public RepositoryBase()
        {
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                connectionString = AppDomain.CurrentDomain.GetData("DataDirectory").ToString();

                if (Culture.CurrentCulture == "en-nz")
                    connectionString += "\\Alphabet.db";
                else
                    connectionString += "\\AlphabetUS.db";
            }
        }

        public static void CleanUp()
        {
            if (connection != null)
            {
                connection.Dispose();
            }
        }

        protected SQLiteConnection GetOpenConnection() 
        {
            if (connection == null)
            {
                // The false argument keeps DateTime values from being stored as ticks.
                connection = new SQLiteConnection(connectionString, false);
            }

            return connection;
        }

        protected int GetLastInsertRowId()
        {
            return GetOpenConnection().ExecuteScalar<int>("select last_insert_rowid()");
        }

        protected byte[] AddFiller(byte[] array)
        {
            byte[] filler = new byte[5];
            random.NextBytes(filler);
            // For example, 3 bytes in give 8 bytes out: five random bytes and then the original
            // three.
            return filler.Concat(array).ToArray();
        }
    }
}
