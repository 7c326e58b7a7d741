// Stand-in for NGUI's Localization: texts by key from the Resources CSV "Localization" (header KEY,English,Italian, then one key a line).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Unlike NGUI, which stores the chosen language in PlayerPrefs and reads it back, this stub
/// neither saves nor restores it: each run starts unset, and the first Get loads English.
/// </summary>
public static class Localization {
	static string mLanguage;
	static Dictionary<string, string> mTexts = new Dictionary<string, string>();

	public static string language {
		get { return mLanguage; }
		set { mLanguage = value; Load(); }
	}

	public static string Get(string key) {
		if (mLanguage == null) language = "English";
		string text;
		return key != null && mTexts.TryGetValue(key, out text) ? text : key;
	}

	static void Load() {
		mTexts.Clear();
		TextAsset asset = Resources.Load("Localization") as TextAsset;
		if (asset == null) return;
		List<List<string>> rows = ReadCSV(asset.text.TrimStart('\uFEFF'));
		if (rows.Count == 0) return;
		int column = rows[0].IndexOf(mLanguage);
		if (column < 1) column = 1;
		for (int i = 1; i < rows.Count; i++)
			if (rows[i].Count > column && rows[i][0].Length > 0) mTexts[rows[i][0]] = rows[i][column].Replace("\\n", "\n");
	}

	static List<List<string>> ReadCSV(string text) {
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i <= text.Length; i++) {
			char c = i < text.Length ? text[i] : '\n';
			if (quoted) {
				if (c != '"') cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
			else if (c == '\n' || c == '\r') {
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				row.Add(cell.ToString());
				cell.Clear();
				if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
				row = new List<string>();
			}
			else cell.Append(c);
		}
		return rows;
	}
}
