using UnityEngine;

/// <summary>
/// Takes the camera to a spot of the hub, then opens a screen there.
/// </summary>
public class GUIScreen_HubScreenTransition : GUIScreen
{
	/// <summary>
	/// location names a Transform of the scene: the hub's spot for the screen.
	/// </summary>
	public void TransitionTo(GUIScreen screen, string location, bool instant, bool clearStack)
	{
		FindObjectOfType<MainCamera>().MoveTo(GameObject.Find(location).transform.position);
		GUIScreenManager.PushScreen(screen);
	}
}
