/// <summary>
/// The missions map.
/// </summary>
public class GUIScreen_HubMainMissions : GUIScreen
{
	public Mission SelectedMission { get; private set; }

	public void SelectMission(Mission mission)
	{
		SelectedMission = mission;
	}
}
