using System;
using System.IO;
using ZenleVik.Alphabet.Data;

// The repositories share one static connection, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ZenleVik.Tests
{
    /// <summary>
    /// One database per test process, built by DatabaseUpgrader in a new temporary DataDirectory.
    /// </summary>
    public static class TestDatabase
    {
        private static readonly object Gate = new object();
        private static bool created;

        public static void EnsureCreated()
        {
            lock (Gate)
            {
                if (created)
                {
                    return;
                }

                ZenleVik.Alphabet.Domain.Culture.CurrentCulture = "en-nz";
                var folder = Path.Combine(Path.GetTempPath(), "ZenleVikTests-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(folder);
                AppDomain.CurrentDomain.SetData("DataDirectory", folder);
                new DatabaseUpgrader().PerformDbUpdates();
                created = true;
            }
        }
    }
}
