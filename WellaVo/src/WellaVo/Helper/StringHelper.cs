using System;
using System.Linq;

namespace WellaVo.Helper
{
    public static class StringHelper
    {
        /// <summary>
        /// The text without its first lines ("a\nb\nc" less one line gives "b\nc").
        /// </summary>
        public static string RemoveFirstLines(string text, int linesCount)
        {
            return string.Join("\n", (text ?? string.Empty).Split('\n').Skip(linesCount));
        }

        /// <summary>
        /// 1 for equal texts, down to 0: one less the edit (Levenshtein) distance over the longer
        /// length.
        /// </summary>
        public static double CalculateSimilarity(string source, string target)
        {
            source ??= string.Empty;
            target ??= string.Empty;
            if (source.Length == 0 && target.Length == 0) return 1;
            var previous = Enumerable.Range(0, target.Length + 1).ToArray();
            for (int i = 1; i <= source.Length; i++)
            {
                var current = new int[target.Length + 1];
                current[0] = i;
                for (int j = 1; j <= target.Length; j++)
                {
                    int cost = source[i - 1] == target[j - 1] ? 0 : 1;
                    current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
                }
                previous = current;
            }
            return 1.0 - (double)previous[target.Length] / Math.Max(source.Length, target.Length);
        }
    }
}
