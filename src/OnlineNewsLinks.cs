using UnityEngine;

/// <summary>
/// Hyperlink URLs which appear on online news items.
/// </summary>
public abstract class OnlineNewsLink {
	/// <summary>
	/// The online news item that created this.
	/// </summary>
	public OnlineNewsItem newsItem;

	/// <summary>
	/// The name of the link, as written in the news item.
	/// </summary>
	public string name;
	
	/// <summary>
	/// A textual representation of this link.
	/// </summary>
	public virtual string Text { get { return "NEWS_BUTTON_OPEN"; } }

	/// <summary>
	/// Whether this link can be opened.
	/// </summary>
	public virtual bool CanOpen { get { return true; } }

	/// <summary>
	/// Open the URL.
	/// </summary>
	public abstract void Open();

	private const string ResourceImageProtocol = "res://";

	/// <summary>
	/// Create an instance of an OnlineNewsLink for the supplied URL (but don't actually open it).
	/// </summary>
	public static OnlineNewsLink CreateForURL(OnlineNewsItem newsItem, string name, string url) {
		// A link needs both a name and a URL; a missing one yields no link rather than a
		// half-filled one.
		if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(url)) {
			return null;
		}
		// The inner overload never returns null, so the check only guards later changes; Init
		// failing also discards the link.
		var link = CreateForURL(url);
		if (link != null) {
			link.newsItem = newsItem;
			link.name = name;
			// newsItem and name are set before Init so subclasses can read them while
			// initialising.
			if (!link.Init(url)) {
				return null;
			}
		}
		return link;
	}

	/// <summary>
	/// Initialize this instance.
	/// </summary>
	protected abstract bool Init(string url);

	/// <summary>
	/// Create an instance of an OnlineNewsLink for the supplied URL (but don't actually open it).
	/// </summary>
	private static OnlineNewsLink CreateForURL(string url) {
		// Prefixes are tested in order and anything unmatched, including unknown schemes, falls
		// through to a plain web link.
		if (url.StartsWith(OnlineNewsLink_Event.Protocol)) {
			return new OnlineNewsLink_Event();
		}
		else if (url.StartsWith(OnlineNewsLink_Gift.Protocol)) {
			return new OnlineNewsLink_Gift();
		}
		else if (url.StartsWith(OnlineNewsLink_Shop.Protocol)) {
			return new OnlineNewsLink_Shop();
		}
		else if (url.StartsWith(OnlineNewsLink_Support.Protocol)) {
			return new OnlineNewsLink_Support();
		}
		return new OnlineNewsLink_URL();
	}
}

/// <summary>
/// Link which opens an online event.
/// </summary>
public class OnlineNewsLink_Event : OnlineNewsLink {
	public static string Protocol = "event://";

	private string m_eventId;

	public override string Text { get { return "NEWS_BUTTON_OPEN_EVENT"; } }

	public override void Open() {
		var screen = GUIScreen.Get<GUIScreen_HubEventMissions>();
		screen.SelectEvent(m_eventId);
		GUIScreen.Get<GUIScreen_HubScreenTransition>().TransitionTo(screen, "events", false, false);
	}

	protected override bool Init(string url) {
		m_eventId = url.Substring(Protocol.Length);
		return Singleton<MissionManager>.Instance.Events.Find(e => e.Id == m_eventId) != null;
	}
}

/// <summary>
/// Link which grants a gift (coins, tokens or an item).
/// </summary>
public class OnlineNewsLink_Gift : OnlineNewsLink {
	public static string Protocol = "gift://";

	private string m_transactionId;
	private string m_itemName;
	private int m_itemCount;
	private bool m_hasBeenClaimed;

	public override string Text { get { return m_hasBeenClaimed ? "NEWS_BUTTON_GIFT_CLAIMED" : "NEWS_BUTTON_GIFT_CLAIM"; } }

	public override bool CanOpen { get { return !m_hasBeenClaimed; } }

