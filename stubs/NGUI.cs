// Stand-in for NGUI's widgets: the members that the game's scripts set, and nothing drawn.
using UnityEngine;

public class UISprite : MonoBehaviour
{
	public string spriteName { get; set; }
}

public class UILabel : MonoBehaviour
{
	public string text { get; set; }
}
