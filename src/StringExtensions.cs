/*
 * Splits strings into fixed-length chunks or into lines of whole words.
 */
using System.Collections.Generic;
using System.Linq;

public static class StringExtensions
{
    /// <summary>
    /// For example, "abcdefg" with 3 yields abc, def, g.
    /// </summary>
    public static IEnumerable<string> SplitByLength(this string str, int maxLength)
    {
        int index = 0;
        while (index + maxLength < str.Length)
        {
            yield return str.Substring(index, maxLength);
            index += maxLength;
        }

        yield return str.Substring(index);
    }

    public static string[] Wrap(this string text, int max)
    {
        int charCount = 0;
        // The GroupBy key changes charCount by each word plus a space, and pads it to the next
        // multiple of max when a word would reach it; "aa bb cc" with 6 yields aa, bb, cc.
        return
            text.Split(new char[]
                {
                    ' '
                }, System.StringSplitOptions.RemoveEmptyEntries)
                .GroupBy(w =>
                    (charCount += (charCount % max + w.Length + 1 >= max ? max - charCount % max : 0) + w.Length + 1) /
                    max)
                .Select(g => string.Join(" ", g.ToArray())).ToArray();
    }
}
