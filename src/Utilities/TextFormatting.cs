/*
 * Turns game text markup into display text: '#' becomes a line break and color_mobile tags are
 * stripped down to their inner text.
 */
using System.Text;
using System.Text.RegularExpressions;

public static class TextFormatting
{
    public static string FormatGameText(this string localizationText)
    {
        // A '#' directly after "<color=" or "<color_mobile=" is kept. For example, "A#B" becomes
        // "A", a newline, then "B".
        var result = new StringBuilder(Regex.Replace(localizationText, "(?<!<color(_mobile)?=)\\#", "\n"));
        // The lazy match does not cross line breaks, so it runs after the '#' replacement and
        // keeps only the text between the tags.
        var matches = Regex.Matches(result.ToString(), @"<color_mobile=#\w+>(?<Text>.+?)</color>");
        foreach (Match match in matches)
        {
            result.Replace(match.Value, match.Groups["Text"].Value);
        }

        return result.ToString();
    }
}
