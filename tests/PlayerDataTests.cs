/*
 * Checks that adding a PlayerData component to a new GameObject makes it PlayerData.current and
 * loads its fields from PlayerPrefs. With an empty data folder it instead starts from its own
 * defaults and writes them back.
 */
using UnityEngine;
using Xunit;

// J1, loading half: PlayerData.Awake reads the saved player.
public class PlayerDataTests
{
	[Fact]
	public void AwakeLoadsTheSavedPlayer()
	{
		TestWorld.NewDataFolder();
		PlayerPrefs.SetInt("player_softCurrency", 1234);
		PlayerPrefs.SetInt("player_hardCurrency", 56);
		PlayerPrefs.SetInt("player_XP", 4);
		PlayerPrefs.SetInt("player_Level", 2);
		PlayerPrefs.SetInt("player_XPToLevelup", 10);
		PlayerPrefs.SetInt("player_item_0_2", 1);
		PlayerPrefs.SetInt("player_equipped_kart", 2);
		PlayerPrefs.SetInt("player_equipped_hat", 1);
		PlayerPrefs.SetInt("player_powerup_" + (int)PowerupType.Revive, 3);
		PlayerPrefs.SetInt("settings_music", 0);

		PlayerData data = new GameObject("PlayerData").AddComponent<PlayerData>();

		Assert.Same(data, PlayerData.current);
		Assert.Equal(1234, data.softCurrency);
		Assert.Equal(56, data.hardCurrency);
		Assert.Equal(4, data.Experience);
		Assert.Equal(2, data.Level);
		Assert.Equal(10, data.XPToNextLevelUp);
		Assert.True(data.IsItemOwned(0, 2));
		Assert.False(data.IsItemOwned(1, 1));
		// Only the first and third slots are saved here. The second keeps 0 and the fourth keeps
		// -1, the same values a fresh player gets in those slots.
		Assert.Equal(new int[] { 2, 0, 1, -1 }, data.EquippedItems);
		Assert.Equal(3, data.GetPwerupCount(PowerupType.Revive));
		Assert.False(data.MusicEnabled);
		Assert.True(data.SfxEnabled);
	}

	[Fact]
	public void AFreshPlayerGetsTheDefaults()
	{
		TestWorld.NewDataFolder();

		PlayerData data = new GameObject("PlayerData").AddComponent<PlayerData>();

		Assert.Equal(data.startingSC, data.softCurrency);
		Assert.Equal(data.startingHC, data.hardCurrency);
		Assert.Equal(0, data.Level);
		Assert.Equal(data.XPLevels[0], data.XPToNextLevelUp);
		Assert.True(data.IsItemOwned(0, 0));
		Assert.True(data.IsItemOwned(1, 0));
		Assert.False(data.IsItemOwned(0, 1));
		Assert.Equal(new int[] { 0, 0, -1, -1 }, data.EquippedItems);
		Assert.Equal(new int[] { 0, 0, 0 }, data.powerups);
		Assert.True(data.MusicEnabled);
		// The default hard currency is already in PlayerPrefs right after the component is added,
		// so loading a fresh player also saves it.
		Assert.Equal(data.startingHC, PlayerPrefs.GetInt("player_hardCurrency"));
	}
}
