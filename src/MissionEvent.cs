using System;

/// <summary>
/// An event of the events screen, known by its id.
/// </summary>
[Serializable]
public class MissionEvent
{
	public string Id;
}
