/*
 * xUnit tests that drive game scripts through a test Engine: each test adds a component to a new
 * GameObject, steps frames with Engine.Frame or PlayTests.Run, then checks what the script left in
 * Application, PlayerPrefs, GUI or AdMobAndroid. xUnit builds a fresh instance for each test, so
 * the constructor runs Engine.Reset before every one.
 */
using UnityEngine;
using Xunit;

public class ScriptTests {
	public ScriptTests () {
		Engine.Reset();
	}

	[Fact]
	public void BootLoadsTheFirstLevel () {
		new GameObject().AddComponent<StartGame>();
		Engine.Frame();
		Assert.Equal("1", Application.levelRequested);
	}

	[Fact]
	public void EffectUnlocksAndLoadsTheStage () {
		new GameObject().AddComponent<EffectDestroyer>();
		Assert.Equal(100, PlayerPrefs.GetInt("Level_2"));
		// After 235 frames no load is requested yet, but after 245 it is, so the load falls within
		// that ten-frame window.
		PlayTests.Run(235);
		Assert.Null(Application.levelRequested);
		PlayTests.Run(10);
		Assert.Equal("Level_2", Application.levelRequested);
	}

	[Fact]
	public void LockHidesTheStageUntilUnlocked () {
		GameObject locked = new GameObject();
		locked.AddComponent<Lock>();
		Engine.Frame();
		PlayerPrefs.SetInt("Level_2", 100);
		GameObject unlocked = new GameObject();
		unlocked.AddComponent<Lock>();
		Engine.Frame();
		// The first Lock ran its frame before the key was set, so it stays hidden.
		Assert.False(locked.activeSelf);
		Assert.True(unlocked.activeSelf);
	}

	[Fact]
	public void FpsDrawsTheFramesOfTheLastSecond () {
		new GameObject().AddComponent<FPS>();
		PlayTests.Run(200);
		Assert.InRange(int.Parse(GUI.lastLabel), 60, 62);
	}

	[Fact]
	public void AntiCheatPointsAddOnlyForOne () {
		TerrainBehavior tb = new GameObject().AddComponent<TerrainBehavior>();
		FSAchievements achievements = new FSAchievements(tb);
		Assert.True(achievements.SetAntiChitPoints(1));
		// Only the value 1 is accepted; 2 returns false.
		Assert.False(achievements.SetAntiChitPoints(2));
		Assert.Equal(tb.antiChitPoints, achievements.GetAntiChitPoints());
	}

	[Fact]
	public void AdmobShowsABannerForItsAdUnit () {
		new GameObject().AddComponent<Admob>();
		Engine.Frame();
		Assert.Equal("YOUR_ADMOB_AD_UNIT_ID Banner TOP_CENTER", AdMobAndroid.banner);
	}
}
