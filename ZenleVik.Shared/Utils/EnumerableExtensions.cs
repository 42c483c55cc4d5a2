/*
 * Shuffles a sequence by sorting it on keys drawn from one shared Random.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenleVik.Utils
{
    public static class EnumerableExtensions
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// The items in random order.
        /// </summary>
        public static IEnumerable<T> Randomize<T>(this IEnumerable<T> source)
        {
            // Random isn't thread-safe, so calls are serialised. ToList runs the sort inside the
            // lock rather than later, when the result is enumerated.
            lock (random)
            {
                return source.OrderBy(x => random.Next()).ToList();
            }
        }
    }
}
