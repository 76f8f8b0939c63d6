// The example: the host's part, which Unity and the player would do. It builds the hub scene in code,
// as the scene file would hold it, then runs frames, taps and keys through each job of the game's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine;

public enum Colour
{
	Red,
	Green,
}

/// <summary>
/// A prop of the hub that can be saved, with a field of each kind.
/// </summary>
public class Crate : SerialisableComponent
{
	/// <summary>
	/// Fields of every kind that the serialisation tests write and read back: number, float, bool,
	/// string, enum, array, list, struct, plain class and references.
	/// </summary>
	public int coins;
	public float weight;
	public bool open;
	public string label;
	/// <summary>
	/// Serialise writes an enum by its name, so Green is written as "Green".
	/// </summary>
	public Colour colour;
	public int[] sizes;
	public List<string> tags;
	/// <summary>
	/// CameraTarget is a struct, so this field holds a copy taken when the crate was made; later
	/// camera moves do not change it.
	/// </summary>
	public CameraTarget view;
	public MissionEvent cup;
	/// <summary>
	/// The shop and prize point at objects the scene already holds; the tests expect Deserialise to
	/// give back those same objects, not new ones.
	/// </summary>
	public GUIScreen_HubShop shop;
	public Item prize;
}

/// <summary>
/// A sibling behaviour on the crate's object; Serialise writes it under _siblings with its _type,
/// and Deserialise adds it back.
/// </summary>
public class CrateLid : MonoBehaviour
{
	public string sticker;
}

/// <summary>
/// The hub scene, as the scene file would hold it.
/// </summary>
public class Hub
{
	public GUIScreen_HubOffer offer;
	public GUIScreen_HubShop shop;
	public GUIScreen_HubMainMissions missions;
	public GUIScreen_HubEventMissions events;
	public GUIScreen_HubSupport support;
	public UILabel coinLabel;
	public MainCamera camera;
	public Mission mission;
	public Item hat;
	public GUITitleNotification_Item notification;
	public ModelMakeup makeup;

	public static Hub Build()
	{
		// Clearing first lets the tests call Build again for a fresh scene; the save file is kept,
		// and SaveGameManager's Awake reads it back.
		Engine.Clear();
		var hub = new Hub();
		// Managers are added active, because Singleton.Instance finds only components on active
		// objects.
		Add<GUIScreenManager>("GUIScreenManager");
		// Screens start inactive: OnOpening activates them, and GUIScreen.Get still finds them,
		// since it includes inactive objects.
		Add<GUIScreen_HubScreenTransition>("Transition", false);
		hub.offer = Add<GUIScreen_HubOffer>("Offer", false);
		hub.shop = Add<GUIScreen_HubShop>("Shop", false);
		hub.missions = Add<GUIScreen_HubMainMissions>("Missions", false);
		hub.events = Add<GUIScreen_HubEventMissions>("Events", false);
		hub.support = Add<GUIScreen_HubSupport>("Support", false);
		var coinCount = Add<GUIPiece_HubCoinCount>("CoinCount", false);
		// The counter's label is the one ShowCoinIncrease writes; the hub keeps it so the count
		// can be read.
		hub.coinLabel = coinCount.label = coinCount.gameObject.AddComponent<UILabel>();
		string[] spots = { "shop", "map", "events", "support" };
		for (int i = 0; i < spots.Length; i++)
		{
			// Spots for TransitionTo, which finds them by name; spot i stands at x = 10·(i+1), so
			// shop is at (10, 2, 0) and support at (40, 2, 0).
			new GameObject(spots[i]).transform.position = new Vector3(10 * (i + 1), 2, 0);
		}

		hub.mission = ScriptableObject.CreateInstance<Mission>();
		hub.mission.name = "mission_first_race";
		hub.mission.iconName = "icon_first_race";
		// A new mission makes NextNewMission return it, so the notification has something to show.
		hub.mission.isNew = true;
		var missionManager = Add<MissionManager>("MissionManager");
		missionManager.missions.Add(hub.mission);
		missionManager.Events.Add(new MissionEvent { Id = "winter_cup" });
		hub.hat = ScriptableObject.CreateInstance<Item>();
		hub.hat.name = "hat";
		hub.hat.selectSound = new AudioClip { name = "hat_select" };
		Add<ItemManager>("ItemManager").items.Add(hub.hat);
		var sound = Add<SoundManager>("SoundManager");
		// One AudioSource for each SoundGroup, and UI, at index 0, is the only group.
		sound.sources = new[] { sound.gameObject.AddComponent<AudioSource>() };
		Add<SaveGameManager>("SaveGameManager");
		Add<SerialisationManager>("SerialisationManager");

		// The panel starts inactive, so a shown notification can be seen as its activeSelf turning
		// true.
		var panel = Add<GUITransition>("NotificationPanel", false);
		hub.notification = Add<GUITitleNotification_Item>("TitleNotification", false);
		hub.notification.transition = panel;
		hub.notification.itemSprite = panel.gameObject.AddComponent<UISprite>();

		// The model comes before the camera, so the camera reads the model's look target in the same frame.
		hub.makeup = Add<ModelMakeup>("Model", false);
		hub.makeup.gameObject.AddComponent<ModelLookTarget>();
		hub.makeup.renderers = new[] { Add<Renderer>("Body") };
		hub.makeup.variants = new[] { Variant("plain"), Variant("party") };
		// Activated only after the renderers and variants are set, so its Awake and OnEnable run
		// with them in place.
		hub.makeup.gameObject.SetActive(true);
		hub.camera = Add<MainCamera>("MainCamera");
		return hub;
	}

