public class Mission : Item
{
	/// <summary>
	/// Whether the player has not seen it yet.
	/// </summary>
	public bool isNew;
}
