using System;
using UnityEngine;

/// <summary>
/// Helpers for the game's text lists: items separated by ',' (or a given separator) and numbered
/// from 1. An item that is not there reads as an empty string.
/// </summary>
public static class Module
{
	const string SEPARATOR = ",";
	
	public static string GetItemPos(string text, int n)
	{
		return GetItemPos(text, n, SEPARATOR);
	}
	
	/// <summary>
	/// whiteSpace true keeps the item as written; false trims the spaces around it.
	/// </summary>
	public static string GetItemPos(string text, int n, bool whiteSpace)
	{
		string item = GetItemPos(text, n, SEPARATOR);
		return whiteSpace ? item : item.Trim();
	}
	
	public static string GetItemPos(string text, int n, string separator)
	{
		if(string.IsNullOrEmpty(text) || n < 1)
			return string.Empty;
		
		string[] items = text.Split(new string[] { separator }, StringSplitOptions.None);
		return (n <= items.Length) ? items[n - 1] : string.Empty;
	}
	
	/// <summary>
	/// The text after the first n items and their separators, or null when the text has fewer than
	/// n separators. CutText("KEY,a,b", 1) is "a,b".
	/// </summary>
	public static string CutText(string text, int n)
	{
		if(text == null)
			return null;
		
		int pos = -1;
		for(int i = 0; i < n; i++)
		{
			pos = text.IndexOf(SEPARATOR, pos + 1, StringComparison.Ordinal);
			if(pos < 0)
				return null;
		}
		return text.Substring(pos + 1);
	}
	
	/// <summary>
	/// The number of the item in list that equals item exactly, or -1 when it is not there.
	/// </summary>
	public static int CheckItem(string item, string list)
	{
		int count = GetItemCount(list);
		for(int i = 1; i <= count; i++)
		{
			if(GetItemPos(list, i) == item)
				return i;
		}
		return -1;
	}
	
	public static int GetItemCount(string text)
	{
		return GetItemCount(text, SEPARATOR);
	}
	
	/// <summary>
	/// An empty text holds no items.
	/// </summary>
	public static int GetItemCount(string text, string separator)
	{
		if(string.IsNullOrEmpty(text))
			return 0;
		
		return text.Split(new string[] { separator }, StringSplitOptions.None).Length;
	}
	
	/// <summary>
	/// Appends item to list with a separator; an empty list becomes the item alone.
	/// </summary>
	public static string AddItem(string list, string item)
	{
		if(string.IsNullOrEmpty(list))
			return item;
		
		return list + SEPARATOR + item;
	}
	
	public static void setFullScreen(bool fullScreen)
	{
		Screen.fullScreen = fullScreen;
	}
}
