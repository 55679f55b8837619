/*
 * Parses a tab-separated text resource into records of the subclass T on first use and caches
 * them, one table per T. Records are keyed by each row's first cell, and Tem gives null for an
 * unknown id. Header names are matched to T's public fields, and each cell is converted to its
 * field's type with invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A table loaded once from Resources/Config/&lt;class name&gt;.txt: tab-separated, a header row naming the fields,
/// then one row a record, keyed by its first cell.
/// </summary>
public class Template<T> where T : Template<T>, new()
{
	private static Dictionary<string, T> s_dic;

	public static T Tem(string id)
	{
		Dic().TryGetValue(id, out T row);
		return row;
	}

	public static Dictionary<string, T> Dic()
	{
		if (s_dic == null)
		{
			s_dic = new Dictionary<string, T>();
			string[] lines = Resources.Load<TextAsset>("Config/" + typeof(T).Name).text.Replace("\r", "").Split('\n');
			string[] fields = lines[0].Split('\t');
			for (int i = 1; i < lines.Length; i++)
			{
				if (lines[i].Length == 0)
				{
					continue;
				}
				string[] cells = lines[i].Split('\t');
				T row = new T();
				for (int j = 0; j < fields.Length; j++)
				{
					var field = typeof(T).GetField(fields[j]);
					// A header naming no public field of T is skipped; a row with fewer cells than
					// the header throws here.
					field?.SetValue(row, Convert.ChangeType(cells[j], field.FieldType, CultureInfo.InvariantCulture));
				}
				// A repeated key keeps the later row.
				s_dic[cells[0]] = row;
			}
		}
		return s_dic;
	}
}

public class StoreTemplate : Template<StoreTemplate>
{
	public string key;
	public string IapId;
	public int GetCoin;
}

public class StringsTemplate : Template<StringsTemplate>
{
	public string text;
}

public class BLevelCutTemplate : Template<BLevelCutTemplate>
{
}

public class StoryChapterTemplate : Template<StoryChapterTemplate>
{
	public string levelColor;
	public string titleTheme;
}
