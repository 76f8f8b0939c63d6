using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The player's save. It is read back in Awake, so what an earlier run granted is still there.
/// </summary>
public class SaveGameManager : Singleton<SaveGameManager>
{
	public class SaveGame
	{
		public int Coins { get; set; }
		public int Tokens { get; set; }
		public Dictionary<string, int> Items { get; set; } = new Dictionary<string, int>();
		public List<string> Transactions { get; set; } = new List<string>();
	}

	SaveGame m_save = new SaveGame();

	static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "save.json"); }
	}

	public static SaveGame Current
	{
		get { return Instance.m_save; }
	}

	void Awake()
	{
		if (File.Exists(FilePath))
		{
			m_save = JsonSerializer.Deserialize<SaveGame>(File.ReadAllText(FilePath));
		}
	}

	public static void AddCoins(int count, string transactionId)
	{
		Grant(transactionId).Coins += count;
	}

	public static void AddTokens(int count, string transactionId)
	{
		Grant(transactionId).Tokens += count;
	}

	/// <summary>
	/// Takes cost coins for count of the item.
	/// </summary>
	public static void BuyItem(int cost, string itemName, int count, string transactionId)
	{
		SaveGame save = Grant(transactionId);
		int owned;
		save.Items.TryGetValue(itemName, out owned);
		save.Items[itemName] = owned + count;
		save.Coins -= cost;
	}

	public static bool HasTransaction(string transactionId)
	{
		return Current.Transactions.Contains(transactionId);
	}

	public static void Save()
	{
		File.WriteAllText(FilePath, JsonSerializer.Serialize(Current));
	}

	/// <summary>
	/// Records the transaction, and gives the save to grant it in.
	/// </summary>
	static SaveGame Grant(string transactionId)
	{
		Current.Transactions.Add(transactionId);
		return Current;
	}
}
