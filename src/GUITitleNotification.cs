using UnityEngine;

/// <summary>
/// A notification on the title screen, shown when it is enabled with something to tell; tapping
/// its button acts on it.
/// </summary>
public class GUITitleNotification : MonoBehaviour
{
	public GUITransition transition;

	public virtual bool ShouldShow
	{
		get { return false; }
	}

	protected virtual void OnShow()
	{
	}

	protected virtual void OnButtonClicked()
	{
	}

	void OnEnable()
	{
		if (ShouldShow)
		{
			transition.Show();
			OnShow();
		}
	}

	void OnClick()
	{
		OnButtonClicked();
	}
}
