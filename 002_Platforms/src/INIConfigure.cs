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
		int num = 0;
		int num2 = File.ReadAllLines(path).Length - 1;
		string result = "";
		bool flag = true;
		// The loop runs once per line, at least once, and stops at the first match. For the line
		// Hud=true and the key Hud, the result is "true".
		while (flag)
		{
			string text = streamReader.ReadLine();
			if (text != null && text.Split('=')[0] == key)
			{
				result = text.Split('=', 2)[1];
				flag = false;
			}
			if (num >= num2)
			{
				flag = false;
			}
			num++;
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
		int num = 0;
		int num2 = File.ReadAllLines(path).Length - 1;
		bool flag = true;
		bool flag2 = false;
		while (flag)
		{
			string text = streamReader.ReadLine();
			if (text != null && text.Split('=')[0] == key)
			{
				streamReader.Close();
				streamReader = new StreamReader(path);
				string text2 = "";
				// Rebuilds the file with a fresh reader, copying each line but putting key=value
				// at the matched position.
				for (int i = 1; i <= num2 + 1; i++)
				{
					if (text2 != "")
					{
						text2 += "\n";
					}
					if (i != num + 1)
					{
						text2 += streamReader.ReadLine();
					}
					else
					{
						text2 = text2 + text.Split('=')[0] + "=" + value;
						streamReader.ReadLine();
					}
				}
				streamReader.Close();
				StreamWriter streamWriter = new(path, false);
				streamWriter.WriteLine(text2);
				streamWriter.Close();
				flag = false;
				flag2 = true;
			}
			if (num >= num2)
			{
				flag = false;
			}
			num++;
		}
		if (!flag2)
		{
			streamReader.Close();
			StreamWriter streamWriter2 = new(path, true);
			streamWriter2.WriteLine(key + "=" + value);
			streamWriter2.Close();
		}
	}
}
