/*
 * Checks the client's request and reply formats byte for byte, the anti-cheat checks as plain
 * functions of their inputs, and the tournament period boundaries. It then runs the leaderboard
 * against the test server for rank-ups, for reporting an ended tournament at sign-in, and for a
 * server that cannot be reached. The byte tests write through ServerConnection.Input and read
 * through OutputStream. The leaderboard tests pick messages out of TestWorld.Received by the byte
 * at index 4.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules J25-J34 rest on: the request and reply formats of the game's server, the anti-cheat checks, the
// tournament periods, rank-up detection, and the leaderboard without a server.
public class ProtocolTests
{
	[Fact]
	public void RequestsAreLittleEndianAfterTheHeaderWithIdsAsALengthAndOneBytePerChar()
	{
		TestWorld.NewDataFolder();
		new GameObject("ServerController").AddComponent<ServerController>();
		ServerConnection sc = new ServerConnection();
		// SetMessageGameBytes writes the first four bytes, and the fields follow in the order
		// written.
		Leaderboard.SetMessageGameBytes(sc);
		sc.Input.Write((byte)200);
		sc.Input.Write((short)-2);
		sc.Input.Write(0x01020304);
		sc.Input.Write(5L);
		new Id(Id.Type.FACEBOOK, "\u00e91").write(sc.Input);
		new Id(Id.Type.GAMECENTER, null).write(sc.Input);

		// Traced: 200 is one byte. -2 as a short is 254, 255. 0x01020304 is 4, 3, 2, 1. 5L is 5
		// and seven zeros. An Id is a length byte followed by each char's low byte, so é becomes
		// 0xe9, and a null Id is a single 0.
		Assert.Equal(new byte[] { 0, 0, 32, 4, 200, 254, 255, 4, 3, 2, 1, 5, 0, 0, 0, 0, 0, 0, 0, 2, 0xe9, (byte)'1', 0 },
			sc.Input.GetByteArray());
	}

	[Fact]
	public void RepliesAreReadInOrderAndAnIdOfLengthZeroIsNone()
	{
		OutputStream r = new OutputStream(new byte[] { 0, 2, 0xe9, (byte)'1', 7, 1, 0, 0 });

		// Length 0 reads as a null id, and the next Id reads length 2 and two chars. That leaves 7
		// for ReadByte, and the three bytes after it are too few for ReadInt. An empty stream's
		// ReadByte gives 0 instead of throwing.
		Assert.Null(new Id(r, Id.Type.GAMECENTER).id);
		Assert.Equal("\u00e91", new Id(r, Id.Type.FACEBOOK).id);
		Assert.Equal(7, r.ReadByte());
		Assert.Throws<EndOfStreamException>(() => r.ReadInt());
		Assert.Equal(0, new OutputStream(new byte[0]).ReadByte());
	}

	[Theory]
	[InlineData(19999, 194)]
	[InlineData(20000, 1820)]
	[InlineData(50999, 499)]
	[InlineData(51000, 2264)]
	[InlineData(102000, 1368)]
	[InlineData(201000, 2034)]
	[InlineData(506000, 3318)]
	[InlineData(722000, 1494)]
	[InlineData(1022000, 391)]
	[InlineData(2052000, 11448)]
	public void TheScoreCheckChangesFactorAndModulusAtEachRange(int score, short check)
	{
		// ScoreData.scoreCheck must equal AntiCheat.ScoreCheck for the same score. The first four
		// rows sit on either side of two range edges.
		Assert.Equal(check, AntiCheat.ScoreCheck(score));
		ScoreData data = new ScoreData();
		data.score = score;
		Assert.Equal(check, data.scoreCheck);
	}

	[Fact]
	public void SeedAndAccountChecksAndThePowerUpBits()
	{
		ScoreData data = new ScoreData();
		data.seed = 12345;
		data.SetPowerUps(new bool[] { true, false, true });

		Assert.Equal(210, data.seedCheck);
		Assert.Equal(241, AntiCheat.AccountCheck(1000));
		// Power-up flags become bits from the lowest, so true, false, true is 1 + 4 = 5.
		Assert.Equal(5, data.powerUps);
	}

	[Theory]
	[InlineData(Tournament.Type.Weekly, "2024-06-09 12:00", "2024-06-03 17:00", 7 * 24 * 60)]
	[InlineData(Tournament.Type.Weekly, "2024-06-10 16:59:59", "2024-06-03 17:00", 7 * 24 * 60)]
	[InlineData(Tournament.Type.Weekly, "2024-06-10 17:00", "2024-06-10 17:00", 7 * 24 * 60)]
	[InlineData(Tournament.Type.Daily, "2024-06-10 16:00", "2024-06-09 17:00", 24 * 60)]
	[InlineData(Tournament.Type.Daily, "2024-06-10 18:00", "2024-06-10 17:00", 24 * 60)]
	[InlineData(Tournament.Type.Hourly, "2024-06-10 10:42:13.5", "2024-06-10 10:00", 60)]
	[InlineData(Tournament.Type.Min15, "2024-06-10 10:44:59", "2024-06-10 10:30", 15)]
	[InlineData(Tournament.Type.Min5, "2024-06-10 10:44:59", "2024-06-10 10:40", 5)]
	public void TournamentsRunFromTheirStartToAMillisecondBeforeTheNext(Tournament.Type type, string time, string start, int minutes)
	{
		DateTime at = DateTime.Parse(time, CultureInfo.InvariantCulture);
		DateTime expected = DateTime.Parse(start, CultureInfo.InvariantCulture);

		// A time exactly on a boundary starts the new period, and a second before it still belongs
		// to the old one. The end is the next start less one millisecond.
		Assert.Equal(expected, Tournament.TournamentStart(at, type));
		Assert.Equal(expected.AddMinutes(minutes).AddMilliseconds(-1), Tournament.TournamentEnd(at, type));
	}

	// Ann 4200 is first and Ben 1500 second; a run's score is sent only above the best, and passes the highest-ranked
	// friend it beats (J27 passes one).
	[Theory]
	[InlineData(0, null, false, new[] { "#1 Ann 4200", "#2 Ben 1500", "#3 Player 0" })]
	[InlineData(1500, null, true, new[] { "#1 Ann 4200", "#2 Ben 1500", "#3 Player 1500" })]
	[InlineData(5000, "Ann", true, new[] { "#1 Player 5000", "#2 Ann 4200", "#3 Ben 1500" })]
	public void ARankUpIsTheHighestRankedFriendPassed(int score, string passed, bool sent, string[] rows)
	{
		TestWorld.NewDataFolder();
		OnlineTests.StartWithFriends(4200, 1500);
		bool closed = false;
		// The callback is expected to run only when no rank-up popup is shown.
		Leaderboard.RankUpPopupClosed = () => closed = true;
		ScoreData data = new ScoreData();
		data.score = score;
		Leaderboard.instance.UpdateScore(data);
		TestWorld.Step(2);

		Assert.Equal(passed, RankUpPopup.RankUpData == null ? null : RankUpPopup.RankUpData.item2.name);
		Assert.Equal(passed == null, closed);
		Assert.Equal(passed != null, GameObject.Find("RankUpPopup(Clone)") != null);
		// Only list items with a score text count as rows. A score equal to Ben's 1500 ranks below
		// him, so nobody is passed.
		Assert.Equal(rows, Leaderboard.instance.GetComponentsInChildren<LBListItem>().Where(i => i.scoreText)
			.Select(i => i.rankText.text + " " + i.nameText.text + " " + i.scoreText.text));
		// When no send is expected, the wait is cut to 20 steps.
		Assert.Equal(sent, TestWorld.StepUntil(() => TestWorld.Received().Any(r => r[4] == 11), sent ? 300 : 20));
	}

	// A tournament saved as running when the game was last closed is reported at the next sign-in once it has ended.
	[Theory]
	[InlineData(-1, true)]
	[InlineData(0, false)]
	public void ASavedTournamentIsReportedAtSignInOnlyWhenEnded(int days, bool reported)
	{
		TestWorld.NewDataFolder();
		// A days value of -1 saves yesterday's daily start, a tournament that has ended. A value
		// of 0 saves the one still running.
		DateTime saved = Tournament.TournamentStart(DateTime.UtcNow, Tournament.Type.Daily).AddDays(days);
		Preference profile = new Preference(Leaderboard.Folder + "profile.txt");
		profile.SetLong("TournamentStart", saved.Ticks);
		profile.SetByte("TournamentType", (byte)Tournament.Type.Daily);
		profile.Save();
		OnlineTests.StartWithFriends(4200, 0);
		TestWorld.StepUntil(() => TestWorld.Received().Any(r => r[4] == 14), reported ? 300 : 5);

		byte[] top = TestWorld.Received().LastOrDefault(r => r[4] == 14);
		Assert.Equal(reported, top != null);
		if (reported)
		{
			// The reported start is the saved one less 1969 years, in milliseconds (ticks divided
			// by 10000), read at offset 7.
			Assert.Equal((long)(saved.AddYears(-1969).Ticks / 10000d), BitConverter.ToInt64(top, 7));
		}
		// Either way the profile is left holding the current tournament's start.
		Assert.Equal(Tournament.CurrentStarted().Ticks, Leaderboard.instance.pref.GetLong("TournamentStart", 0));
	}

	[Fact]
	public void WithoutTheServerThePlayerStaysOfflineUnderTheNoConnectionSign()
	{
		TestWorld.NewDataFolder();
		GameServer server = GameServer.Start();
		// Stopping the server before the sandbox starts makes the connection fail, while the
		// sign-in string still leaves FacebookManager logged in.
		server.Stop();
		TestWorld.StartSandbox("100001;Player", server);
		Assert.True(TestWorld.StepUntil(() => Leaderboard.instance.status.status == LBStatusIndicator.Status.NoConnection, 300));

		Assert.False(Leaderboard.instance.account.Online);
		Assert.True(FacebookManager.IsLoggedIn);
		Assert.False(Leaderboard.instance.status.facebookLogin.active);
		Assert.DoesNotContain("Facebook_RequestFriendList()", NativePlugin.Calls);
		Assert.Equal(0, Leaderboard.instance.list.Count);
	}
}
