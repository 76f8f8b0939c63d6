/*
 * Switches a model between named variants: only the matching variant's objects stay active, and
 * its materials go to the renderers by index. Enabling resets to the first variant before
 * notifying Enabled subscribers; disabling notifies Disabled subscribers.
 */
using UnityEngine;
using System;

public class ModelMakeup : MonoBehaviour
{
	[Serializable]
	public class Variant
	{
		public string name;
		public GameObject[] objects;
		public Material[] materials;
	}

	public static Action<ModelMakeup> Enabled;
	public static Action<ModelMakeup> Disabled;

	public string category;
	public Variant[] variants;
	public Renderer[] renderers;
	public string CurrentVariantName { get; private set; }

	public void SetVariant(string variantName)
	{
		for (int i = 0; i < variants.Length; i++)
		{
			Variant v = variants[i];
			bool isMatch = v.name == variantName;

			for (int j = 0; j < v.objects.Length; j++)
			{
				v.objects[j].SetActive(isMatch);
			}

			if (isMatch)
			{
				for (int j = 0; j < renderers.Length; j++)
				{
					// Material j goes to renderer j, so materials needs at least renderers.Length
					// entries.
					renderers[j].material = v.materials[j];
				}
			}
		}

		CurrentVariantName = variantName;
	}

	private void OnEnable()
	{
		SetVariant(variants[0].name);

		if (Enabled != null)
		{
			Enabled.Invoke(this);
		}
	}

	private void OnDisable()
	{
		if (Disabled != null)
		{
			Disabled.Invoke(this);
		}
	}
}
