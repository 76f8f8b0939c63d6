/// <summary>
/// The events screen.
/// </summary>
public class GUIScreen_HubEventMissions : GUIScreen
{
	public string SelectedEventId { get; private set; }

	public void SelectEvent(string eventId)
	{
		SelectedEventId = eventId;
	}
}
