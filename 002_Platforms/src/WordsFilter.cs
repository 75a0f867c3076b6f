public class WordsFilter
{
    public string Filter(string text) { return text; }
    public bool CheckIfFiltered(string text) { return false; }
}
