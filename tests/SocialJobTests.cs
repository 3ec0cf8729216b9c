/*
 * Tests of the social and settings jobs, driving the game through the Game harness and advancing
 * it with EngineLoop.Run or EngineLoop.Frame before asserting. Most tests start a new run and
 * build the map scene through a callback that attaches the settings panel and the prefabs it needs
 * (MapScene, AddFriendPrefabs). Tests that talk to servers start a local stats server and a local
 * backend on free ports, route the game's host names to them with Hosts, seed or read the backend
 * over HTTP with Post and Load, and wait in wall time with RunUntil. Tests that span two runs keep
 * the folder from NewRun, call PlayerPrefs.Save and then Game.Restart, so saved settings carry
 * into the next start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs of group D: sound and notification settings, Facebook login and social requests, the
/// settings panel, rate us, the background posts and the developer tools.
/// </summary>
public class SocialJobTests : IDisposable
{
	public void Dispose()
	{
		// xUnit disposes each test's instance after the test, so resetting here stops a test that
		// chose a debug level from making later tests load debug levels too.
		DebugLevelButton.levelNumber = 0;
	}

	// What the level-map scene holds beside the harness's views: the settings side panel with the
	// prefabs it instantiates.
	private static SettingsView MapScene(GameObject canvas)
	{
		// The panel goes on the harness's canvas, and its camera is looked up as a sibling of that
		// canvas, under the same parent.
		SettingsView settings = Game.Add<SettingsView>(canvas);
		settings.mapCamera = canvas.transform.parent.Find("Main Camera").GetComponent<MapCamera>();
		// The navigation area gets a ScrollRect, which the panel's island navigation scrolls.
		settings.gNavigation.AddComponent<ScrollRect>();

		// The marker object is left inactive so it serves only as a template and does not run as a
		// live scene object; the panel instantiates copies of it.
		GameObject marker = new GameObject("player-side-marker");
		marker.SetActive(false);
		PlayerSideMarker sideMarker = marker.AddComponent<PlayerSideMarker>();
		sideMarker.image = Game.Add<Image>(marker, "Image");
		Game.Fill(sideMarker);
		settings.prefabPlayerMarker = marker;

		GameObject island = new GameObject("navigation-island");
		island.SetActive(false);
		NavigationIslandView islandView = island.AddComponent<NavigationIslandView>();
		// Ten empty sprite slots are enough for the island view to index without running past the
		// array.
		islandView.sprIslands = new Sprite[10];
		Game.Fill(islandView);
		settings.prefabNavigationIslandView = island;

		// Inbox messages are built from this prefab, which the request tests later find under the
		// panel's message content.
		settings.prefabMessage = Game.Prefab("test/facebook-app-request", typeof(FacebookFriendAppRequestView));
		return settings;
	}

	// The two servers' host names pointed at their stand-ins on this machine.
	private static void Hosts(StatsServerStandIn stats, BackendServerStandIn backend)
	{
		// Each entry has the form host:port=address:port and entries are joined by ';', so both of
		// the game's servers resolve to the local servers on their free ports.
		Environment.SetEnvironmentVariable("MATCHGAME_HOSTS", "stats.example:60000=127.0.0.1:" + stats.Port
			+ ";stats-server.example:13889=127.0.0.1:" + backend.Port);
	}

	// A form posted to the backend as the game on another device posts it (pairs of name and value).
	private static void Post(BackendServerStandIn backend, string handle, params object[] fields)
	{
		// Later pairs with the same name overwrite earlier ones.
		var form = new Dictionary<string, string>();
		// Fields must come in pairs of name and value; an odd count throws when the last name has
		// no value.
		for (int i = 0; i < fields.Length; i += 2)
		{
			form[(string)fields[i]] = fields[i + 1].ToString();
		}
		using (var client = new System.Net.Http.HttpClient())
		{
			// Blocking on Result keeps the post finished before the test goes on, and
			// EnsureSuccessStatusCode throws, failing the test, on any non-success answer.
			client.PostAsync("http://127.0.0.1:" + backend.Port + "/" + handle + "/", new System.Net.Http.FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
		}
	}

	// The backend's answer to a load handle, read as the game reads it.
	private static string Load(BackendServerStandIn backend, string handle, string query)
	{
		using (var client = new System.Net.Http.HttpClient())
		{
			// The query is appended raw after '?', so callers pass it already in name=value form;
			// a non-success answer throws here.
			return client.GetStringAsync("http://127.0.0.1:" + backend.Port + "/" + handle + "/?" + query).Result;
		}
	}

	// What the map scene and its prefabs hold for friends: the island's friend marker, and the level
	// detail popup with its friends' score section and score card.
	private static void AddFriendPrefabs(GameObject canvas)
	{
		GameObject friendMarker = Game.Prefab("test/player-friend-marker", typeof(PlayerFriendMarker));
		// The island map view is a sibling of the canvas, under the same parent, so it is reached
		// through the canvas's parent.
		canvas.transform.parent.Find("IslandMapView").GetComponent<IslandMapView>().prefabPlayerFriendMarker = friendMarker;

		GameObject detail = Game.Prefab("prefab/popups/LEVEL_DETAIL", typeof(LevelDetailView));
		LevelDetailView detailView = detail.GetComponent<LevelDetailView>();
		// An empty booster array lets the detail popup open without booster buttons.
		Game.SetField(detailView, "boosterButtonViews", new BoosterButtonView[0]);
		detailView.friendScoreSectionView = Game.Leaderboard(detail);
	}

	// Runs frames until the condition holds: the servers answer on their own threads, so this waits
	// for them in wall time (at most 10 s).
	private static void RunUntil(Func<bool> done)
	{
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		while (!done())
		{
			// The limit is checked before each frame, so a condition that never holds fails the
			// test after ten seconds instead of hanging it.
			Assert.True(watch.Elapsed.TotalSeconds < 10, "The servers did not answer in time.");
			EngineLoop.Frame(1f / 30f);
			// The short sleep gives the server threads time to run between frames, since the
			// frames alone take almost no wall time.
			System.Threading.Thread.Sleep(1);
		}
	}

	// The lines the program logs while the action runs (Application.OpenURL logs the address).
	private static string Logged(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		// Everything written to the console during the action goes into the buffer.
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			// The console is restored in finally, so an action that throws does not leave later
			// output captured.
			Console.SetOut(console);
		}
		return log.ToString();
	}

	[Fact]
	public void SoundAndMusicTogglesMuteBothChannelsIntoANewRun()
	{
		// The returned folder is kept so that Game.Restart can start the second run on the same
		// saved data.
		string folder = Game.NewRun();
		SettingsView settings = null;
		Game.StartMap(canvas => settings = MapScene(canvas));
		EngineLoop.Run(1f);
		settings.OnSettingsClicked();
		EngineLoop.Run(1f);
		// In a new run both toggles start off; turned on, they mute their channel and their labels
		// read "Off".
		Assert.False(settings.toggleSFX.isOn);
		settings.toggleSFX.isOn = true;
		settings.OnSFXButtonToggled();
		settings.toggleBGM.isOn = true;
		settings.OnBGMButtonToggled();
		Assert.Equal("Off", settings.txtSFX.text);
		Assert.Equal("Off", settings.txtBGM.text);
		Game.NoScriptErrors();

		// Preferences are flushed before the restart, otherwise the mute choice would not reach
		// the new run.
		PlayerPrefs.Save();
		Game.Restart(folder);
		AudioSource music = null;
		LevelMapRoot map = Game.StartMap(canvas =>
		{
			settings = MapScene(canvas);
			music = Game.Add<AudioSource>(canvas, "map music");
			// AudioBGM on the map's music source is what applies the saved music setting, so the
			// source is muted once the map starts.
			music.gameObject.AddComponent<AudioBGM>();
		});
		EngineLoop.Run(1f);
		Assert.True(music.mute);
		settings.OnSettingsClicked();
		Assert.True(settings.toggleSFX.isOn);
		Assert.True(settings.toggleBGM.isOn);

		GameMenuView menu = null;
		Game.StartLevel(map, 1, canvas => menu = Game.Add<GameMenuView>(canvas));
		EngineLoop.Run(1f);
		Assert.True(menu.toggleSFX.isOn);
		Assert.True(menu.toggleBGM.isOn);
		menu.toggleSFX.isOn = false;
		menu.OnSFXButtonToggled();
		menu.toggleBGM.isOn = false;
		menu.OnBGMButtonToggled();
		// Switching both toggles off in the level's game menu unmutes the map's music source and
		// clears the static sound-effect mute flag, so the settings are shared across scenes.
		Assert.False(music.mute);
		Assert.False(AudioSFX.muted);
		Game.NoScriptErrors();
	}

	[Fact]
	public void NotificationsSwitchedOnAreScheduledOnPauseAndCancelledOnResume()
	{
		Game.NewRun();
		SettingsView settings = null;
		MapMenuView menu = null;
		LevelMapRoot map = Game.StartMap(canvas =>
		{
			settings = MapScene(canvas);
			menu = canvas.transform.Find("MapMenuView").GetComponent<MapMenuView>();
			menu.gLocalNotificationView.AddComponent<LocalNotificationView>();
		});
		EngineLoop.Run(1f);
		IPlayer player = Game.Get<IPlayer>(map);
		player.Life = 3;
		player.LastDailyBonusTime = DateTime.Now.AddHours(-6);
		// With the notification switch off, the notification view stays hidden and pausing
		// schedules nothing.
		Assert.False(menu.gLocalNotificationView.activeSelf);
		EngineLoop.SetApplicationPaused(true);
		// Nothing is scheduled here even though lives are not full and the bonus is not yet ready.
		Assert.Empty(NotificationManager.Scheduled);
		EngineLoop.SetApplicationPaused(false);

		settings.OnSettingsClicked();
		settings.toggleNoti.isOn = true;
		settings.OnNotificationsToggled();
		Assert.True(SettingsView.GetNotiSwitch());
		Assert.True(menu.gLocalNotificationView.activeSelf);
		// A short run lets the toggled switch take effect before the pause.
		EngineLoop.Run(0.1f);
		EngineLoop.SetApplicationPaused(true);
		// Pausing with the switch on schedules two reminders, one for full lives and one for the
		// daily bonus, and resuming cancels both.
		Assert.Equal(2, NotificationManager.Scheduled.Count);
		NotificationManager.Notification lives = NotificationManager.Scheduled.Single(n => n.message.Contains("lives are full"));
		// Each range allows up to ten seconds of drift between the time values set above and the
		// moment the reminders are scheduled.
		Assert.InRange(lives.delay.TotalSeconds, 3590, 3600);
		NotificationManager.Notification bonus = NotificationManager.Scheduled.Single(n => n.message.Contains("Daily bonus"));
		Assert.InRange(bonus.delay.TotalSeconds, 43190, 43200);
		EngineLoop.SetApplicationPaused(false);
		Assert.Empty(NotificationManager.Scheduled);

		// Full lives and a bonus ready to spin need no reminder.
		player.Life = 5;
		// Five lives and a bonus last taken twenty hours ago are the case with nothing to remind
		// of, so pausing schedules nothing.
		player.LastDailyBonusTime = DateTime.Now.AddHours(-20);
		EngineLoop.SetApplicationPaused(true);
		Assert.Empty(NotificationManager.Scheduled);
		EngineLoop.SetApplicationPaused(false);

		// Once the switch is off again, even two lives, which are not full, schedule nothing on
		// pause.
		settings.toggleNoti.isOn = false;
		settings.OnNotificationsToggled();
		player.Life = 2;
		EngineLoop.SetApplicationPaused(true);
		Assert.Empty(NotificationManager.Scheduled);
		Assert.False(SettingsView.GetNotiSwitch());
		Game.NoScriptErrors();
	}

	[Fact]
	public void FacebookLoginShowsFriendsAndRestoresProgressAndLogoutRemovesThem()
	{
		Game.NewRun();
		using (StatsServerStandIn stats = new StatsServerStandIn(Game.FreePort()))
		using (BackendServerStandIn backend = new BackendServerStandIn(Game.FreePort()))
		{
			Hosts(stats, backend);
			// What the game saved for this account on another device, and a friend's score on level 26.
			string me = Utils.Md5Sum("100");
			// Twenty-five level scores of 1000 plus the level, so level 25 holds 1025, are stored
			// under the account's hashed id.
			for (int level = 1; level <= 25; level++)
			{
				Post(backend, "SaveLevelScore", "FBID", me, "LEVEL", level, "SCORE", 1000 + level, "STARS", 2);
			}
			string uid = Guid.NewGuid().ToString();
			Post(backend, "SaveSelfData", "FBID", me, "UID", uid, "GEMS", 77, "COINS", 5, "PRE_EXTRA_MOVE", 1, "PRE_STRIPE_BOMB", 0,
				"PRE_SUPER_COLOR", 0, "BOOSTER_FOX", 2, "BOOSTER_BIRD", 0, "BOOSTER_OCTOPUS", 0, "BOOSTER_SUPER_COLOR", 0,
				"HIGHEST_LEVEL", 25, "UNLOCKED_BIRDS", 0, "SAVED_TIME", DateTime.UtcNow.AddMinutes(-1).ToString("yyyy-MM-dd HH:mm:ss"));
			// The friend's backend entry is keyed by the hash of the friend's account id, as the
			// friend marker's id is checked against further down.
			Post(backend, "SaveLevelScore", "FBID", Utils.Md5Sum("200"), "LEVEL", 26, "SCORE", 4321, "STARS", 3);
			// The test account signs in as id "100" and has one friend, with id "200".
			FB.SetAccountForTest("100", "Ann", new[] { ("200", "Bob") });

			SettingsView settings = null;
			GameObject mapCanvas = null;
			LevelMapRoot map = Game.StartMap(canvas =>
			{
				mapCanvas = canvas;
				settings = MapScene(canvas);
				AddFriendPrefabs(canvas);
			});
			IPlayer player = Game.Get<IPlayer>(map);
			// Before login the device has a single score, on level 1.
			player.SetScore(LevelNumber.LEVEL_1, 500);
			EngineLoop.Run(1f);

			settings.OnFacebookButtonClicked();
			FacebookManager facebook = Game.Get<FacebookManager>(map);
			// Login answers arrive from the servers over several frames, so the test waits until
			// the gems, all 25 scores, the friend and the friend's level 26 score have all loaded.
			RunUntil(() => player.Gem == 77 && player.GetScoreList().Count == 25
				&& facebook.GetFacebookFriends().Count == 1 && facebook.GetFacebookFriends()[0].GetScore((LevelNumber)26) > 0);
			EngineLoop.Run(1f);
			Assert.Equal("100", FacebookManager.fbid);
			Assert.Equal("Ann", FacebookManager.fbname);
			Assert.NotNull(facebook.profilePicture);
			PlayerMarker playerMarker = map.GetComponentInChildren<PlayerMarker>();
			Assert.Same(facebook.profilePicture, playerMarker.srProfilePicture.sprite);
			// The settings panel's island navigation: the player's own marker and Bob's.
			Assert.Equal(2, settings.gNavigationContent.GetComponentsInChildren<PlayerSideMarker>(true).Length);
			Assert.Equal("Log out", settings.txtFBButton.text);
			// The device's single score has been replaced by the account's 25 saved scores.
			Assert.Equal(25, player.GetScoreList().Count);
			Assert.Equal(1025, player.GetScore((LevelNumber)25));
			Assert.Equal(77, player.Gem);
			// The user id saved under the account is taken over by the stats manager.
			Assert.Equal(uid, Game.Get<StatsManager>(map).getUserId());

			// Bob's highest level is 26, so his marker stands on level 27 of the second island.
			mapCanvas.transform.Find("MapMenuView").GetComponent<MapMenuView>().OnNextMapClicked();
			// Six seconds give the map time to move to the next island before markers are looked
			// up.
			EngineLoop.Run(6f);
			PlayerFriendMarker bob = Assert.Single(map.GetComponentsInChildren<PlayerFriendMarker>());
			Assert.Equal(Utils.Md5Sum("200"), bob.GetFacebookID());
			Assert.Equal(facebook.GetFacebookFriendByID("200").GetProfilePicture(), bob.srProfilePicture.sprite);
			Transform level27 = map.GetComponentsInChildren<LevelIconView>().Single(icon => icon.levelNumber == 27).transform;
			// The friend marker stands at the level 27 icon's position plus its offset, within 0.1
			// units.
			Assert.True(Vector3.Distance(level27.position + bob.offset, bob.transform.position) < 0.1f);

			// Clicking the level 26 icon opens its detail popup, whose friend card shows the
			// friend's name and score of 4321.
			map.GetComponentsInChildren<LevelIconView>().Single(icon => icon.levelNumber == 26).OnClick();
			EngineLoop.Run(1f);
			Assert.Contains(mapCanvas.GetComponentsInChildren<FriendScoreView>(), card => card.txtName.text == "Bob" && card.GetScore() == 4321);

			// A second click on the same button logs out.
			settings.OnFacebookButtonClicked();
			EngineLoop.Run(1f);
			Assert.False(FB.IsLoggedIn);
			Assert.Equal(string.Empty, FacebookManager.fbid);
			Assert.Empty(map.GetComponentsInChildren<PlayerFriendMarker>());
			Assert.Empty(facebook.GetFacebookFriends());
			// After logout only the player's own side marker remains, and the profile picture
			// falls back to the default.
			Assert.Single(settings.gNavigationContent.GetComponentsInChildren<PlayerSideMarker>(true));
			Assert.Same(playerMarker.defaultProfilePicture, playerMarker.srProfilePicture.sprite);
			Assert.Equal("Connect", settings.txtFBButton.text);
			Game.NoScriptErrors();
		}
	}

	[Fact]
	public void FacebookLoginWithoutAnAccountIsRefusedAndChangesNothing()
	{
		// No test account is set in this test, so the login attempt fails.
		Game.NewRun();
		SettingsView settings = null;
		MapMenuView menu = null;
		LevelMapRoot map = Game.StartMap(canvas =>
		{
			settings = MapScene(canvas);
			menu = canvas.transform.Find("MapMenuView").GetComponent<MapMenuView>();
			Game.Prefab("prefab/popups/LIFE_SHOP", typeof(LifeShopView));
		});
		IPlayer player = Game.Get<IPlayer>(map);
		player.SetScore(LevelNumber.LEVEL_1, 500);
		EngineLoop.Run(1f);
		int gems = player.Gem;

		settings.OnFacebookButtonClicked();
		// The loading shroud shows at once while the login is attempted and is gone a second
		// later.
		Assert.True(menu.gDataLoadingShroud.activeSelf);
		EngineLoop.Run(1f);
		Assert.False(menu.gDataLoadingShroud.activeSelf);
		Assert.True(settings.gFBButton.activeSelf);
		Assert.Equal("Connect", settings.txtFBButton.text);

		player.Life = 3;
		menu.OnLifeShopClicked();
		EngineLoop.Run(1f);
		LifeShopView shop = map.GetComponentInChildren<LifeShopView>();
		Assert.True(shop.gButtonConnect.activeSelf);
		shop.OnConnect();
		// The life shop's connect button hides during the attempt and returns after it fails, and
		// the ask button stays hidden because no one is logged in.
		Assert.False(shop.gButtonConnect.activeSelf);
		EngineLoop.Run(1f);
		Assert.True(shop.gButtonConnect.activeSelf);
		Assert.False(shop.gButtonAsk.activeSelf);

		Assert.False(FB.IsLoggedIn);
		Assert.False(Game.Get<FacebookManager>(map).IsLoggedIn());
		Assert.Null(Game.Get<FacebookManager>(map).profilePicture);
		// The failed login leaves the local score list and the gems as they were.
		Assert.Single(player.GetScoreList());
		Assert.Equal(gems, player.Gem);
		Game.NoScriptErrors();
	}

	[Fact]
	public void FacebookRequestsAskAndInviteAndTheInboxAnswersAndTakesLives()
	{
		Game.NewRun();
		FB.SetAccountForTest("100", "Ann", new[] { ("200", "Bob"), ("300", "Cy") },
			new[] { ("r1", "200", "askforlife"), ("r2", "300", "sendlife"), ("r3", "200", "sendlife") });
		SettingsView settings = null;
		MapMenuView menu = null;
		LevelMapRoot map = Game.StartMap(canvas =>
		{
			settings = MapScene(canvas);
			menu = canvas.transform.Find("MapMenuView").GetComponent<MapMenuView>();
			Game.Prefab("prefab/popups/LIFE_SHOP", typeof(LifeShopView));
		});
		IPlayer player = Game.Get<IPlayer>(map);
		player.SetScore(LevelNumber.LEVEL_1, 500);
		player.Life = 3;
		EngineLoop.Run(1f);
		settings.OnFacebookButtonClicked();
		EngineLoop.Run(1f);

		menu.OnLifeShopClicked();
		EngineLoop.Run(1f);
		LifeShopView shop = map.GetComponentInChildren<LifeShopView>();
		// Logged in, the life shop shows the ask button instead of the connect button.
		Assert.True(shop.gButtonAsk.activeSelf);
		shop.OnAskForLife();
		settings.FacebookInvite();
		// The ask is sent as the first app request, with data "askforlife" and addressed only to
		// app users; the invite that follows is the second, addressed only to non-users.
		Assert.Equal("askforlife", FB.SentAppRequests[0]["data"]);
		Assert.Equal(new object[] { "app_users" }, FB.SentAppRequests[0]["filters"]);
		Assert.Equal(new object[] { "app_non_users" }, FB.SentAppRequests[1]["filters"]);

		// The map reads the inbox each time it takes over (NextActionCommand).
		Game.Get<NextActionCommand>(map).Execute();
		EngineLoop.Run(1f);
		List<FacebookFriendAppRequestView> inbox = settings.gMessageContent.GetComponentsInChildren<FacebookFriendAppRequestView>().ToList();
		// The inbox views keep the order of the requests, and each text depends on the request
		// type and the sender's name.
		Assert.Equal(new[] { "r1", "r2", "r3" }, inbox.Select(view => view.GetRequestID()));
		Assert.Equal("Bob needs help!\nSend a free life!", inbox[0].textDescription.text);
		Assert.Equal("Cy sent you a life!", inbox[1].textDescription.text);
		Assert.True(settings.gMessageBadge.activeSelf);

		settings.OnMessageClicked();
		inbox[2].OnSelect();
		// Afterwards only r3 remains and life rises by one, from 3 to 4, so r3 is left out of the
		// accept: r1's ask is answered with a life sent to 200 and r2's gift adds one life.
		settings.FacebookAcceptAndSend();
		EngineLoop.Run(1f);
		Assert.Equal(4, player.Life);
		IDictionary<string, object> sent = FB.SentAppRequests.Last();
		Assert.Equal("sendlife", sent["data"]);
		Assert.Equal(new object[] { "200" }, sent["to"]);
		Assert.Equal(new[] { "r3" }, settings.gMessageContent.GetComponentsInChildren<FacebookFriendAppRequestView>().Select(view => view.GetRequestID()));
		// Reading the inbox again still shows a single request, so the accepted ones do not come
		// back.
		Game.Get<NextActionCommand>(map).Execute();
		EngineLoop.Run(1f);
		Assert.Single(settings.gMessageContent.GetComponentsInChildren<FacebookFriendAppRequestView>());

		// Logging out empties the inbox.
		settings.OnFacebookButtonClicked();
		EngineLoop.Run(1f);
		Assert.Empty(settings.gMessageContent.GetComponentsInChildren<FacebookFriendAppRequestView>());
		Assert.False(settings.gMessageBadge.activeSelf);
		Game.NoScriptErrors();
	}

	[Fact]
	public void AcceptingFriendsAsksSendsThemLivesAndDeletesTheAsksAlone()
	{
		Game.NewRun();
		FB.SetAccountForTest("100", "Ann", new[] { ("200", "Bob") }, new[] { ("r1", "200", "askforlife"), ("r2", "200", "sendlife") });
		SettingsView settings = null;
		LevelMapRoot map = Game.StartMap(canvas => settings = MapScene(canvas));
		EngineLoop.Run(1f);
		settings.OnFacebookButtonClicked();
		EngineLoop.Run(1f);
		FacebookManager facebook = Game.Get<FacebookManager>(map);
		// The requests are read into the manager before they are accepted.
		facebook.GetAppRequests();
		EngineLoop.Run(1f);

		// Accepting for friend 200 sends that friend a life as the last app request.
		facebook.AcceptRequestsAndSends(new List<string> { "200" });
		EngineLoop.Run(1f);
		Assert.Equal(new object[] { "200" }, FB.SentAppRequests.Last()["to"]);
		facebook.facebookAppRequests.Clear();
		facebook.GetAppRequests();
		EngineLoop.Run(1f);
		// Read again after clearing, only the gift r2 remains: the accept deleted the friend's ask
		// r1 and left the gift.
		Assert.Equal(new[] { "r2" }, facebook.facebookAppRequests.Select(request => request.GetRequestID()));
	}

	[Fact]
	public void SettingsPanelShowsVersionAndIdOpensAddressesAndConsentIsKeptAndHonoured()
	{
		string folder = Game.NewRun();
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		// A player in the EU, who is asked for consent.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			using (StatsServerStandIn stats = new StatsServerStandIn(Game.FreePort()))
			using (BackendServerStandIn backend = new BackendServerStandIn(Game.FreePort()))
			{
				Hosts(stats, backend);
				SettingsView settings = null;
				DataCollectingView consent = null;
				Action<GameObject> scene = canvas =>
				{
					settings = MapScene(canvas);
					consent = Game.Add<DataCollectingView>(canvas);
				};
				LevelMapRoot map = Game.StartMap(scene);
				Game.Get<IPlayer>(map).SetScore(LevelNumber.LEVEL_1, 500);
				Game.Get<IPlayer>(map).SetStars(LevelNumber.LEVEL_1, 2);
				EngineLoop.Run(1f);
				string uid = Game.Get<StatsManager>(map).getUserId();
				Assert.Equal("Version: 1.7.0", settings.txtVersion.text);
				// The user id label shows the first eight characters of the stats user id.
				Assert.Equal("User ID: " + uid.Substring(0, 8), settings.txtUID.text);
				// The three buttons only log the addresses they open, so the log is captured and
				// searched.
				string log = Logged(() =>
				{
					settings.OnSupportButtonClicked();
					settings.OnPrivacyButtonClicked();
					settings.OnTermsButtonClicked();
				});
				// The support mail's subject carries the short user id and the version.
				Assert.Contains("OpenURL: mailto:support@studio.example?subject=id" + uid.Substring(0, 8) + "v1.7.0", log);
				Assert.Contains("OpenURL: https://www.studio.example/about/privacy-policy/", log);
				Assert.Contains("OpenURL: https://www.studio.example/about/terms-conditions/", log);
				Assert.True(settings.gButtonDataCollection.activeSelf);
				// Before the choice is made, the start has already posted one login to the stats
				// server.
				RunUntil(() => stats.Posts("iaslogin").Count == 1);
				consent.Decline();
				Game.NoScriptErrors();

				// The choice is kept into the next run: no login post, and a Facebook login sends nothing
				// to the backend.
				PlayerPrefs.Save();
				Game.Restart(folder);
				// The restarted game is routed to the same local servers, which keep the posts of
				// the first run.
				Hosts(stats, backend);
				FB.SetAccountForTest("100", "Ann");
				map = Game.StartMap(scene);
				EngineLoop.Run(1f);
				// Still one login post: the declined choice, kept into the new run, stops the
				// second start from posting.
				Assert.Single(stats.Posts("iaslogin"));
				// Once the choice is made, the data collection button is hidden.
				Assert.False(settings.gButtonDataCollection.activeSelf);
				settings.OnFacebookButtonClicked();
				EngineLoop.Run(2f);
				Assert.True(FB.IsLoggedIn);
				Assert.False(map.GetComponentInChildren<MapMenuView>().gDataLoadingShroud.activeSelf);
				// With consent declined, the login uploaded nothing, so the backend has no data
				// for the account.
				Assert.Equal(string.Empty, Load(backend, "LoadSelfData", "FBID=" + Utils.Md5Sum("100")));

				// Accepted, a new login uploads this device's progress, and the next run posts its login.
				consent.Accept();
				// The first click logs out and the second logs in again, now with consent, so the
				// login uploads.
				settings.OnFacebookButtonClicked();
				settings.OnFacebookButtonClicked();
				RunUntil(() => Load(backend, "LoadLevelScore", "FBID=" + Utils.Md5Sum("100")) != string.Empty);
				Assert.StartsWith(uid + ";", Load(backend, "LoadSelfData", "FBID=" + Utils.Md5Sum("100")));
				// Level scores come back as level;score;stars, here level 1 with 500 and two
				// stars.
				Assert.Equal("1;500;2", Load(backend, "LoadLevelScore", "FBID=" + Utils.Md5Sum("100")));
				Game.NoScriptErrors();
				PlayerPrefs.Save();
				Game.Restart(folder);
				Hosts(stats, backend);
				Game.StartMap(scene);
				// With consent accepted, the next run posts its login, making two.
				RunUntil(() => stats.Posts("iaslogin").Count == 2);
				Game.NoScriptErrors();
			}
		}
		finally
		{
			// The culture is restored even when the test fails, so later tests do not run as an EU
			// player.
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void RateUsAfterLevel25OpensTheStoreAddress()
	{
		Game.NewRun();
		LevelMapRoot map = Game.StartMap(canvas =>
		{
			MapScene(canvas);
			AddFriendPrefabs(canvas);
			Game.Prefab("prefab/popups/RATE_US", typeof(RateUsView));
		});
		IPlayer player = Game.Get<IPlayer>(map);
		for (int level = 1; level <= 25; level++)
		{
			player.SetScore((LevelNumber)level, 1000);
			player.SetStars((LevelNumber)level, 1);
		}
		// Level 25 with one star each on map 2, and the coin quest marked as not taken part in,
		// set up the map for the return from level 25.
		player.MapNumber = (MapNumber)2;
		player.LevelNumber = (LevelNumber)25;
		player.SetCoinQuestStatus(CoinQuestStatus.NOT_PARTICIPATED);
		EngineLoop.Run(1f);

		// Level 25 has just been won, and the map takes over as it does on the way back.
		player.SetLastPlayedLevelNumber((LevelNumber)25);
		player.SuccessfullyBeatLastLevel = true;
		// Taking over after a won last level moves the player on to level 26 and opens the rate-us
		// popup.
		Game.Get<NextActionCommand>(map).Execute();
		EngineLoop.Run(2f);
		Assert.Equal(26, (int)player.LevelNumber);
		RateUsView rateUs = map.GetComponentInChildren<RateUsView>();
		// Rating logs the store address it opens, and the popup closes afterwards.
		Assert.Contains("OpenURL: market://details?id=com.valralix.bird.blast", Logged(rateUs.OnRateUs));
		EngineLoop.Run(2f);
		Assert.Null(map.GetComponentInChildren<RateUsView>());
		Game.NoScriptErrors();
	}

	[Fact]
	public void APlayedLevelPostsItsStatsAndTheCloudSaveReachesTheBackend()
	{
		Game.NewRun();
		using (StatsServerStandIn stats = new StatsServerStandIn(Game.FreePort()))
		using (BackendServerStandIn backend = new BackendServerStandIn(Game.FreePort()))
		{
			Hosts(stats, backend);
			FB.SetAccountForTest("100", "Ann");
			SettingsView settings = null;
			LevelMapRoot map = Game.StartMap(canvas =>
			{
				settings = MapScene(canvas);
				GameObject completed = Game.Prefab("prefab/popups/LEVEL_COMPLETED", typeof(LevelCompletedView));
				completed.GetComponent<LevelCompletedView>().friendScoreSectionView = Game.Leaderboard(completed);
			});
			IPlayer player = Game.Get<IPlayer>(map);
			for (int level = 1; level <= 26; level++)
			{
				player.SetScore((LevelNumber)level, 1000);
				player.SetStars((LevelNumber)level, 1);
			}
			player.SetCoinQuestStatus(CoinQuestStatus.NOT_PARTICIPATED);
			EngineLoop.Run(1f);

			// The first login of this account saves this device's progress to the backend.
			settings.OnFacebookButtonClicked();
			string me = "FBID=" + Utils.Md5Sum("100");
			// Each level is three fields (level, score, stars), so 26 uploaded levels make 78
			// fields.
			RunUntil(() => Load(backend, "LoadLevelScore", me).Split(';').Length == 26 * 3);
			RunUntil(() => Load(backend, "LoadSelfData", me) != string.Empty);
			// Field 10 of the self data is read as the highest level, 26 here.
			Assert.Equal("26", Load(backend, "LoadSelfData", me).Split(';')[10]);

			// Level 27, as debug level 27 of the test data: three reds in a row win it with moves to spare.
			DebugLevelButton.levelNumber = 27;
			MatchGameRoot match = Game.StartLevel(map, 27);
			EngineLoop.Run(3f);
			Grid grid = Game.Get<Grid>(match);
			Game.Get<ElementSwapCommand>(match).Execute(new ElementSwapData(grid.getElement(1, 2, ElementLayer.TOP).Token, grid.getElement(2, 2, ElementLayer.TOP).Token));
			RunUntil(() => UnityEngine.Object.FindObjectOfType<LevelCompletedView>());
			// A finished level posts four stats, and each is checked once it has arrived.
			RunUntil(() => stats.Posts("iasmlbyuser").Count == 1 && stats.Posts("iasavgstars").Count == 1 && stats.Posts("iasdata").Count == 1
				&& stats.Posts("iasattemptsbyuser").Count == 1);
			string uid = Game.Get<StatsManager>(map).getUserId();
			Assert.Equal("27", stats.Posts("iasattemptsbyuser")[0]["Level"]);
			Assert.Equal(uid, stats.Posts("iasattemptsbyuser")[0]["ID"]);
			Assert.Equal("27", stats.Posts("iasdata")[0]["Level"]);
			Assert.Equal(player.LastPlayedStars.ToString(), stats.Posts("iasavgstars")[0]["Stars"]);
			Assert.Equal(player.LastPlayedScore.ToString(), stats.Posts("iasavgstars")[0]["Scores"]);
			Assert.Equal("1", stats.Posts("iasmlbyuser")[0]["Win"]);
			// The cloud save appends level 27 with the score and stars just earned.
			RunUntil(() => Load(backend, "LoadLevelScore", me).EndsWith(";27;" + player.LastPlayedScore + ";" + player.LastPlayedStars));
			Game.NoScriptErrors();
		}
	}

	[Fact]
	public void AnAddfundsCommandFromTheBackendIsAppliedOnceAtTheStart()
	{
		string folder = Game.NewRun();
		using (StatsServerStandIn stats = new StatsServerStandIn(Game.FreePort()))
		using (BackendServerStandIn backend = new BackendServerStandIn(Game.FreePort()))
		{
			Hosts(stats, backend);
			LevelMapRoot map = Game.StartMap(canvas => MapScene(canvas));
			IPlayer player = Game.Get<IPlayer>(map);
			player.SetScore(LevelNumber.LEVEL_1, 500);
			// Ten gems are saved before the restart, as the baseline for the credit.
			player.Gem = 10;
			EngineLoop.Run(1f);
			string uid = Game.Get<StatsManager>(map).getUserId();
			PlayerPrefs.Save();

			// Support credits this player, and another one, before the next start.
			backend.AddServerCommand(uid, "addfunds", "50");
			// A command for another user id is stored too, and it must not reach this player.
			backend.AddServerCommand(Guid.NewGuid().ToString(), "addfunds", "70");
			Game.Restart(folder);
			Hosts(stats, backend);
			map = Game.StartMap(canvas => MapScene(canvas));
			player = Game.Get<IPlayer>(map);
			RunUntil(() => player.Gem != 10);
			// Only this player's credit applies: 10 plus 50 makes 60, and the other user's 70 is
			// not added.
			Assert.Equal(60, player.Gem);
			// Done, the command is deleted, so it is not applied again.
			RunUntil(() => Load(backend, "LoadServerCommands", "UID=" + uid) == string.Empty);
			Game.NoScriptErrors();
		}
	}

	[Fact]
	public void ADebugLevelLoadsFromItsFolderAndKeyRReplaysIt()
	{
		Game.NewRun();
		LevelMapRoot map = Game.StartMap(canvas => MapScene(canvas));
		IPlayer player = Game.Get<IPlayer>(map);
		for (int level = 1; level <= 27; level++)
		{
			player.SetScore((LevelNumber)level, 1000);
		}
		player.SetCoinQuestStatus(CoinQuestStatus.NOT_PARTICIPATED);
		EngineLoop.Run(1f);
		DebugLevelButton.levelNumber = 28;
		try
		{
			MatchGameRoot match = Game.StartLevel(map, 28);
			EngineLoop.Run(3f);
			// Data/DebugLevels/28 asks for five moves and ten yellows (Data/Levels/28: 22 moves, reds and oranges).
			Assert.Equal(5, (int)player.Moves);
			Assert.Equal(ElementColor.YELLOW, (ElementColor)Game.Get<LevelConfig>(map).Data.goals[0].descriptor.color);
			Grid grid = Game.Get<Grid>(match);
			Game.Get<ElementSwapCommand>(match).Execute(new ElementSwapData(grid.getElement(1, 2, ElementLayer.TOP).Token, grid.getElement(2, 2, ElementLayer.TOP).Token));
			EngineLoop.Run(3f);
			// The swap spends one of the five moves.
			Assert.Equal(4, (int)player.Moves);

			// Pressing R for one frame reloads the level: the old match root is destroyed and the
			// scene stays match-game.
			Input.SetKey(KeyCode.R, true);
			EngineLoop.Frame(1f / 30f);
			Input.SetKey(KeyCode.R, false);
			EngineLoop.Run(0.5f);
			Assert.Equal("match-game", SceneManager.GetActiveScene().name);
			Assert.False(match);
			match = Game.StartLevel(map, 28);
			EngineLoop.Run(3f);
			// The reloaded level starts again with five moves and its original board, a red at row
			// 1, column 2.
			Assert.Equal(5, (int)player.Moves);
			Assert.Equal(ElementColor.RED, (ElementColor)Game.Get<Grid>(match).getElement(1, 2, ElementLayer.TOP).toElementData().color);
			Game.NoScriptErrors();
		}
		finally
		{
			// The number is reset here as well as in Dispose.
			DebugLevelButton.levelNumber = 0;
		}
	}

	[Fact]
	public void MakeBotScoreWritesNineBotScoresForEachLevelFromItsThirdStar()
	{
		Game.NewRun();
		// A temporary folder stands in for the project, holding the scores folder the tool writes
		// to.
		string project = Path.Combine(Path.GetTempPath(), "matchgame-project-" + Guid.NewGuid().ToString("N"));
		string scores = Path.Combine(project, "Assets", "Resources", "Data", "Scores");
		Directory.CreateDirectory(scores);
		string directory = Environment.CurrentDirectory;
		// The editor tool runs in the project folder.
		Environment.CurrentDirectory = project;
		try
		{
			new GameObject("bot scores").AddComponent<MakeBotScore>().RandomOverwite();
		}
		finally
		{
			Environment.CurrentDirectory = directory;
		}
		int levels = 0;
		// Levels are counted from 1 up to the first number with no level asset, so a gap would end
		// the count early.
		while (Resources.Load<TextAsset>("Data/Levels/" + (levels + 1)) != null)
		{
			levels++;
		}
		// One file per level is expected, named by its number and ordered numerically so that 10
		// comes after 9.
		Assert.Equal(Enumerable.Range(1, levels).Select(n => n + ".json"), Directory.GetFiles(scores).Select(Path.GetFileName).OrderBy(name => int.Parse(name.Split('.')[0])));
		// Level 1's third star is 900: rank r of 1 to 9 scores 900 * (100 + 15 - 5r + [-5, 6)) / 100, in steps of 5.
		int[] bots = File.ReadAllText(Path.Combine(scores, "1.json")).Split(',').Select(int.Parse).ToArray();
		Assert.Equal(9, bots.Length);
		// Every bot score is a multiple of five.
		Assert.All(bots, score => Assert.Equal(0, score % 5));
		int[] sorted = bots.OrderByDescending(score => score).ToArray();
		for (int rank = 1; rank <= 9; rank++)
		{
			// Dividing 900 by 100 gives the factor 9, and the ±5 allows for rounding to steps of
			// five. For rank 1 the range is 9 * 105 - 5 = 940 to 9 * 116 + 5 = 1049; for rank 9 it
			// is 580 to 689.
			Assert.InRange(sorted[rank - 1], 9 * (100 + 15 - 5 * rank - 5) - 5, 9 * (100 + 15 - 5 * rank + 6) + 5);
		}
	}
}
