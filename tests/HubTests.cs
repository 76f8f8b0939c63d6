/*
 * Xunit tests that build the hub scene for each test and drive it with Engine.Frame, Engine.Press,
 * SetActive and SendMessage, checking the screen stack, the camera, the title notification, the
 * model's variants, news links, the save and serialisation. The constructor deletes save.json
 * before Hub.Build, because SaveGameManager reads that file in its Awake and grants from an
 * earlier test would carry over. Static state is shared by the whole process: the scene list,
 * pressed keys and ModelMakeup's callbacks. Results that the camera or the stack produce in Update
 * or LateUpdate are checked only after a frame has run.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in and the save are one per process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the hub scene as the example does, from a cleared scene and an empty save.
/// </summary>
public class HubTests
{
	readonly Hub hub;

	public HubTests()
	{
		// The delete has to come first, since Build creates SaveGameManager active, and its Awake
		// reads the file at once.
		File.Delete(Path.Combine(Application.persistentDataPath, "save.json"));
		hub = Hub.Build();
	}

	static OnlineNewsLink Link(string url, string name = "Link")
	{
		// SingleOrDefault gives null when the pair makes no link, which is what
		// NewsLinks_BadLinksAreNotMade asserts.
		return new OnlineNewsItem("News", new Dictionary<string, string> { { name, url } }).Links.SingleOrDefault();
	}

	[Fact]
	public void Offer_OpensForTheZoneAndClosesOnceTheDelayHasRunOutInUnscaledTime()
	{
		hub.offer.ShowForZone("zone_1");
		Assert.Same(hub.offer, GUIScreenManager.TopScreen);
		Assert.Equal("Offer zone_1", AdManager.LastRequest);
		// Time scale 0 makes every scaled delta 0, so the close can only be timed in unscaled
		// time: still open after 0.3 s and closed after 0.6 s in all.
		Engine.Frame(0.3f, 0f);
		Assert.Same(hub.offer, GUIScreenManager.TopScreen);
		Engine.Frame(0.3f, 0f);
		Assert.Null(GUIScreenManager.TopScreen);
	}

	[Fact]
	public void Offer_BackKeyAndNoDelayLeaveItOpenWithTheShopsView()
	{
		hub.offer.offerFinishedCloseDelay = 0f;
		hub.offer.ShowForZone("zone_1");
		Engine.Frame(0.1f);
		// The view is taken after one frame, once the offer is on top and the camera stands at the
		// shop's spot.
		CameraTarget view = hub.camera.Target;
		hub.makeup.transform.position = new Vector3(7, 0, 7);
		Engine.Press(KeyCode.Escape);
		// Back key and a 10 s scaled frame, with the model moved since the view was taken; the
		// camera's target must still equal that view.
		Engine.Frame(10f);
		Assert.Same(hub.offer, GUIScreenManager.TopScreen);
		Assert.Equal(view, hub.camera.Target);
		Assert.Equal(GameObject.Find("shop").transform.position, hub.camera.transform.position);
	}

	[Fact]
	public void Screens_BackKeyClosesAScreenThatAllowsIt()
	{
		// The shop keeps GUIScreen.OnBack's true, so the back key pops it, and OnClosing
		// deactivates its object.
		GUIScreen.Get<GUIScreen_HubScreenTransition>().TransitionTo(hub.shop, "shop", false, false);
		Engine.Press(KeyCode.Escape);
		Engine.Frame(0.1f);
		Assert.Null(GUIScreenManager.TopScreen);
		Assert.False(hub.shop.gameObject.activeSelf);
	}

	[Fact]
	public void Notification_ShowsTheNewMissionAndTheTapOpensIt()
	{
		// Activating the notification runs its OnEnable, with the built mission still marked new.
		hub.notification.gameObject.SetActive(true);
		Assert.True(hub.notification.transition.gameObject.activeSelf);
		Assert.Equal("icon_first_race", hub.notification.itemSprite.spriteName);
		// SendMessage reaches the private OnClick through reflection.
		hub.notification.gameObject.SendMessage("OnClick");
		Assert.Same(hub.missions, GUIScreenManager.TopScreen);
		Assert.Same(hub.mission, hub.missions.SelectedMission);
	}

	[Fact]
	public void Notification_WithNothingNewStaysHidden()
	{
		hub.mission.isNew = false;
		hub.notification.gameObject.SetActive(true);
		Assert.False(hub.notification.transition.gameObject.activeSelf);
	}

	[Fact]
	public void LookTarget_CameraLooksAtTheModelAfterTheFrame()
	{
		hub.makeup.transform.position = new Vector3(1, 2, 3);
		// The look target is read in the frame, so the camera's lookAt is checked only after it.
		Engine.Frame(0.1f);
		Assert.Equal(new Vector3(1, 2, 3), hub.camera.Target.lookAt);
	}

	[Fact]
	public void Makeup_SetVariantShowsItsObjectsAndMaterials()
	{
		hub.makeup.SetVariant("party");
		Assert.Equal("party", hub.makeup.CurrentVariantName);
		Assert.True(hub.makeup.variants[1].objects[0].activeSelf);
		Assert.False(hub.makeup.variants[0].objects[0].activeSelf);
		// The renderer must hold the very Material of the variant, not one with the same name.
		Assert.Same(hub.makeup.variants[1].materials[0], hub.makeup.renderers[0].material);
	}

	[Fact]
	public void Makeup_UnknownNameHidesAllAndEnablingResetsWithEvents()
	{
		var raised = new List<string>();
		// These are static fields; they are set back to null below, so that later tests do not
		// raise them.
		ModelMakeup.Enabled = m => raised.Add("Enabled " + m.CurrentVariantName);
		ModelMakeup.Disabled = m => raised.Add("Disabled");
		hub.makeup.SetVariant("party");
		hub.makeup.SetVariant("unknown");
		Assert.Equal("unknown", hub.makeup.CurrentVariantName);
		Assert.All(hub.makeup.variants, v => Assert.False(v.objects[0].activeSelf));
		Assert.Same(hub.makeup.variants[1].materials[0], hub.makeup.renderers[0].material);
		hub.makeup.gameObject.SetActive(false);
		hub.makeup.gameObject.SetActive(true);
		ModelMakeup.Enabled = ModelMakeup.Disabled = null;
		// SetActive(false) raises Disabled, and SetActive(true) raises Enabled with the variant
		// back at the first one, plain.
		Assert.Equal(new[] { "Disabled", "Enabled plain" }, raised);
		Assert.True(hub.makeup.variants[0].objects[0].activeSelf);
	}

	[Fact]
	public void NewsLinks_CoinGiftIsGrantedShownAndSavedAndStartsClaimedInANewGame()
	{
		// news_1 is the transaction id, coins the kind and 100 the count; the token and item test
		// reads such ids back with HasTransaction.
		OnlineNewsLink link = Link("gift://news_1/coins/100");
		Assert.True(link.CanOpen);
		link.Open();
		Assert.Equal(100, SaveGameManager.Current.Coins);
		Assert.Equal("100", hub.coinLabel.text);
		Assert.False(link.CanOpen);
		Assert.Equal("NEWS_BUTTON_GIFT_CLAIMED", link.Text);

		// Build again without deleting the file: the 100 coins can only come from the save.json
		// that Awake reads back.
		Hub.Build();
		Assert.Equal(100, SaveGameManager.Current.Coins);
		// A new link with the same transaction id is still made, but it cannot open.
		Assert.False(Link("gift://news_1/coins/100").CanOpen);
	}

	[Theory]
	[InlineData("event://winter_cup", typeof(OnlineNewsLink_Event))]
	[InlineData("gift://news_1/tokens/5", typeof(OnlineNewsLink_Gift))]
	[InlineData("shop://hat", typeof(OnlineNewsLink_Shop))]
	[InlineData("support://ticket_1", typeof(OnlineNewsLink_Support))]
	[InlineData("https://localhost/", typeof(OnlineNewsLink_URL))]
	public void NewsLinks_EachPrefixMakesItsKind(string url, System.Type kind)
	{
		// The prefix before :// picks the kind; an https address makes a URL link too.
		Assert.IsType(kind, Link(url));
	}

	[Theory]
	[InlineData("", "shop://hat")]
	[InlineData("Link", null)]
	[InlineData("Link", "gift://news_1/coins/0")]
	[InlineData("Link", "gift://news_1/coins/many")]
	[InlineData("Link", "gift://news_1/coins")]
	[InlineData("Link", "shop://no_such_item")]
	[InlineData("Link", "event://no_such_event")]
	public void NewsLinks_BadLinksAreNotMade(string name, string url)
	{
		// An empty name, a null url, a count of 0, a count that is not a number or missing, an
		// unknown item and an unknown event each give no link.
		Assert.Null(Link(url, name));
	}

	[Fact]
	public void NewsLinks_TokenAndItemGiftsAreGranted()
	{
		Link("gift://news_1/tokens/5").Open();
		Link("gift://news_2/hat/2").Open();
		Assert.Equal(5, SaveGameManager.Current.Tokens);
		Assert.Equal(2, SaveGameManager.Current.Items["hat"]);
		Assert.True(SaveGameManager.HasTransaction("news_1") && SaveGameManager.HasTransaction("news_2"));
		// The item gift also opens the shop with that item selected.
		Assert.Same(hub.shop, GUIScreenManager.TopScreen);
		Assert.Same(hub.hat, hub.shop.SelectedItem);
	}

	[Fact]
	public void NewsLinks_EventAndSupportOpenTheirScreens()
	{
		Link("event://winter_cup").Open();
		Assert.Same(hub.events, GUIScreenManager.TopScreen);
		Assert.Equal("winter_cup", hub.events.SelectedEventId);
		Link("support://ticket_1").Open();
		Assert.Same(hub.support, GUIScreenManager.TopScreen);
		Assert.Equal("ticket_1", hub.support.TicketId);
		// The ticket's title is the news item's title, which Link sets to News.
		Assert.Equal("News", hub.support.Title);
	}

	[Fact]
	public void NewsLinks_WebLinkOpensThePageAndCannotOpenAgainWhileItsRequestIsUnderWay()
	{
		// Port 0 lets the system pick a free port. The listener never accepts, so the GET gets no
		// reply while it runs.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
		OnlineNewsLink link = Link(url);
		link.Open();
		Assert.Equal(url, Application.LastOpenedURL);
		// The link cannot open again while its request is under way.
		Assert.False(link.CanOpen);
		listener.Stop();
		// SpinUntil returns false after 5000 ms; it is true once Stop ends the connection and the
		// request completes.
		Assert.True(SpinWait.SpinUntil(() => link.CanOpen, 5000));
	}

	[Fact]
	public void Serialisation_ComponentComesBackFromJsonOnANewInactiveObject()
	{
		Crate crate = hub.AddCrate();
		string json = JsonSerializer.Serialize(SerialisationUtils.Serialise(crate));
		Transform parent = new GameObject("Props").transform;

		// ReadJson gives numbers as double, so Deserialise must convert them back to the fields'
		// types.
		var copy = (Crate)SerialisationUtils.Deserialise(typeof(Crate), Hub.ReadJson(json), parent);

		Assert.NotSame(crate, copy);
		Assert.Equal("Crate", copy.name);
		Assert.False(copy.gameObject.activeSelf);
		Assert.Same(parent, copy.transform.parent);
		// Serialising the copy gives the same JSON, so every field survives the round trip through
		// doubles and strings.
		Assert.Equal(json, JsonSerializer.Serialize(SerialisationUtils.Serialise(copy)));
		Assert.Equal("fragile", copy.gameObject.GetComponents<CrateLid>().Single().sticker);
		Assert.Same(hub.shop, copy.shop);
		Assert.Same(hub.hat, copy.prize);
		Assert.False(copy.IsInScene);
		copy.gameObject.SetActive(true);
		Assert.True(copy.IsInScene);
	}

	[Fact]
	public void Serialise_WritesEachKindAsATreeUpToTheDepthLimit()
	{
		hub.camera.MoveTo(new Vector3(1, 2, 3));
		// The camera was moved first, so the crate's view copies position (1, 2, 3), and y is
		// written as the float 2.
		var tree = (Hashtable)SerialisationUtils.Serialise(hub.AddCrate());
		Assert.Equal("Green", tree["colour"]);
		Assert.IsType<ArrayList>(tree["tags"]);
		Assert.Equal(2f, ((Hashtable)((Hashtable)tree["view"])["position"])["y"]);
		Assert.Equal("winter_cup", ((Hashtable)tree["cup"])["Id"]);
		// A scene object is written as a _ref by its name, not as its fields.
		Assert.Equal("hat", ((Hashtable)tree["prize"])["_ref"]);
		Assert.Equal("CrateLid", ((Hashtable)((ArrayList)tree["_siblings"])[0])["_type"]);
		Assert.Equal(1, SerialisationUtils.Serialise(1, 8));
		// The second argument is the depth: at 8 the value is still written, and at 9 it comes
		// back as null.
		Assert.Null(SerialisationUtils.Serialise(1, 9));
	}

	[Fact]
	public void Deserialise_ReadsNumbersFromStringsBadOnesAsZeroNullListsAndNoSiblings()
	{
		Crate crate = hub.AddCrate();
		crate.sizes = null;
		crate.tags = null;
		var tree = (Hashtable)Hub.ReadJson(JsonSerializer.Serialize(SerialisationUtils.Serialise(crate)));
		// Without _siblings no CrateLid is added back.
		tree.Remove("_siblings");
		tree["weight"] = "2.5";
		tree["coins"] = "many";
		tree["open"] = "true";
		// No parent is given here.
		var copy = (Crate)SerialisationUtils.Deserialise(typeof(Crate), tree);
		Assert.Equal(2.5f, copy.weight);
		Assert.Equal(0, copy.coins);
		Assert.True(copy.open);
		Assert.Null(copy.sizes);
		Assert.Null(copy.tags);
		// Transform is not a MonoBehaviour, so the single behaviour is the Crate itself.
		Assert.Single(copy.gameObject.GetComponents<MonoBehaviour>());
	}

	[Fact]
	public void SerialisationManager_KeepsNoDuplicateAndFindsByName()
	{
		var manager = Singleton<SerialisationManager>.Instance;
		Assert.Equal("hat", manager.AddReference(hub.hat));
		// Adding the hat a second time adds no new entry, so the hat and the shop make a count of
		// 2.
		manager.AddReference(hub.hat);
		manager.AddReference(hub.shop);
		Assert.Equal(2, manager.References.Count);
		// Found by the object's name, which for a component is its GameObject's name.
		Assert.Same(hub.shop, manager.GetReference("Shop"));
	}
}
