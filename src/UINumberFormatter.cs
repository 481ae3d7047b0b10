/*
 * Shortens numbers with metric suffixes, so 1500 becomes 1.5k.
 */
using System.Text.RegularExpressions;

/// <summary>
/// Formats a given number and returns it as a formatted string 
/// </summary>
public class UINumberFormatter
{
    /// <summary>
    /// Thresholds rise in order; NFormatter picks the largest one the number reaches.
    /// </summary>
    private static readonly NumberSymbol[] Lookup =
    {
        new NumberSymbol { Value = 1.0000, Symbol = "" },
        new NumberSymbol { Value = 1e3, Symbol = "k"},
        new NumberSymbol { Value = 1e6, Symbol = "M" },
        new NumberSymbol { Value = 1e9, Symbol = "G" },
        new NumberSymbol { Value = 1e12, Symbol = "T" },
        new NumberSymbol { Value = 1e15, Symbol = "P" },
        new NumberSymbol { Value = 1e18, Symbol = "E" },
    };

    private class NumberSymbol
    {
        public double Value { get; set; }
        public string Symbol { get; set; }
    }

    public static string NFormatter(double num, int digits = 1)
    {
        NumberSymbol item = null;
        foreach (var symbol in Lookup)
        {
            if (num >= symbol.Value)
                item = symbol;
            if (num < symbol.Value)
                break;
        }

        // Below 1, including zero and negatives, no threshold matches and the result is "0".
        if (item != null)
        {
            var result = (num / item.Value).ToString($"F{digits}");
            // Drops a trailing ".0…" or trailing zeros after a non-zero decimal: 2000 gives "2.0"
            // and then "2", and 1200 with 2 digits gives "1.20" and then "1.2".
            result = Regex.Replace(result, @"\.0+$|(?<=\.[0-9]*[1-9])0+$", "");
            return result + item.Symbol;
        }

        return "0";
    }
}
