using UnityEngine;

/// <summary>
/// Something the shop sells or the player plays, found by its name.
/// </summary>
public class Item : ScriptableObject
{
	public string iconName;
	public AudioClip selectSound;
}
