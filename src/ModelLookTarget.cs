/*
 * After each frame's updates, reports this object's position to any MainCamera.ModelLookAtUpdated
 * listener.
 */
using UnityEngine;

public class ModelLookTarget : MonoBehaviour
{
	void LateUpdate()
	{
		if (MainCamera.ModelLookAtUpdated != null)
		{
			MainCamera.ModelLookAtUpdated.Invoke(transform.position, false);
		}
	}
}
