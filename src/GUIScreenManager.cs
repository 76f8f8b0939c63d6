using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The open screens as a stack: the top one is updated each frame and takes the back key.
/// </summary>
public class GUIScreenManager : Singleton<GUIScreenManager>
{
	readonly Stack<GUIScreen> m_screens = new Stack<GUIScreen>();

	/// <summary>
	/// The screen on top, null when none is open.
	/// </summary>
	public static GUIScreen TopScreen
	{
		get { return Instance.m_screens.Count > 0 ? Instance.m_screens.Peek() : null; }
	}

	public static void PushScreen(GUIScreen screen)
	{
		Instance.m_screens.Push(screen);
		screen.OnOpening();
		screen.OnOpened();
	}

	public static void PopScreen()
	{
		Instance.m_screens.Pop().OnClosing();
	}

	void Update()
	{
		GUIScreen screen = TopScreen;
		if (screen == null)
		{
			return;
		}
		// Escape is Unity's name for Android's back key.
		if (Input.GetKeyDown(KeyCode.Escape) && screen.OnBack())
		{
			PopScreen();
		}
		else
		{
			screen.OnUpdate();
		}
	}
}
