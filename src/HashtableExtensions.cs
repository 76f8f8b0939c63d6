using System.Collections;

public static class HashtableExtensions
{
	/// <summary>
	/// The value at key as a string, null where the key is missing.
	/// </summary>
	public static string GetString(this Hashtable hashtable, string key)
	{
		object value = hashtable[key];
		return value == null ? null : value.ToString();
	}

	/// <summary>
	/// The list at key, empty where the key is missing.
	/// </summary>
	public static ArrayList GetArrayList(this Hashtable hashtable, string key)
	{
		return hashtable[key] as ArrayList ?? new ArrayList();
	}
}
