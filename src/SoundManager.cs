using UnityEngine;

public enum SoundGroup
{
	UI,
}

public class SoundManager : Singleton<SoundManager>
{
	/// <summary>
	/// One source for each SoundGroup, in its order.
	/// </summary>
	public AudioSource[] sources;

	public void PlaySound(AudioClip clip, SoundGroup group)
	{
		sources[(int)group].PlayOneShot(clip);
	}
}
