/*
 * Typed values set on one Preference and saved are read back by a new Preference on the same path.
 * A name asked for with a default keeps that default across a save. Starting the sandbox turns an
 * old seven-line text profile into a valid Preference file and deletes the connections file.
 */
using System;
using System.IO;
using Xunit;

// J39: the leaderboard profile is kept in a "PR01" Preference file.
public class ProfileTests
{
	[Fact]
	public void SavedValuesLoadAgainWithTheirTypes()
	{
		string path = Path.Combine(TestWorld.NewDataFolder(), "profile.txt");
		Preference pref = new Preference(path);
		Assert.False(pref.Exists);
		pref.SetLong("TournamentStart", 638000000000000000L);
		pref.SetByte("TournamentType", 3);
		pref.SetString("FacebookId", "1001");
		// A 300-character string checks that long values come back whole.
		pref.SetString("Friends", new string('x', 300));
		pref.SetBool("GameCenterActive", true);
		pref.Save();

		Preference loaded = new Preference(path);
		Assert.True(loaded.IsValid);
		Assert.Equal(5, loaded.Count);
		Assert.Equal(638000000000000000L, loaded.GetLong("TournamentStart", 0));
		Assert.Equal(3, loaded.GetByte("TournamentType", 0));
		Assert.Equal("1001", loaded.GetString("FacebookId", ""));
		Assert.Equal(new string('x', 300), loaded.GetString("Friends", ""));
		Assert.True(loaded.GetBool("GameCenterActive", false));
		Assert.Equal("PR01", new string(new BinaryReader(File.OpenRead(path)).ReadChars(4)));
	}

	[Fact]
	public void MissingNamesAnswerTheirDefaultAndAreKept()
	{
		string path = Path.Combine(TestWorld.NewDataFolder(), "profile.txt");
		Preference pref = new Preference(path);
		Assert.Equal(7, pref.GetInt("Runs", 7));
		pref.Save();
		// GetInt on a missing name stores the default, so the save writes it and a reader asking
		// with default 0 still gets 7.
		Assert.Equal(7, new Preference(path).GetInt("Runs", 0));
	}

	[Fact]
	public void TheLeaderboardConvertsAnOldTextProfile()
	{
		TestWorld.NewDataFolder();
		DateTime created = DateTime.UtcNow.AddDays(3);
		File.WriteAllLines(Leaderboard.Folder + "profile.txt", new string[] { "1234", "True", "5678", "False", "900", "2", created.Ticks.ToString() });
		File.WriteAllText(Leaderboard.Folder + "connections", "");

		TestWorld.StartSandbox();

		Preference pref = new Preference(Leaderboard.Folder + "profile.txt");
		Assert.True(pref.IsValid);
		Assert.False(pref.GetBool("GameCenterActive", true));
		// The file's last line holds ticks three days ahead, so the expected start is the weekly
		// start for about now. GameCenterActive comes out false although the fallback asked for is
		// true.
		Assert.Equal(Tournament.TournamentStart(created.AddDays(-3), Tournament.Type.Weekly).Ticks, pref.GetLong("TournamentStart", 0));
		Assert.False(File.Exists(Leaderboard.Folder + "connections"));
	}
}
