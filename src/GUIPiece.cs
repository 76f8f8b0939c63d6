using UnityEngine;

/// <summary>
/// A piece of the hub's interface that stands beside the screens.
/// </summary>
public class GUIPiece : MonoBehaviour
{
	/// <summary>
	/// The scene's piece of type T, shown or not.
	/// </summary>
	public static T Get<T>() where T : GUIPiece
	{
		return FindObjectOfType<T>(true);
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}
}
