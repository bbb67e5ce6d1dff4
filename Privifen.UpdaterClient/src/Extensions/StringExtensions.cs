/*
 * Strips or replaces every character outside printable ASCII, space through tilde.
 */
using System.Text.RegularExpressions;

namespace Privifen.UpdaterClient.Extensions;

public static class StringExtensions
{
    public static string? RemoveSpecialCharacters(this string str, string replaceWith = "")
    {
        // Each run of such characters becomes one replaceWith. For example, "a\t\nb" with "_"
        // gives "a_b".
        return str is null
            ? null
            : Regex.Replace(str, @"[^\u0020-\u007E]+", replaceWith, RegexOptions.Compiled);
    }
}
