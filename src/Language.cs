using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localized texts. Each sheet is a plain text file Resources/strings/&lt;sheet&gt; with one
/// "key=text" a line ("\n" in a text is a line break). A missing key or sheet gives an empty text.
/// </summary>
public static class Language
{
	public const string DefaultSheet = "Game";

	static readonly Dictionary<string, Dictionary<string, string>> sheets = new Dictionary<string, Dictionary<string, string>>();

	public static string Get(string key, string sheet = DefaultSheet)
	{
		if (!sheets.TryGetValue(sheet, out Dictionary<string, string> texts))
			sheets[sheet] = texts = Load(sheet);
		return texts.TryGetValue(key, out string text) ? text : "";
	}

	static Dictionary<string, string> Load(string sheet)
	{
		var texts = new Dictionary<string, string>();
		TextAsset asset = Resources.Load<TextAsset>("strings/" + sheet);
		if (asset == null) return texts;
		foreach (string line in asset.text.Split('\n'))
		{
			int i = line.IndexOf('=');
			if (i > 0 && !line.StartsWith("#")) texts[line.Substring(0, i).Trim()] = line.Substring(i + 1).TrimEnd('\r').Replace("\\n", "\n");
		}
		return texts;
	}
}