	/// <summary>
	/// The transaction id is passed to every grant so a claim can be recorded and recognised later.
	/// </summary>
	public override void Open() {
		if (m_itemName == "coins") {
			SaveGameManager.AddCoins(m_itemCount, m_transactionId);
			GUIPiece.Get<GUIPiece_HubCoinCount>().Show();
			GUIPiece.Get<GUIPiece_HubCoinCount>().ShowCoinIncrease();
		}
		else if (m_itemName == "tokens") {
			SaveGameManager.AddTokens(m_itemCount, m_transactionId);
		}
		else {
			SaveGameManager.BuyItem(0, m_itemName, m_itemCount, m_transactionId);
			var item = ItemManager.Instance.GetItem(m_itemName);
			if (item) {
				SoundManager.Instance.PlaySound(item.selectSound, SoundGroup.UI);
				var shop = GUIScreen.Get<GUIScreen_HubShop>();
				shop.SelectItem(item);
				GUIScreen.Get<GUIScreen_HubScreenTransition>().TransitionTo(shop, "shop", false, false);
			}
		}
		// Marking claimed and saving after the grant keeps CanOpen false and the button text on
		// the claimed state.
		m_hasBeenClaimed = true;
		SaveGameManager.Save();
	}

	protected override bool Init(string url) {
		var path = url.Substring(Protocol.Length);
		var parts = path.Split('/');
		// Counts of zero, negative or non-numeric values reject the link.
		if (parts.Length >= 3 && int.TryParse(parts[2], out m_itemCount) && m_itemCount > 0) {
			m_transactionId = parts[0];
			m_itemName = parts[1];
			// A transaction already in the save shows the gift as claimed from the start.
			m_hasBeenClaimed = SaveGameManager.HasTransaction(m_transactionId);
		}
		else {
			return false;
		}
		return true;
	}
}

/// <summary>
/// Link which shows an item in the shop.
/// </summary>
public class OnlineNewsLink_Shop : OnlineNewsLink {
	public static string Protocol = "shop://";

	private Item m_item;

	public override string Text { get { return "TITLE_SHOP"; } }

	public override void Open() {
		var shop = GUIScreen.Get<GUIScreen_HubShop>();
		shop.SelectItem(m_item);
		GUIScreen.Get<GUIScreen_HubScreenTransition>().TransitionTo(shop, "shop", false, false);
	}

	protected override bool Init(string url) {
		// The item name must match an item known to ItemManager, otherwise no link is made.
		var itemName = url.Substring(Protocol.Length);
		m_item = ItemManager.Instance.GetItem(itemName);
		return m_item != null;
	}
}

/// <summary>
/// Link which replies to a support ticket.
/// </summary>
public class OnlineNewsLink_Support : OnlineNewsLink {
	public static string Protocol = "support://";

	private string m_ticketId;

	public override string Text { get { return "NEWS_BUTTON_REPLY"; } }

	public override void Open() {
		var support = GUIScreen.Get<GUIScreen_HubSupport>();
		// The news item title is passed along with the ticket, so newsItem must be set before
		// Open.
		support.ShowForTicket(m_ticketId, newsItem.Title);
	}

	protected override bool Init(string url) {
		m_ticketId = url.Substring(Protocol.Length);
		return true;
	}
}

/// <summary>
/// Link to a web address.
/// </summary>
public class OnlineNewsLink_URL : OnlineNewsLink {
	private string m_url;
	private WWW m_www;

	public override string Text { get { return "SUPPORT_WEBSITE"; } }

	/// <summary>
	/// Opening again is blocked only while a previous request is still in progress.
	/// </summary>
	public override bool CanOpen { get { return m_www == null || m_www.isDone; } }

	public override void Open() {
		m_www = new WWW(m_url);
		Application.OpenURL(m_url);
	}

	protected override bool Init(string url) {
		m_url = url;
		return true;
	}
}