	/// <summary>
	/// A crate with a sibling and a field of each kind, references to the scene's shop and hat among them.
	/// </summary>
	public Crate AddCrate()
	{
		Crate crate = Add<Crate>("Crate");
		crate.gameObject.AddComponent<CrateLid>().sticker = "fragile";
		crate.coins = 3;
		crate.weight = 2.5f;
		crate.open = true;
		crate.label = "gifts";
		crate.colour = Colour.Green;
		crate.sizes = new[] { 1, 2 };
		crate.tags = new List<string> { "winter" };
		// Target returns the struct by value, so the crate keeps the camera's target as it is at
		// this moment.
		crate.view = camera.Target;
		crate.cup = new MissionEvent { Id = "winter_cup" };
		crate.shop = shop;
		crate.prize = hat;
		return crate;
	}

	public static T Add<T>(string name, bool active = true) where T : Component
	{
		var gameObject = new GameObject(name);
		// The active state is set before the component is added, so a component on an inactive
		// object gets no Awake or OnEnable until SetActive(true).
		gameObject.SetActive(active);
		return gameObject.AddComponent<T>();
	}

	static ModelMakeup.Variant Variant(string name)
	{
		return new ModelMakeup.Variant
		{
			name = name,
			objects = new[] { new GameObject(name + "_hat") },
			materials = new[] { new Material { name = name + "_skin" } },
		};
	}

	/// <summary>
	/// A Serialise tree as a JSON reader gives it back: numbers as double.
	/// </summary>
	public static object ReadJson(string json)
	{
		return Read(JsonDocument.Parse(json).RootElement);
	}

	static object Read(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				var hashtable = new Hashtable();
				foreach (var property in element.EnumerateObject())
				{
					hashtable[property.Name] = Read(property.Value);
				}
				return hashtable;
			case JsonValueKind.Array:
				return new ArrayList(element.EnumerateArray().Select(Read).ToArray());
			case JsonValueKind.Number:
				// Every number comes back as double, for example the coins 3 as 3.0, so
				// Deserialise has to convert.
				return element.GetDouble();
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Null:
				return null;
		}
		// For parsed JSON, only True and False are left by this point.
		return element.GetBoolean();
	}
}

static class Program
{
	static void Say(string format, params object[] args)
	{
		// The args are formatted into format by Console.WriteLine; the two spaces indent each line
		// under its heading.
		Console.WriteLine("  " + format, args);
	}

	static string Top()
	{
		// The implicit bool on Object makes a null top screen print as none.
		return GUIScreenManager.TopScreen ? GUIScreenManager.TopScreen.name : "none";
	}

