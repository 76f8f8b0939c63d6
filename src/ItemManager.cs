using System.Collections.Generic;

public class ItemManager : Singleton<ItemManager>
{
	public List<Item> items = new List<Item>();

	/// <summary>
	/// The item of that name, null when there is none.
	/// </summary>
	public Item GetItem(string itemName)
	{
		return items.Find(i => i.name == itemName);
	}
}
