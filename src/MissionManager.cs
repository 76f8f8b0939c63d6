using System.Collections.Generic;

public class MissionManager : Singleton<MissionManager>
{
	public List<Mission> missions = new List<Mission>();

	/// <summary>
	/// The current events.
	/// </summary>
	public List<MissionEvent> Events { get; private set; } = new List<MissionEvent>();

	/// <summary>
	/// The first mission that is new, null when none is.
	/// </summary>
	public Mission NextNewMission
	{
		get { return missions.Find(m => m.isNew); }
	}
}
