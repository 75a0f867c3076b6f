/*
 * Chat and nickname word filter with a short built-in list. Filter masks each listed word, in any
 * case and inside other words too, with one asterisk per letter. CheckIfFiltered tells whether a
 * text (Chat passes it with everything but letters stripped) still holds a listed word, which
 * catches words spread out with spaces or symbols.
 */
using System.Linq;
using System.Text.RegularExpressions;

public class WordsFilter
{
    private static readonly string[] Words = { "idiot", "stupid", "dumb", "loser", "crap", "damn", "shutup" };
    private static readonly Regex Pattern = new Regex(string.Join("|", Words), RegexOptions.IgnoreCase);

    public string Filter(string text) { return Pattern.Replace(text, m => new string('*', m.Length)); }

    public bool CheckIfFiltered(string text) { return Words.Any(text.ToLowerInvariant().Contains); }
}
