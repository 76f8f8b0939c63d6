using System;
using UnityEngine;

/// <summary>
/// Where the camera stands and the point it looks at.
/// </summary>
[Serializable]
public struct CameraTarget
{
	public Vector3 position;
	public Vector3 lookAt;
}

/// <summary>
/// The hub's camera: the screen on top may move its target each frame, and the model's look
/// target points it at the model.
/// </summary>
public class MainCamera : MonoBehaviour
{
	/// <summary>
	/// Points the camera at the model's position while the camera is enabled.
	/// </summary>
	public static Action<Vector3, bool> ModelLookAtUpdated;

	CameraTarget m_target;
	CameraTarget m_screenInitialTarget;
	GUIScreen m_screen;
	float m_screenElapsedTime;

	public CameraTarget Target
	{
		get { return m_target; }
	}

	/// <summary>
	/// Moves the camera to a position, still looking at the same point.
	/// </summary>
	public void MoveTo(Vector3 position)
	{
		m_target.position = position;
		transform.position = position;
	}

	void OnEnable()
	{
		ModelLookAtUpdated += OnModelLookAtUpdated;
	}

	void OnDisable()
	{
		ModelLookAtUpdated -= OnModelLookAtUpdated;
	}

	void OnModelLookAtUpdated(Vector3 position, bool immediate)
	{
		m_target.lookAt = position;
	}

	void LateUpdate()
	{
		GUIScreen screen = GUIScreenManager.TopScreen;
		if (screen != m_screen)
		{
			// A screen keeps the target it opened with, and counts its time from then.
			m_screen = screen;
			m_screenInitialTarget = m_target;
			m_screenElapsedTime = 0.0f;
		}
		else
		{
			m_screenElapsedTime += Time.deltaTime;
		}

		if (screen != null)
		{
			screen.UpdateCameraTarget(Time.deltaTime, m_screenElapsedTime, m_screenInitialTarget, ref m_target);
		}
		transform.position = m_target.position;
	}
}
