/// <summary>
/// Support, replying to a ticket.
/// </summary>
public class GUIScreen_HubSupport : GUIScreen
{
	public string TicketId { get; private set; }
	public string Title { get; private set; }

	public void ShowForTicket(string ticketId, string title)
	{
		TicketId = ticketId;
		Title = title;

		// The ticket and title are set before the transition pushes this screen, so they are in
		// place when it opens.
		GUIScreen.Get<GUIScreen_HubScreenTransition>().TransitionTo(this, "support", false, false);
	}
}
