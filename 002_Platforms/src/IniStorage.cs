/*
 * Parses an ini file into named groups of name/value entries, kept in file order, and looks groups
 * and entries up by exact, case-sensitive name. The constructor reads every line once and fills
 * the group list. IniGroup holds its entries and can be enumerated over them, and IniEntry returns
 * the stored value text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// Reads an ini file: [Group] headers, Name=Value lines, '#' or ';' comments; values are kept as written.
/// </summary>
public class IniStorage
{
    private readonly List<IniGroup> groups = new List<IniGroup>();

    public IniStorage(string path)
    {
        // Entries that come before the first header have no group to join and are dropped.
        IniGroup group = null;
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#") || line.StartsWith(";"))
                continue;
            // A header starts a new group even when its name repeats; lookups by name then find
            // only the first of them.
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                group = new IniGroup(line.Substring(1, line.Length - 2).Trim());
                groups.Add(group);
            }
            else if (group != null && line.Contains("="))
            {
                // Splits at the first '=', so "Key = a=b" gives the name "Key" and the value "
                // a=b". The value keeps the spaces after '=' but loses trailing ones, which the
                // line trim removed.
                int split = line.IndexOf('=');
                group.Entries.Add(new IniEntry(line.Substring(0, split).Trim(), line.Substring(split + 1)));
            }
        }
    }

    public bool ContainsGroup(string name)
    {
        return groups.Any(g => g.Name == name);
    }

    public IniGroup GetGroup(string name)
    {
        return groups.FirstOrDefault(g => g.Name == name);
    }
}

public class IniGroup : IEnumerable<IniEntry>
{
    public readonly string Name;
    public readonly List<IniEntry> Entries = new List<IniEntry>();

    public IniGroup(string name)
    {
        Name = name;
    }

    /// <summary>The entry with that name, or null.</summary>
    public IniEntry Get(string name)
    {
        // When a name appears twice in the group, the first entry wins.
        return Entries.FirstOrDefault(e => e.Name == name);
    }

    public IEnumerator<IniEntry> GetEnumerator()
    {
        return Entries.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

public class IniEntry
{
    public readonly string Name;
    private readonly string value;

    public IniEntry(string name, string value)
    {
        Name = name;
        this.value = value;
    }

    public string Get()
    {
        return value;
    }
}
