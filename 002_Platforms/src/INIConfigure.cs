/*
 * Reads and writes key=value lines in a text file. GetValue returns the text after the first '='
 * on the first line whose key part matches, or an empty string if none does. SetValue rewrites the
 * matching line, or appends key=value when no line matches.
 */
using System;
using System.IO;

public class INIConfigure
{
	public static string GetValue(string path, string key)
	{
		// A missing file is created empty, so a lookup on a new path returns an empty string.
		if (!File.Exists(path))
		{
			StreamWriter streamWriter = new(path);
			streamWriter.Write("");
			streamWriter.Close();
		}
		
		StreamReader streamReader = new(path);
		int lineIndex = 0;
		int lastLine = File.ReadAllLines(path).Length - 1;
		string result = "";
		bool reading = true;
		// The loop runs once per line, at least once, and stops at the first match. For the line
		// Hud=true and the key Hud, the result is "true".
		while (reading)
		{
			string line = streamReader.ReadLine();
			if (line != null && line.Split('=')[0] == key)
			{
				result = line.Split('=', 2)[1];
				reading = false;
			}
			if (lineIndex >= lastLine)
			{
				reading = false;
			}
			lineIndex++;
		}
		streamReader.Close();
		return result;
	}

	public static bool INI_Exists(string path)
	{
		return File.Exists(path) && path.EndsWith(".ini");
	}

	public static void SetValue(string path, string key, string value)
	{
		StreamReader streamReader = new(path);
		int lineIndex = 0;
		int lastLine = File.ReadAllLines(path).Length - 1;
		bool reading = true;
		bool found = false;
		while (reading)
		{
			string line = streamReader.ReadLine();
			if (line != null && line.Split('=')[0] == key)
			{
				streamReader.Close();
				streamReader = new StreamReader(path);
				string contents = "";
				// Rebuilds the file with a fresh reader, copying each line but putting key=value
				// at the matched position.
				for (int i = 1; i <= lastLine + 1; i++)
				{
					if (contents != "")
					{
						contents += "\n";
					}
					if (i != lineIndex + 1)
					{
						contents += streamReader.ReadLine();
					}
					else
					{
						contents = contents + line.Split('=')[0] + "=" + value;
						streamReader.ReadLine();
					}
				}
				streamReader.Close();
				StreamWriter streamWriter = new(path, false);
				streamWriter.WriteLine(contents);
				streamWriter.Close();
				reading = false;
				found = true;
			}
			if (lineIndex >= lastLine)
			{
				reading = false;
			}
			lineIndex++;
		}
		if (!found)
		{
			streamReader.Close();
			StreamWriter appendWriter = new(path, true);
			appendWriter.WriteLine(key + "=" + value);
			appendWriter.Close();
		}
	}
}
