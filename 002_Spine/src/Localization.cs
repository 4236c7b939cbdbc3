/*
 * Holds the current language and a static key-to-text dictionary. Set saves the language to
 * PlayerPrefs and rebuilds the dictionary from key=value text. Get and Format then look keys up
 * and fall back to the key itself.
 */
using System;
using SLua;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 语言
/// </summary>
public class Localization
{
	private static string _language;
	static Dictionary<string, string> dic = new Dictionary<string, string> (); // 语言类型，语言词典

	public Localization ()
	{
	}

	public static string Format (string key, params string[] args)
	{
		string value = Get (key);
		// Throws a FormatException if the text holds more placeholders than args.
		return string.Format (value, args);
	}

	public static string GetLanguage ()
	{
		return _language;
	}

	/// <summary>
	/// 根据键值获得某个语言
	/// </summary>
	/// <param name="key">键</param>
	/// <returns>返回相应语言文字</returns>
	public static string Get (string key)
	{
		// A missing key returns the key itself, so untranslated entries show their key.
		if (!dic.ContainsKey (key))
			return key;

		return dic [key];
	}

	/// <summary>
	/// 配置语言
	/// </summary>
	/// <param name="language">语言</param>
	/// <param name="txt">文本</param>
	public static void Set (string language, string txt)
	{
		_language = language;
		PlayerPrefs.SetString ("language", _language);
		PlayerPrefs.Save ();
		char[] splitLine = new char[]{ '\n' };
		char[] splitCell = new char[]{ '=' };
		string[] lines = txt.Split (splitLine, StringSplitOptions.None);
		dic = new Dictionary<string, string> (); // 语言类型，语言词典
		string key = string.Empty;
		string value = string.Empty;
		// A line with '=' starts a new entry and stores the previous one; other lines join the
		// current value, so values can span lines. Example: "a=x", "y", "b=z" gives a → "x\ny" and
		// b → "z".
		for (int i = 0; i < lines.Length; i++) {
			if (lines [i].IndexOf ("=") == -1) {
				value += "\n" + lines [i];
			} else {
				if (!string.IsNullOrEmpty (key))
					dic.Add (key, value.TrimEnd ());
				// Splits at the first '=' only, so a value may contain '='; "key=" yields an empty
				// value.
				string[] cells = lines [i].Split (splitCell, 2, StringSplitOptions.RemoveEmptyEntries);
				key = cells [0];
				if (cells.Length > 1) {
					value = cells [1];
				} else
					value = string.Empty;
			}
		}
		// Stores the last entry, which no following '=' line flushes.
		if (!string.IsNullOrEmpty (key))
			dic.Add (key, value.TrimEnd ());
	}
}
