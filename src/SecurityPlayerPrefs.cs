using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The one gate to saved data. Every value goes through PlayerPrefs under the key given, and the
/// keys written are kept in an index entry, since PlayerPrefs cannot list its keys; the index lets
/// ExtractBinary carry the whole save to the cloud and ImportBinary replace it.
/// </summary>
public static class SecurityPlayerPrefs
{
	const string IndexKey = "SecurityPlayerPrefs_Index";
	const string RecoverKey = "SecurityPlayerPrefs_RecoverVer1";
	const int BinaryVersion = 1;
	const byte IntType = 0;
	const byte StringType = 1;

	/// <summary>
	/// Index entries are "i:key" or "s:key", one a line, so a pair keeps its type on export.
	/// </summary>
	static List<string> ReadIndex()
	{
		string raw = PlayerPrefs.GetString(IndexKey, string.Empty);
		return raw.Length == 0 ? new List<string>() : new List<string>(raw.Split('\n'));
	}

	static void AddToIndex(string key, byte type)
	{
		string entry = (type == IntType ? "i:" : "s:") + key;
		List<string> index = ReadIndex();
		if (index.Contains(entry)) return;
		// A key keeps one type: writing it as the other type replaces its entry.
		index.Remove((type == IntType ? "s:" : "i:") + key);
		index.Add(entry);
		PlayerPrefs.SetString(IndexKey, string.Join("\n", index));
	}

	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		AddToIndex(key, IntType);
		PlayerPrefs.SetInt(key, value);
	}

	public static string GetString(string key, string defaultValue = "")
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		AddToIndex(key, StringType);
		PlayerPrefs.SetString(key, value);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Every saved pair as bytes: version, count, then key, type and value of each.
	/// </summary>
	public static byte[] ExtractBinary()
	{
		List<string> index = ReadIndex();
		using (MemoryStream stream = new MemoryStream())
		using (BinaryWriter writer = new BinaryWriter(stream))
		{
			writer.Write(BinaryVersion);
			writer.Write(index.Count);
			foreach (string entry in index)
			{
				string key = entry.Substring(2);
				if (entry[0] == 'i')
				{
					writer.Write(key);
					writer.Write(IntType);
					writer.Write(PlayerPrefs.GetInt(key, 0));
				}
				else
				{
					writer.Write(key);
					writer.Write(StringType);
					writer.Write(PlayerPrefs.GetString(key, string.Empty));
				}
			}
			writer.Flush();
			return stream.ToArray();
		}
	}

	/// <summary>
	/// Replaces the saved data with the pairs in Data and saves. Bytes that cannot be read whole
	/// change nothing and return false.
	/// </summary>
	public static bool ImportBinary(byte[] Data)
	{
		List<KeyValuePair<string, object>> pairs = new List<KeyValuePair<string, object>>();
		try
		{
			using (BinaryReader reader = new BinaryReader(new MemoryStream(Data)))
			{
				if (reader.ReadInt32() != BinaryVersion) return false;
				int count = reader.ReadInt32();
				if (count < 0) return false;
				for (int i = 0; i < count; i++)
				{
					string key = reader.ReadString();
					byte type = reader.ReadByte();
					if (type == IntType) pairs.Add(new KeyValuePair<string, object>(key, reader.ReadInt32()));
					else if (type == StringType) pairs.Add(new KeyValuePair<string, object>(key, reader.ReadString()));
					else return false;
				}
				if (reader.BaseStream.Position != reader.BaseStream.Length) return false;
			}
		}
		catch (Exception)
		{
			return false;
		}

		foreach (string entry in ReadIndex())
			PlayerPrefs.DeleteKey(entry.Substring(2));
		PlayerPrefs.DeleteKey(IndexKey);
		foreach (KeyValuePair<string, object> pair in pairs)
		{
			if (pair.Value is int) SetInt(pair.Key, (int)pair.Value);
			else SetString(pair.Key, (string)pair.Value);
		}
		Save();
		return true;
	}

	/// <summary>
	/// Runs once per save: an owned pet that has no level or no level cap gets level 1 and its
	/// grade's basic cap. The save is marked so that later starts skip it.
	/// </summary>
	public static void RecoverDataVer1(GameData MyGameData)
	{
		if (GetInt(RecoverKey, 0) != 0) return;
		foreach (GameData.MiniDogAbilityData Data in MyGameData.MiniDogAbilityList)
		{
			if (GetInt("DogID_" + Data.ID.ToString(), 0) != 1) continue;
			if (GetInt("DogLevel_" + Data.ID.ToString(), 0) == 0 || GetInt("DogMaxLevel_" + Data.ID.ToString(), 0) == 0)
			{
				SetInt("DogLevel_" + Data.ID.ToString(), 1);
				SetInt("DogMaxLevel_" + Data.ID.ToString(), MiniDogManager.GetMiniDogDataBasicMaxLevel(Data.Grade));
			}
		}
		SetInt(RecoverKey, 1);
		Save();
	}
}
