using UnityEngine;

/// <summary>
/// A screen of the hub, opened and closed through GUIScreenManager.
/// </summary>
public class GUIScreen : MonoBehaviour
{
	/// <summary>
	/// The scene's screen of type T, open or not.
	/// </summary>
	public static T Get<T>() where T : GUIScreen
	{
		return FindObjectOfType<T>(true);
	}

	/// <summary>
	/// Moves the camera while this screen is on top; false leaves it as it is.
	/// </summary>
	public virtual bool UpdateCameraTarget(float deltaTime, float elapsedTime, CameraTarget initialTarget, ref CameraTarget currentTarget)
	{
		return false;
	}

	/// <summary>
	/// Whether the back key closes this screen.
	/// </summary>
	public virtual bool OnBack()
	{
		return true;
	}

	public virtual void OnOpening()
	{
		gameObject.SetActive(true);
	}

	public virtual void OnOpened()
	{
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnClosing()
	{
		gameObject.SetActive(false);
	}
}
