/*
 * Checks single rules inside a run in the sandbox: how flips and wheelies score and how the combo
 * is banked, and whether a crash keeps its combo under insurance. It also checks which powerup is
 * current at start and after one step, and that a level generated from a seed repeats. Each test
 * clears the data folder and saves a returning player before starting. Run's helpers move the kart
 * and report hits as the physics engine would.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules J8, J10, J11 and J12 rest on: stunt scoring and combo banking, insurance on a crash, the order in which
// powerups act, and the level generated from its seed.
public class RunRulesTests
{
	/// <summary>
	/// Rows traced: a 360-degree flip either way with 30 frames in the air scores 500. With 70
	/// frames the combo is 700 at multiplier 2, so 1400. Two turns in 70 frames make 3600. A flip
	/// during the first 30 frames, the spawn freeze, scores nothing.
	/// </summary>
	[Theory]
	[InlineData(-360, 30, true, 500)]
	[InlineData(360, 30, true, 500)]
	[InlineData(-360, 70, true, 1400)]
	[InlineData(-720, 70, true, 3600)]
	[InlineData(-360, 30, false, 0)]
	public void FlipsAndPerfectLandingsScoreTimesTheMultiplier(float degrees, int frames, bool afterSpawnFreeze, int score)
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		TestWorld.StartSandbox();
		Run.Start();
		if (afterSpawnFreeze)
		{
			TestWorld.Step(30);
		}

		Run.Fly(degrees, frames);
		// 170 steps give the combo time to bank, and a multiplier back at 0 shows it was banked.
		TestWorld.Step(170);

		Assert.Equal(score, Game.CurrentGame.scoreCounter.score);
		Assert.Equal(0f, StuntSettings.Instance.comboMultiplier);
	}

	[Fact]
	public void AWheelieScoresPerSecondAndRaisesTheMultiplierEverySecond()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		TestWorld.StartSandbox();
		Run.Start();
		TestWorld.Step(30);
		Transform kart = Game.CurrentGame.CurrentKart.transform.parent;

		// A 20-degree tilt held for 75 steps makes the wheelie, and 15 level steps end it before
		// combo and multiplier are read.
		kart.rotation = Quaternion.Euler(0, 0, 20);
		TestWorld.Step(75);
		kart.rotation = Quaternion.identity;
		TestWorld.Step(15);
		float combo = StuntSettings.Instance.comboScore;
		float multiplier = StuntSettings.Instance.comboMultiplier;
		TestWorld.Step(170);

		Assert.InRange(combo, 150f, 200f);
		Assert.Equal(2f, multiplier);
		// The banked score is the combo rounded up, times the multiplier of 2.
		Assert.Equal(Mathf.CeilToInt(combo) * 2, Game.CurrentGame.scoreCounter.score);
	}

	[Theory]
	[InlineData(true, 500)]
	[InlineData(false, 0)]
	public void InsuranceKeepsTheComboOfACrash(bool insured, int score)
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		PlayerPrefs.SetInt("player_powerup_" + (int)PowerupType.Revive, insured ? 1 : 0);
		TestWorld.StartSandbox();
		Run.Start();
		TestWorld.Step(30);
		KartController crashed = Game.CurrentGame.CurrentKart;
		Run.Fly(-360, 30);

		// The insured crash banks the 500 from the flip, while without insurance the combo is
		// lost.
		Run.HitTheLevel();

		Assert.True(TestWorld.StepUntil(() => crashed == null, 300));
		TestWorld.Step(60);
		Assert.Equal(score, Game.CurrentGame.scoreCounter.score);
	}

	[Fact]
	public void PowerupsActAtStartInOrderAndRevivalWaitsForTheEnd()
	{
		TestWorld.NewDataFolder();
		Run.SavePlayer();
		for (int i = 0; i < 3; i++)
		{
			PlayerPrefs.SetInt("player_powerup_" + i, 1);
		}
		TestWorld.StartSandbox();
		Run.Start();
		Game game = Game.CurrentGame;

		// Head start is current right after Play and the time powerup one step later. Revival
		// stays in powerUps until the run ends, and then it is destroyed.
		Assert.IsType<HeadStartPowerup>(game.currentPowerup);
		TestWorld.Step(1);
		Assert.IsType<TimePowerup>(game.currentPowerup);
		RevivalPowerup revival = Assert.IsType<RevivalPowerup>(Assert.Single(game.powerUps));
		Assert.Equal(new bool[] { true, true, true }, game.UsedPowerUps);
		Assert.True(Game.HasInsurance && Game.HasTimeBoost && Game.HasSpeedboost);

		Run.End();

		Assert.Empty(game.powerUps);
		Assert.True(revival == null);
		Assert.Null(game.currentPowerup);
		Assert.Equal(GameOverReason.TimeUp, game.gameOverReason);
	}

	[Fact]
	public void TheSameSeedGivesTheSameLevel()
	{
		KeyValuePair<float[], Vector3[]> first = Generate(7), again = Generate(7), other = Generate(8);

		Assert.Equal(first.Key, again.Key);
		Assert.NotEmpty(first.Value);
		Assert.Equal(first.Value, again.Value);
		Assert.NotEqual(first.Key, other.Key);
	}

	// the chunks' slopes and the coins' places once the kart has driven 48 chunks along a level from that seed
	static KeyValuePair<float[], Vector3[]> Generate(int seed)
	{
		TestWorld.NewDataFolder();
		Level.usePreferredSeed = true;
		Level.preferredSeed = seed;
		TestWorld.StartSandbox();
		Transform kart = Game.CurrentGame.CurrentKart.transform.parent;
		for (int i = 0; i < 48; i++)
		{
			// Each step moves the kart one chunk width forward, so the level keeps generating
			// chunks and coins ahead of it.
			kart.position += new Vector3(LevelChunk.SCALE_X, 0, 0);
			TestWorld.Step(1);
		}
		Assert.Equal(seed, Level.Current.seed);
		return new KeyValuePair<float[], Vector3[]>(Run.Chunks().Select(c => c.rotation).ToArray(),
			Object.FindObjectsOfType(typeof(Coin)).Cast<Coin>().Select(c => c.transform.position).OrderBy(p => p.x).ToArray());
	}
}