	static void Main()
	{
		Hub hub = Hub.Build();
		// One frame before any screen opens, so the camera's LateUpdate has run once.
		Engine.Frame(0.1f);
		Console.WriteLine("save file: {0}/save.json", Application.persistentDataPath);

		Console.WriteLine("1. Hub offer");
		// AdManager.ShowAd calls back at once with false, so the offer's handling of a finished ad
		// runs inside this call.
		hub.offer.ShowForZone("hub_offer");
		Say("ShowForZone(\"hub_offer\"): top screen {0}, ad asked for: {1}, camera at {2}", Top(), AdManager.LastRequest, hub.camera.transform.position);
		for (int frame = 1; frame <= 3; frame++)
		{
			Engine.Press(KeyCode.Escape);
			// Time scale 0 makes deltaTime 0 while unscaledDeltaTime is 0.2; Frame clears pressed
			// keys after each frame, hence a Press every time.
			Engine.Frame(0.2f, 0f);
			Say("back key, paused frame of 0.2 s unscaled: top screen {0}, camera at {1}", Top(), hub.camera.transform.position);
		}

		Console.WriteLine("2. New-item title notification");
		hub.mission.isNew = false;
		// The notification checks ShouldShow only in OnEnable, so it is deactivated and activated
		// again once isNew is set back to true.
		hub.notification.gameObject.SetActive(true);
		Say("nothing new: shown {0}", hub.notification.transition.gameObject.activeSelf);
		hub.notification.gameObject.SetActive(false);
		hub.mission.isNew = true;
		hub.notification.gameObject.SetActive(true);
		Say("new mission: shown {0}, sprite {1}", hub.notification.transition.gameObject.activeSelf, hub.notification.itemSprite.spriteName);
		// SendMessage reaches the private OnClick through reflection.
		hub.notification.gameObject.SendMessage("OnClick");
		Say("tap: top screen {0}, selected {1}", Top(), hub.missions.SelectedMission.name);

		Console.WriteLine("3. Model look target");
		hub.makeup.transform.position = new Vector3(1, 1, 5);
		// The camera's lookAt changes only when ModelLookAtUpdated is raised, so it is read after
		// the frame.
		Engine.Frame(0.1f);
		Say("model at {0}: camera at {1}, looking at {2}", hub.makeup.transform.position, hub.camera.transform.position, hub.camera.Target.lookAt);

		Console.WriteLine("4. Model makeup");
		// Static fields: they stay set for the rest of this run.
		ModelMakeup.Enabled = m => Say("Enabled raised, variant {0}", m.CurrentVariantName);
		ModelMakeup.Disabled = m => Say("Disabled raised");
		foreach (string variant in new[] { "party", "unknown" })
		{
			// unknown names no variant; the test expects it to hide every variant's objects and to
			// keep the last material.
			hub.makeup.SetVariant(variant);
			Say("SetVariant(\"{0}\"): variant {1}, showing [{2}], material {3}", variant, hub.makeup.CurrentVariantName,
				string.Join(", ", hub.makeup.variants.SelectMany(v => v.objects).Where(o => o.activeSelf).Select(o => o.name)),
				hub.makeup.renderers[0].material.name);
		}
		// Off then on sends OnDisable then OnEnable, which raises Disabled and then Enabled.
		hub.makeup.gameObject.SetActive(false);
		hub.makeup.gameObject.SetActive(true);

		Console.WriteLine("5. Online news links");
		// Port 0 lets the system pick a free port. The listener never accepts, so the web request
		// gets no reply until Stop.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		var news = new OnlineNewsItem("Winter news", new Dictionary<string, string>
		{
			{ "Winter cup", "event://winter_cup" },
			{ "Free coins", "gift://winter_coins/coins/100" },
			{ "Free tokens", "gift://winter_tokens/tokens/5" },
			{ "Free hat", "gift://winter_hat/hat/1" },
			{ "Hat", "shop://hat" },
			{ "Reply", "support://ticket_42" },
			{ "Website", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/news" },
			{ "Broken gift", "gift://winter_broken/coins/none" },
		});
		// The broken gift's count is not a number, so no link is made for it.
		Say("8 links asked for, {0} made: {1}", news.Links.Count, string.Join(", ", news.Links.Select(l => l.name)));
		foreach (OnlineNewsLink link in news.Links)
		{
			Say("{0}: {1}, can open {2}", link.name, link.Text, link.CanOpen);
			if (link.CanOpen)
			{
				link.Open();
				Say("  opened: top screen {0}, event {1}, shop item {2}, ticket {3} \"{4}\", coin counter {5}, tokens {6}, hats {7}, web page {8}",
					Top(), hub.events.SelectedEventId, hub.shop.SelectedItem ? hub.shop.SelectedItem.name : null, hub.support.TicketId, hub.support.Title,
					hub.coinLabel.text, SaveGameManager.Current.Tokens, SaveGameManager.Current.Items.GetValueOrDefault("hat"), Application.LastOpenedURL);
				Say("  now: {0}, can open {1}", link.Text, link.CanOpen);
			}
		}
		listener.Stop();
		OnlineNewsLink website = news.Links.Last();
		// SpinUntil gives up after 5000 ms, so the line below may still print false.
		SpinWait.SpinUntil(() => website.CanOpen, 5000);
		Say("the website's request ended: can open {0}", website.CanOpen);

		Console.WriteLine("6. Serialisation");
		Crate crate = hub.AddCrate();
		// Serialise gives a tree of Hashtable and ArrayList, which JsonSerializer writes as
		// objects and arrays.
		string json = JsonSerializer.Serialize(SerialisationUtils.Serialise(crate));
		Say("Serialise: {0}", json);
		var parent = new GameObject("Props").transform;
		var copy = (Crate)SerialisationUtils.Deserialise(typeof(Crate), Hub.ReadJson(json), parent);
		Say("Deserialise: a {0} on \"{1}\" (active {2}, under {3}), in scene {4}", copy.GetType().Name, copy.name, copy.gameObject.activeSelf, copy.transform.parent.name, copy.IsInScene);
		Say("  its fields: {0}", JsonSerializer.Serialize(SerialisationUtils.Serialise(copy)));
		// The references come back as the scene's own objects, found by name.
		Say("  its shop is the scene's: {0}, its prize is the hat: {1}", copy.shop == hub.shop, copy.prize == hub.hat);
		copy.gameObject.SetActive(true);
		// IsInScene is false while the copy's object is inactive, and true once it is active.
		Say("activated: in scene {0}", copy.IsInScene);
	}
}
