using UnityEngine;

/// <summary>
/// Shows and hides a piece of the interface.
/// </summary>
public class GUITransition : MonoBehaviour
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
