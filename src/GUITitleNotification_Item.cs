/*
 * Shows a notification for the next new mission from MissionManager and, when clicked, opens the
 * screen that selects it; reading ShouldShow caches the item that OnShow and OnButtonClicked later
 * use.
 */
using UnityEngine;

public class GUITitleNotification_Item : GUITitleNotification {

	public UISprite itemSprite;

	private Item m_item;

	/// <summary>
	/// Each read replaces the cached item, so the value depends on when this was last checked.
	/// </summary>
	public override bool ShouldShow {
		get {
			m_item = GetNewItem();
			return m_item != null;
		}
	}

	protected override void OnShow ()
	{
		// Without an item, the notification hides itself.
		if ( m_item )
			itemSprite.spriteName = m_item.iconName;
		else
			transition.Hide();
	}

	protected override void OnButtonClicked()
	{
		// A Mission opens the missions screen; any other item opens the shop.
		if ( m_item is Mission )
		{
			GUIScreen_HubMainMissions missionScreen = GUIScreen.Get<GUIScreen_HubMainMissions>();
			GUIScreen.Get<GUIScreen_HubScreenTransition>().TransitionTo( missionScreen, "map", false, false );
			missionScreen.SelectMission( (Mission)m_item );
		}
		else
		{
			GUIScreen_HubShop hubShop = GUIScreen.Get<GUIScreen_HubShop>();
			GUIScreen.Get<GUIScreen_HubScreenTransition>().TransitionTo( hubShop, "shop", false, false );
			hubShop.SelectItem(m_item);
		}
	}

	private Item GetNewItem ()
	{
		return Singleton<MissionManager>.Instance.NextNewMission;
	}
}
