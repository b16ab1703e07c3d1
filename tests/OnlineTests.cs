/*
 * Exercises the online features end to end. A GameServer holds accounts and records every message
 * it receives, NativePlugin records each native call and answers sign-in, friend, request, popup
 * and rating queries, and TestWorld steps the sandbox and taps named handlers. Tests assert on the
 * received bytes (message type at offset 4), on leaderboard rows and popups, and on exact call
 * strings. The order matters: NewDataFolder first, then any saved preferences, then the sandbox
 * start, then the HideStart tap before menu actions.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// J25-J34: sign-in, the friends leaderboard, scores, tournaments, lives, invites, pictures, rivals, the rating
// prompt and ads, from the sandbox scene, with the server stand-in's bytes and the native side's calls.
public class OnlineTests
{
	// Ann and Ben have accounts with these best scores (0: no account).
	internal static void StartWithFriends(int ann, int ben, PictureServer pictures = null)
	{
		// The player signs in as 100001 named Player, and the sandbox gets up to 300 steps before
		// the leaderboard must show a row.
		GameServer server = GameServer.Start();
		if (ann > 0)
		{
			server.Accounts[1] = new GameServer.Account { Id = 1, FacebookId = "100002", Best = ann, Seed = 7 };
		}
		if (ben > 0)
		{
			server.Accounts[2] = new GameServer.Account { Id = 2, FacebookId = "100003", Best = ben, Seed = 9 };
		}
		TestWorld.StartSandbox("100001;Player", server, pictures);
		Assert.True(TestWorld.StepUntil(() => Leaderboard.instance.list.Count > 0, 300));
	}

	// A saved player past the first run and the tutorials of the power-ups and the shop.
	static void SavePlayedBefore()
	{
		PlayerPrefs.SetString("FIRST_RUN_EVER", "not");
		PlayerPrefs.SetInt("poweruptutorial_shown_0", 1);
		PlayerPrefs.SetInt("tutorial_shown_" + (int)TutorialPhase.Store, 1);
	}

	static void StartRun()
	{
		// Two taps are needed, the menu's start and then the game's. The lives test makes these
		// taps by hand because with no lives left the state stays Starting, which this helper
		// would reject.
		TestWorld.Tap("Menu", "startGame");
		TestWorld.Tap("Game", "startGame");
		Assert.Equal(GameState.Playing, Game.CurrentGame.gameState);
	}

	// a flip with a perfect landing (RunTests' Run.Fly), banked into the score: 1400
	static void Flip()
	{
		// Runs 30 steps before the jump, then allows up to 300 steps for the flip's 1400 to be
		// banked.
		TestWorld.Step(30);
		Run.Fly(-360, 70);
		Assert.True(TestWorld.StepUntil(() => Game.CurrentGame.scoreCounter.score == 1400, 300));
	}

	static void EndRun()
	{
		// Setting the timer to the run's full length ends the run at once; the crash state may
		// take up to 1000 steps to arrive.
		Game.CurrentGame.runTimer = Game.CurrentGame.runTime;
		Assert.True(TestWorld.StepUntil(() => Game.CurrentGame.gameState == GameState.Crashed, 1000));
	}

	// The last message of that type that reached the server stand-in, waiting a while for one on its way.
	static byte[] Sent(byte type)
	{
		// Polls up to 400 times, 5 ms apart (about two seconds), sleeping rather than stepping so
		// the game does not advance while waiting. Last throws if no message of that type arrived,
		// which fails the test.
		for (int i = 0; i < 400 && !TestWorld.Received().Any(r => r[4] == type); i++)
		{
			Thread.Sleep(5);
		}
		return TestWorld.Received().Last(r => r[4] == type);
	}

	static string[] Rows()
	{
		// Only rows with a score text count, which leaves out the invite row; each reads rank,
		// name and score, such as #2 Player 0.
		return Leaderboard.instance.GetComponentsInChildren<LBListItem>().Where(i => i.scoreText)
			.Select(i => i.rankText.text + " " + i.nameText.text + " " + i.scoreText.text).ToArray();
	}

	// the object of the leaderboard row showing that name (null: the invite row)
	static string RowOf(string name)
	{
		// Single needs the name to be unique. The object's name is returned because Tap addresses
		// objects by name.
		return Leaderboard.instance.GetComponentsInChildren<LBListItem>().Single(i => (i.nameText ? i.nameText.text : null) == name).name;
	}

	[Fact]
	public void J25_AFailedSignInShowsTheLoginButtonWhichSignsIn()
	{
		TestWorld.NewDataFolder();
		// With no local user, sign-in fails and nothing reaches the server.
		TestWorld.StartSandbox(null);
		GameObject loginButton = Leaderboard.instance.status.facebookLogin;
		Assert.True(TestWorld.StepUntil(() => loginButton.active, 100));
		Assert.False(Leaderboard.instance.account.Online);
		Assert.Empty(TestWorld.Received());

		// The server is primed with a tournament type and 25 acorns before the player signs in
		// through the button.
		TestWorld.Server.TournamentType = 3;
		TestWorld.Server.QueueAcorns("100001", 25);
		int acorns = PlayerData.current.hardCurrency;
		NativePlugin.LocalUser = "100001;Player";
		TestWorld.Tap("GameCamera", "HideStart");
		TestWorld.Tap("leaderboard", "LoginFacebook");
		Assert.True(TestWorld.StepUntil(() => Leaderboard.instance.account.Online, 300));

		Assert.False(loginButton.active);
		// The attempt at start passes False and the button's attempt passes True; both come before
		// the request for the user's data.
		Assert.Equal(new[] { "Facebook_Login(False)", "Facebook_Login(True)", "Facebook_RequestLocalUserData()" },
			NativePlugin.Calls.Where(c => c.StartsWith("Facebook_Login") || c.StartsWith("Facebook_RequestLocal")));
		byte[] login = TestWorld.Received()[0];
		Assert.Equal(new byte[] { 32, 4, 1, 0, 6, (byte)'1', (byte)'0', (byte)'0', (byte)'0', (byte)'0', (byte)'1', 0 }, login.Skip(2).Take(12));
		// The login carries the balance held before sign-in, and the queued 25 are added to it
		// afterwards.
		Assert.Equal(acorns, BitConverter.ToInt32(login, 15));
		GameServer.Account account = TestWorld.Server.Accounts.Values.Single();
		Assert.Equal("100001", account.FacebookId);
		Assert.Equal(account.Id, Leaderboard.instance.account.AccountId);
		Assert.Equal(acorns + 25, PlayerData.current.hardCurrency);
		// Type 3 from the server becomes the hourly tournament and is stored in the leaderboard's
		// preferences.
		Assert.Equal(Tournament.Type.Hourly, Tournament.currentType);
		Assert.Equal(3, Leaderboard.instance.pref.GetByte("TournamentType", 0));
		Assert.Equal(1, PlayerData.current.Experience);
	}

	[Fact]
	public void J26_FriendsWithAccountsAreRankedWithTheirScores()
	{
		TestWorld.NewDataFolder();
		StartWithFriends(4200, 0);

		// The friend without an account gets no row, the player with no score ranks second, and
		// the invite row is the third item.
		Assert.Equal(new[] { "#1 Ann 4200", "#2 Player 0" }, Rows());
		Assert.Equal("inviteItem2", RowOf(null));
		byte[] friends = Sent(4);
		// The scores message holds the player's account id at 7, the 16-bit value 1 at 16 and
		// account id 1, the friend with 4200, at 18.
		Assert.Equal(new byte[] { 0, 3, 2, 0, 6 }, friends.Skip(5).Take(5));
		byte[] scores = Sent(12);
		Assert.Equal(Leaderboard.instance.account.AccountId, BitConverter.ToInt64(scores, 7));
		Assert.Equal(1, BitConverter.ToInt16(scores, 16));
		Assert.Equal(1L, BitConverter.ToInt64(scores, 18));

		// Ben has no account: the next refresh, on coming back to the menu, asks about him again, then for the
		// scores and the global list.
		Leaderboard.instance.minRefreshTime = 0;
		int sent = TestWorld.Received().Length;
		TestWorld.Tap("GameCamera", "HideStart");
		Assert.True(TestWorld.StepUntil(() => TestWorld.Received().Length >= sent + 3, 300));
		Assert.Equal(new byte[] { 4, 12, 13 }, TestWorld.Received().Skip(sent).Select(r => r[4]).OrderBy(t => t));
		Assert.Equal(new byte[] { 1, 0, 6 }, Sent(4).Skip(7).Take(3));
		Assert.Equal(new[] { "#1 Ann 4200", "#2 Player 0" }, Rows());
	}

	[Fact]
	public void J27_ARunPassingAFriendSendsTheScoreAndSharesTheRankUp()
	{
		TestWorld.NewDataFolder();
		SavePlayedBefore();
		// With bests of 4200 and 1000, the run's 1400 lands between them and passes only the
		// friend with 1000.
		StartWithFriends(4200, 1000);
		TestWorld.Tap("GameCamera", "HideStart");
		StartRun();
		Flip();
		EndRun();

		// The rank-up popup comes first, and the crash popup waits until it is closed.
		Assert.True(TestWorld.StepUntil(() => GameObject.Find("RankUpPopup(Clone)") != null, 300));
		TestWorld.Step(1);
		long id = Leaderboard.instance.account.AccountId;
		byte[] score = Sent(11);
		// Offsets 6, 14, 22 and 25 hold the account id, the score, and the two AntiCheat checks
		// computed from them.
		Assert.Equal(id, BitConverter.ToInt64(score, 6));
		Assert.Equal(1400, BitConverter.ToInt32(score, 14));
		Assert.Equal(AntiCheat.ScoreCheck(1400), BitConverter.ToInt16(score, 22));
		Assert.Equal(AntiCheat.AccountCheck(id), score[25]);
		Assert.Equal(new byte[] { 0, 0, 255, 255 }, score.Skip(26).Take(4));
		// The server's best for this account becomes 1400, and the rows reorder with the player
		// between the two friends.
		Assert.True(TestWorld.StepUntil(() => TestWorld.Server.Accounts[id].Best == 1400, 300));
		Assert.Equal(new[] { "#1 Ann 4200", "#2 Player 1400", "#3 Ben 1000" }, Rows());
		Transform popup = GameObject.Find("RankUpPopup(Clone)").transform;
		Assert.Equal("Ben", popup.FindChild("Player0").FindChild("name").GetComponent<tk2dTextMesh>().text);
		Assert.Equal("Player", popup.FindChild("Player1").FindChild("name").GetComponent<tk2dTextMesh>().text);
		Assert.Null(GameObject.Find("CrashedPopup(Clone)"));

		TestWorld.Tap("RankUpPopup(Clone)", "shareOnFacebook");
		string post = NativePlugin.Calls.Single(c => c.StartsWith("Facebook_Post("));
		Assert.Contains(";name;Player just passed Ben in ", post);
		// The post is addressed to the passed friend's id.
		Assert.EndsWith(";to;100003)", post);
		TestWorld.Tap("RankUpPopup(Clone)", "close");
		TestWorld.Step(2);
		Assert.Null(GameObject.Find("RankUpPopup(Clone)"));
		Assert.NotNull(GameObject.Find("CrashedPopup(Clone)"));
	}

	[Fact]
	public void J28_AnEndedTournamentShowsTheTopThreeAndShares()
	{
		TestWorld.NewDataFolder();
		GameServer server = GameServer.Start();
		// Yesterday's start is today's daily start minus one day; the player, account 3 with 3000,
		// placed between 5000 and 1000.
		DateTime yesterday = Tournament.TournamentStart(DateTime.UtcNow, Tournament.Type.Daily).AddDays(-1);
		server.Accounts[1] = new GameServer.Account { Id = 1, FacebookId = "100002" };
		server.Accounts[1].TournamentBest[yesterday] = 5000;
		server.Accounts[2] = new GameServer.Account { Id = 2, FacebookId = "100003" };
		server.Accounts[2].TournamentBest[yesterday] = 1000;
		server.Accounts[3] = new GameServer.Account { Id = 3, FacebookId = "100001" };
		server.Accounts[3].TournamentBest[yesterday] = 3000;
		// the game was last closed during yesterday's daily tournament
		Preference profile = new Preference(Leaderboard.Folder + "profile.txt");
		profile.SetLong("TournamentStart", yesterday.Ticks);
		profile.SetByte("TournamentType", (byte)Tournament.Type.Daily);
		profile.Save();
		TestWorld.StartSandbox("100001;Player", server);
		TestWorld.Tap("GameCamera", "HideStart");
		TimeSpan left = Tournament.CurrentTimeLeft();
		// Days show as a count followed by D, and hours always take two digits, so 5 becomes 05.
		Assert.Equal(left.Days + "D", Leaderboard.instance.timer.dayText.text);
		Assert.Equal(left.Hours.ToString("00"), Leaderboard.instance.timer.hoursText.text);
		Assert.True(TestWorld.StepUntil(() => GameObject.Find("TournamentEndPopup(Clone)") != null, 300));
		TestWorld.Step(1);

		byte[] top = Sent(14);
		Assert.Equal(2, top[6]);
		// The start is sent as yesterday shifted back 1969 years, in ticks divided by 10,000 ticks
		// per millisecond. The player's id 3 follows at 15, and the other places' ids 1 and 2 at
		// 27 and 35.
		Assert.Equal((long)(yesterday.AddYears(-1969).Ticks / 10000d), BitConverter.ToInt64(top, 7));
		Assert.Equal(3L, BitConverter.ToInt64(top, 15));
		Assert.Equal(new byte[] { 1, 0, 2, 0 }, top.Skip(23).Take(4));
		Assert.Equal(new[] { 1L, 2L }, new[] { BitConverter.ToInt64(top, 27), BitConverter.ToInt64(top, 35) });
		Transform popup = GameObject.Find("TournamentEndPopup(Clone)").transform;
		Assert.Equal(new[] { "Ann 5000", "Player 3000", "Ben 1000" }, Enumerable.Range(0, 3)
			.Select(i => popup.FindChild("Place" + i).FindChild("name").GetComponent<tk2dTextMesh>().text + " " + popup.FindChild("Place" + i).FindChild("score").GetComponent<tk2dTextMesh>().text));
		// Once the popup has shown, the saved start moves on to the tournament now running.
		Assert.Equal(Tournament.CurrentStarted().Ticks, Leaderboard.instance.pref.GetLong("TournamentStart", 0));

		TestWorld.Tap("TournamentEndPopup(Clone)", "shareOnFacebook");
		string post = NativePlugin.Calls.Single(c => c.StartsWith("Facebook_Post("));
		// Second place shares as Silver, with victory image 2 and the score text.
		Assert.Contains(";name;I won Silver in ", post);
		Assert.Contains(";picture;" + SocialData.GetVictoryImagePath(2) + ";", post);
		Assert.Contains("With the score of 3000 came second", post);
		TestWorld.Tap("TournamentEndPopup(Clone)", "close");
		TestWorld.Step(2);
		Assert.Null(GameObject.Find("TournamentEndPopup(Clone)"));

		// the tournament that the timer counts down ends while the game runs
		Leaderboard.instance.timer.tournament = new Tournament(Tournament.Type.Daily, yesterday);
		Assert.True(TestWorld.StepUntil(() => GameObject.Find("TournamentEndPopup(Clone)") != null, 300));
	}

	[Fact]
	public void J29_LivesAreAskedForGiftedAndReceived()
	{
		TestWorld.NewDataFolder();
		SavePlayedBefore();
		Run.SaveHearts(1, 0, 0);
		StartWithFriends(4200, 1500);
		TestWorld.Tap("GameCamera", "HideStart");

		// back from a run on the last life, the player gifts one to Ben from his row
		StartRun();
		EndRun();
		TestWorld.Tap("Game", "showMenu");
		TestWorld.Step(1);
		TestWorld.Tap(RowOf("Ben"), "challenge");
		// A gift names the friend's id as its recipient; the request for lives further down names
		// no one.
		Assert.Equal("Facebook_SendRequest(, You have just received a free life!, to;100003, { \\\"hearts\\\": \\\"1\\\" }, True)", NativePlugin.Calls.Last());

		// and, out of lives, asks friends for some
		TestWorld.Tap("Menu", "startGame");
		TestWorld.Tap("Game", "startGame");
		// With no lives left the run does not start, and the out-of-hearts popup appears instead.
		Assert.Equal(GameState.Starting, Game.CurrentGame.gameState);
		TestWorld.Tap("OutOfHeartsPopup(Clone)", "RequestLives");
		Assert.Equal("Facebook_SendRequest(, You have just received a free life!, , { \\\"hearts\\\": \\\"1\\\" }, False)", NativePlugin.Calls.Last());
		TestWorld.Tap("OutOfHeartsPopup(Clone)", "close");
		TestWorld.Tap("Game", "showMenu");

		// Ann's gift is found when the game comes back to the front; the player sends her one back
		NativePlugin.Requests["r7"] = "{\"id\":\"r7\",\"from\":{\"id\":\"100002\",\"name\":\"Ann\"},\"data\":\"{ \\\"hearts\\\": \\\"1\\\" }\"}";
		// Resuming the app with request r7 waiting makes the manager load that request.
		GameObject.Find("HeartsManager").SendMessage("OnApplicationPause", false);
		Assert.True(TestWorld.StepUntil(() => GameObject.Find("HeartsReceivedPopup(Clone)") != null, 300));
		TestWorld.Step(1);
		Assert.Contains("Facebook_LoadRequestData(r7)", NativePlugin.Calls);
		Transform row = GameObject.Find("HeartsReceivedPopup(Clone)").transform.GetComponentInChildren<LifeReceivedEntry>().transform;
		Assert.Equal("Ann", row.FindChild("Name").GetComponent<tk2dTextMesh>().text);
		// Accepting the gift brings the count to 1, sends a life back to the giver and deletes r7,
		// which empties the pending requests.
		Run.Press(row.GetComponentInChildren<ButtonController>(), 2);
		Assert.Equal(1, HeartsManager.Data.heartsCount);
		Assert.Contains("Facebook_SendRequest(, You have just received a free life!, to;100002, { \\\"hearts\\\": \\\"1\\\" }, True)", NativePlugin.Calls);
		Assert.Contains("Facebook_DeleteRequest(r7)", NativePlugin.Calls);
		TestWorld.Tap("HeartsReceivedPopup(Clone)", "close");
		TestWorld.Step(2);
		Assert.Null(GameObject.Find("HeartsReceivedPopup(Clone)"));
		Assert.Empty(NativePlugin.Requests);
	}

	[Fact]
	public void J30_InvitesGoOutAsATweetAndAFacebookRequest()
	{
		TestWorld.NewDataFolder();
		StartWithFriends(4200, 0);
		TestWorld.Tap("GameCamera", "HideStart");
		TestWorld.Tap("Settings", "Switch");
		ButtonController inviteButton = GameObject.Find("InviteButton").GetComponent<ButtonController>();
		Assert.True(TestWorld.StepUntil(() => inviteButton.State == ButtonController.ButtonState.Enabled, 100));

		// the player declines the tweet's confirmation: nothing is tweeted
		TestWorld.Tap("Settings", "invite");
		Assert.Equal(ButtonController.ButtonState.Disabled, GameObject.Find("EmailButton").GetComponent<ButtonController>().State);
		TestWorld.Tap("InvitePopup(Clone)", "sendTweet");
		// With no popup answer set, the confirmation is declined and no tweet call is made; the -1
		// set next lets the tweet go out.
		TestWorld.Step(2);
		Assert.Contains(NativePlugin.Calls, c => c.StartsWith("Android_Popup(tweet, Do you want to send a tweet:"));
		Assert.DoesNotContain(NativePlugin.Calls, c => c.StartsWith("Twitter_Tweet("));

		NativePlugin.PopupAnswer = -1;
		TestWorld.Tap("Settings", "invite");
		TestWorld.Tap("InvitePopup(Clone)", "sendTweet");
		TestWorld.Step(2);
		Assert.Contains("Twitter_Tweet(message;" + SocialData.GetTweetInviteText() + ")", NativePlugin.Calls);

		TestWorld.Tap("Settings", "invite");
		TestWorld.Tap("InvitePopup(Clone)", "sendFacebookPost");
		TestWorld.Tap(RowOf(null), "invite");
		string invite = "Facebook_SendRequest(" + SocialData.GetFacebookInviteHeader() + ", " + SocialData.GetFacebookInviteText() + ", , , False)";
		// The invite popup's button and the invite row send the identical request, so the same
		// call string is counted twice.
		Assert.Equal(2, NativePlugin.Calls.Count(c => c == invite));
		TestWorld.Step(2);
		Assert.Null(GameObject.Find("InvitePopup(Clone)"));
	}

	// the rows once none shows the loading cell any more
	static LBListItem[] PicturedRows()
	{
		LBListItem[] rows = Leaderboard.instance.GetComponentsInChildren<LBListItem>().Where(i => i.scoreText).ToArray();
		// Allows up to 300 steps for every row to move off cell 1.
		Assert.True(TestWorld.StepUntil(() => rows.All(r => Cell(r) != 1), 300));
		return rows;
	}

	// the atlas cell that the row's picture shows
	static int Cell(LBListItem row)
	{
		LBImageAtlas atlas = Leaderboard.instance.atlas;
		// Matches the image's fourth UV against the corner of each of the 25 atlas cells; Single
		// fails unless exactly one cell matches.
		return Enumerable.Range(0, 25).Single(i => row.image.GetComponent<MeshFilter>().mesh.uv[3].Equals(new Vector2(atlas.GetUV(i).x, atlas.GetUV(i).y)));
	}

	static void AssertShowsItsPicture(LBListItem row)
	{
		LBImageAtlas atlas = Leaderboard.instance.atlas;
		Rect uv = atlas.GetUV(Cell(row));
		// The cell's UV origin times 256 gives its pixel corner, and the 50 by 50 block there must
		// equal the picture served for the row's id.
		Color[] shown = ((Texture2D)atlas.material.mainTexture).GetPixels((int)Math.Round(uv.x * 256), (int)Math.Round(uv.y * 256), 50, 50, 0);
		Assert.Equal(PictureServer.Picture(row.image.id.id).GetPixels(), shown);
	}

	[Fact]
	public void J31_RowsShowTheirPicturesFromTheAtlasOrTheDefault()
	{
		TestWorld.NewDataFolder();
		StartWithFriends(4200, 1500, PictureServer.Start("100001", "100002"));
		LBListItem[] rows = PicturedRows();

		// Ann and the player have their pictures, each in its own cell; Ben has none and keeps the default
		Assert.Equal(new[] { "100002", "100003", "100001" }, rows.Select(r => r.image.id.id));
		Assert.Equal(0, Cell(rows[1]));
		Assert.NotEqual(Cell(rows[0]), Cell(rows[2]));
		AssertShowsItsPicture(rows[0]);
		AssertShowsItsPicture(rows[2]);
	}

	// the atlas has 21 cells for pictures: those shown keep their cells, and the two pictures beyond get the default
	[Fact]
	public void J31_AFullAtlasKeepsThePicturesShown()
	{
		TestWorld.NewDataFolder();
		GameServer server = GameServer.Start();
		// The 22 friends get ids 200001 to 200022 with bests from 100 to 2200, so no two tie; the
		// picture server holds all 23 pictures.
		string[] ids = Enumerable.Range(0, 23).Select(i => (i == 0 ? 100001 : 200000 + i).ToString()).ToArray();
		for (int i = 1; i < ids.Length; i++)
		{
			NativePlugin.Friends.Add(ids[i] + ";Friend" + i);
			server.Accounts[i] = new GameServer.Account { Id = i, FacebookId = ids[i], Best = 100 * i, Seed = i };
		}
		TestWorld.StartSandbox("100001;Player", server, PictureServer.Start(ids));
		// the player, the 22 friends and the invite row
		Assert.True(TestWorld.StepUntil(() => Leaderboard.instance.list.Count == 24, 300));
		LBListItem[] rows = PicturedRows();

		Assert.Equal(23, rows.Length);
		Assert.Equal(2, rows.Count(r => Cell(r) == 0));
		foreach (LBListItem row in rows.Where(r => Cell(r) != 0))
		{
			AssertShowsItsPicture(row);
		}
	}

	[Fact]
	public void J32_TheNextFriendAheadShowsInTheRunAndSlidesAwayWhenPassed()
	{
		TestWorld.NewDataFolder();
		SavePlayedBefore();
		StartWithFriends(4200, 1000);
		TestWorld.Tap("GameCamera", "HideStart");
		StartRun();
		TestWorld.Step(2);
		Transform hud = GameObject.Find("HUD").transform;
		Func<string[]> rivals = () => hud.GetComponentsInChildren<DynamicLeaderBoardItem>().Select(r => r.GetComponent<LBListItem>().nameText.text + " " + r.GetComponent<LBListItem>().scoreText.text).ToArray();
		// At 0 points the next friend ahead is the one with 1000. Once the flip's 1400 passes that
		// friend, the one with 4200 takes the place.
		Assert.Equal(new[] { "Ben 1000" }, rivals());

		Flip();
		Assert.True(TestWorld.StepUntil(() => rivals().SequenceEqual(new[] { "Ann 4200" }), 300));
	}

	// the player's answer to the device's rating prompt: later, never, rate now
	[Theory]
	[InlineData("ios_RatingPostponed", 2, "False", "False", "", "5")]
	[InlineData("ios_RatingCancelled", 1, "True", "False", "", "0")]
	[InlineData("ios_RatingStarted", 1, "True", "True", "1.0", "0")]
	public void J33_RunsCountDownToTheRatingPromptWhoseAnswerIsSaved(string answer, int runsLeft, string disabled, string rated, string version, string eventsLeft)
	{
		string data = TestWorld.NewDataFolder();
		SavePlayedBefore();
		NativePlugin.RatingAnswer = answer;
		string state = Path.Combine(data, "RatingState.txt");
		// The lines hold a version, the disabled and rated flags, the rated version, the last
		// prompt date and the runs left.
		File.WriteAllLines(state, new[] { "1.0", "False", "False", "", "00000000", runsLeft.ToString() });
		StartWithFriends(4200, 0);
		TestWorld.Tap("GameCamera", "HideStart");
		// Each run before the last lowers the count by one without a prompt. With 2 runs left, one
		// run writes 1 and the next run shows the prompt.
		for (int left = runsLeft - 1; left > 0; left--)
		{
			StartRun();
			EndRun();
			Assert.True(TestWorld.StepUntil(() => File.ReadAllLines(state)[5] == left.ToString(), 100));
			Assert.DoesNotContain("RatingManager.show", TestWorld.Log);
			TestWorld.Tap("Game", "showMenu");
		}
		StartRun();
		EndRun();

		string today = DateTime.UtcNow.ToString("yyyyMMdd");
		Assert.True(TestWorld.StepUntil(() => File.ReadAllLines(state)[4] == today, 100));
		// Later resets the count to 5 with both flags off, never disables the prompt with 0 left,
		// and rating now sets both flags, records version 1.0 and opens the rating URL.
		Assert.Equal(new[] { "1.0", disabled, rated, version, today, eventsLeft }, File.ReadAllLines(state));
		Assert.Equal(rated == "True", TestWorld.Log.Contains("OpenURL: " + GameObject.Find("PluginManager").GetComponent<RatingManager>().RatingUrl));
	}

	[Fact]
	public void J34_AdsAreCreatedShownAndHidden()
	{
		TestWorld.NewDataFolder();
		SavePlayedBefore();
		StartWithFriends(4200, 0);
		TestWorld.Tap("GameCamera", "HideStart");
		// Reaching the menu initialises the ad plugin and creates one ad, in that order and with
		// no other ad call.
		Assert.Equal(new[] { "AdMob_Init(YOUR_ADMOB_ID, YOUR_TEST_DEVICE_ID)", "AdMob_CreateAd(1, 0, 0, 0, 0, False)" }, NativePlugin.Calls.Where(c => c.StartsWith("AdMob_")));

		TestWorld.Tap("Menu", "startGame");
		Assert.Equal("AdMob_ShowAd()", NativePlugin.Calls.Last());
		TestWorld.Tap("Game", "startGame");
		Assert.Equal("AdMob_HideAd()", NativePlugin.Calls.Last());
		// Pausing shows the ad, and pausing again, which resumes the game, hides it.
		TestWorld.Tap("Game", "pauseGame");
		Assert.Equal("AdMob_ShowAd()", NativePlugin.Calls.Last());
		TestWorld.Tap("Game", "pauseGame");
		Assert.Equal("AdMob_HideAd()", NativePlugin.Calls.Last());
	}
}
