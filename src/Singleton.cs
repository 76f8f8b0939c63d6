using UnityEngine;

/// <summary>
/// A behaviour of which the scene holds one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// The scene's T, null where there is none.
	/// </summary>
	public static T Instance
	{
		get { return FindObjectOfType<T>(); }
	}
}
