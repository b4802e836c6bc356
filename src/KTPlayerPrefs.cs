/*
 * Wraps PlayerPrefs and saves after every write. Int and long values are stored as strings under a
 * key prefixed with the key's hash code, in the form "hash$value", and reads parse the part after
 * '$'. String values are stored as given, with no key prefix.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public static class KTPlayerPrefs
{
	public static void SetInt(string key, int val)
	{
		PlayerPrefs.SetString(GetKey(key), GetValue(val));
		PlayerPrefs.Save ();
	}

	public static int GetInt(string key)
	{
		return GetActualValue(key);
	}

	public static void SetString(string key, string val)
	{
		PlayerPrefs.SetString(key, val);
		PlayerPrefs.Save();
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString(key);
	}

	public static void SetLong(string key, long val)
	{
		PlayerPrefs.SetString(GetKey(key), GetLongValue(val));
		PlayerPrefs.Save();
	}

	public static long GetLong(string key)
	{
		return GetActualLongValue(key);
	}

	public static void Reset()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	private static int GetActualValue(string key)
	{
		// A missing key yields an empty string, which has no '$' and reads as 0; text that does
		// not parse also gives 0.
		string pref = PlayerPrefs.GetString(GetKey(key));
		if (pref != null)
		{
			string[] splits = pref.Split('$');
			if (splits.Length > 1)
			{
				string val = splits[1];
				int intVal = 0;
				int.TryParse(val, out intVal);
				return intVal;
			}
			else
			{
				return 0;
			}
		}
		else
		{
			return 0;
		}
	}

	private static long GetActualLongValue(string key)
	{
		string pref = PlayerPrefs.GetString(GetKey(key));
		if (pref != null)
		{
			string[] splits = pref.Split('$');
			if (splits.Length > 1)
			{
				string val = splits[1];
				long longVal = 0;
				long.TryParse(val, out longVal);
				return longVal;
			}
			else
			{
				return 0;
			}
		}
		else
		{
			return 0;
		}
	}

	private static string GetKey(string key)
	{
		// The key "gold" is stored as its hash code followed by "gold".
		return key.GetHashCode () + key;
	}
	
	private static string GetValue(int val)
	{
		// An int's hash code is its own value, so 7 is stored as "7$7".
		return val.GetHashCode () + "$" + val;
	}

	private static string GetLongValue(long val)
	{
		return val.GetHashCode() + "$" + val;
	}
}
