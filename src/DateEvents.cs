/*
 * Stores a DateTime in PlayerPrefs as its binary form written as text. A missing or unparsable
 * value reads back as DateTime.MinValue.
 */
using System;
using UnityEngine;

public static class DateEvents
{
	public static void UpdateDatePair(string key, DateTime date)
	{
		PlayerPrefs.SetString(key, date.ToBinary().ToString());
	}

	public static DateTime GetDate(string key)
	{
		long value;
		if (long.TryParse(PlayerPrefs.GetString(key), out value))
		{
			return DateTime.FromBinary(value);
		}
		return DateTime.MinValue;
	}
}
