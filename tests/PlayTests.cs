/*
 * Plays the scene that Program.Build makes, one Engine.Frame at a time, and checks the ghost's
 * motion, hits, scoring, the return of passed pieces, chests and slow motion. The constructor
 * gives each test a fresh engine. The assembly attribute keeps xUnit from running tests in
 * parallel, because the scene, Time and PlayerPrefs are static and shared. Run taps only in the
 * first of its frames, and Find returns the first object of a name in build order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The play scene that the start builds: ghost at (-3, 0), columns at x 4, 8, ... with a gap at y -1 to 1,
// crystals between them, a chest at x 7, terrain, top and back pieces 5 wide from x -5 to 20.
public class PlayTests {
	TerrainBehavior tb;
	GameObject hero;

	public PlayTests () {
		Engine.Reset();
		tb = Program.Build("Level_2");
		hero = tb.hero;
	}

	public static GameObject Find (string name) => Engine.scene.First(g => g.name == name);

	public static void Run (int frames, bool tap = false) {
		for (int i = 0; i < frames; i++) Engine.Frame(tap && i == 0);
	}

	float Y => hero.transform.position.y;

	[Fact]
	public void TheStartPlaysUntilTheGameIsOver () {
		Engine.Reset();
		// The waits add up to taps at frames 13, 61, 108, 156, 203, 251, 308, 356 and 384, and
		// 1000 frames is the cap.
		TerrainBehavior end = Program.Play(new List<int> { 13, 48, 47, 48, 47, 48, 57, 48, 28 }, 1000);
		Assert.Equal(TerrainBehavior.Mode.Result, end.mode);
		Assert.Equal(100, PlayerPrefs.GetInt("Level_2"));
		Assert.Equal(3, PlayerPrefs.GetInt("Points"));
		Assert.Equal(1, PlayerPrefs.GetInt("Counter"));
	}

	[Fact]
	public void TapJumpsUnlessTheGhostFollowsAParent () {
		// After one tap the ghost should peak near y 1.5 at about 0.4 s and then fall, with the
		// camera kept 3 units ahead in x.
		Run(1, true);
		float top = 0, topTime = 0;
		for (int i = 0; i < 40; i++) {
			Engine.Frame();
			if (Y > top) { top = Y; topTime = Time.time; }
		}
		Assert.InRange(top, 1.4f, 1.6f);
		Assert.InRange(topTime, 0.36f, 0.44f);
		Assert.True(Y < top);
		Assert.Equal(hero.transform.position.x + 3, Camera.main.transform.position.x, 3);
		HeroBehavior hb = hero.GetComponent<HeroBehavior>();
		// While parent is set the tap is expected to do nothing, so the next frame still moves the
		// ghost down.
		hb.parent = hero.transform;
		Run(1, true);
		hb.parent = null;
		float y = Y;
		Run(1);
		Assert.True(Y < y);
	}

	[Fact]
	public void MenuBobsAroundTheStart () {
		tb.mode = TerrainBehavior.Mode.Menu;
		float low = 0, high = 0;
		for (int i = 0; i < 120; i++) {
			Engine.Frame();
			low = Math.Min(low, Y);
			high = Math.Max(high, Y);
		}
		// In Menu mode, over two seconds the ghost should stay within about 0.2 of y 0.
		Assert.InRange(low, -0.21f, -0.2f);
		Assert.InRange(high, 0.2f, 0.21f);
	}

	[Fact]
	public void PauseGlidesRight () {
		tb.mode = TerrainBehavior.Mode.Pause;
		Run(60);
		Assert.Equal(0, Y);
		// Sixty frames of Pause take x from -3 to -1, which is 2 units in one second, while y
		// stays 0.
		Assert.Equal(-1, hero.transform.position.x, 3);
	}

	[Theory]
	[InlineData("Column", false, 2)]
	[InlineData("Terrain", false, 2)]
	[InlineData("Top", false, 3)]
	[InlineData("Top", true, 2)]
	public void TouchingCostsALife (string name, bool deadTop, int lives) {
		Apsalar.events.Clear();
		hero.GetComponent<HeroBehavior>().deadTop = deadTop;
		GameObject thing = Find(name);
		// Putting the ghost on the object makes them overlap in the next frame. A column's
		// collider is expected to be switched off after the hit, while terrain and top keep
		// theirs. A top costs a life only with deadTop.
		hero.transform.position = thing.transform.position;
		Run(1);
		Assert.Equal(lives, tb.lives);
		Assert.Equal(lives == 2, Apsalar.events.Contains("DeadPlayer"));
		Assert.Equal(name != "Column", thing.GetComponent<Collider2D>().enabled);
	}

	[Theory]
	[InlineData(15, 15)]
	[InlineData(16, 5)]
	public void LastLifeEndsTheGame (int crystalls, int stored) {
		PlayerPrefs.SetInt("Crystalls", 5);
		PlayerPrefs.SetInt("Points", 3);
		// One frame first lets Start read the prefs, so the values set below are not overwritten
		// by it.
		Run(1);
		tb.lives = 1;
		tb.points = 7;
		tb.crystalls = crystalls;
		// Moving bigTimer 90 s back makes the run 90 s long, which should be stored as
		// GeneralTime.
		tb.bigTimer -= 90;
		// (3.5, -2) overlaps the first column, which spans x 3.5 to 4.5 and reaches up to y -1.
		hero.transform.position = new Vector2(3.5f, -2);
		Run(1);
		Assert.Equal(TerrainBehavior.Mode.Result, tb.mode);
		Assert.Equal(0, tb.speed);
		Assert.Equal(7, PlayerPrefs.GetInt("Points"));
		Assert.Equal(stored, PlayerPrefs.GetInt("Crystalls"));
		Assert.Equal(1, PlayerPrefs.GetInt("Counter"));
		Assert.Equal(90, PlayerPrefs.GetInt("GeneralTime"));
		Assert.Equal(0, PlayerPrefs.GetInt("CurrentPoints", -1));
		Vector3 at = hero.transform.position;
		Run(30);
		Assert.Equal(at, hero.transform.position);
	}

	[Fact]
	public void CrystalIsCollected () {
		GameObject crystal = Find("Crystal");
		hero.transform.position = crystal.transform.position;
		Run(1);
		Assert.Equal(1, tb.crystalls);
		Assert.Equal(3, tb.lives);
		Assert.False(crystal.activeSelf);
	}

	[Fact]
	public void PassedColumnsScoreOnce () {
		tb.mode = TerrainBehavior.Mode.Pause;
		// The chest is lifted out of the ghost's path, so only passing columns can add points.
		Find("Chest").transform.position = new Vector2(7, 10);
		Run(315);
		Assert.Equal(1, tb.points);
	}

	[Fact]
	public void PassedPiecesComeBackAhead () {
		tb.mode = TerrainBehavior.Mode.Pause;
		GameObject column = Find("Column");
		column.GetComponent<Collider2D>().enabled = false;
		Run(1200);
		// The first column returns at 34 + 2 = 36. TerrainBehavior.Update places it colliderSpace
		// after lastColliderPos, which Build set to 34, and turns its collider back on.
		Assert.Equal(36, column.transform.position.x);
		Assert.True(column.GetComponent<Collider2D>().enabled);
		Assert.Equal(9, tb.points);
		List<Transform> terrain = Engine.scene.Where(g => g.name == "Terrain").Select(g => g.transform).OrderBy(t => t.position.x).ToList();
		Assert.Equal(terrain.Count, terrain.Select(t => t.position.x).Distinct().Count());
		Assert.True(terrain.Last().position.x > hero.transform.position.x + 8);
		// Exactly one of the front terrain piece's two Variant children is expected to be active.
		Assert.Single(Enumerable.Range(0, 2), i => terrain.Last().GetChild(i).gameObject.activeSelf);
	}

	[Theory]
	[InlineData(ChestBehavior.Bonus.Live, 3)]
	[InlineData(ChestBehavior.Bonus.Slow, 3)]
	[InlineData(ChestBehavior.Bonus.Stage, 3)]
	[InlineData(ChestBehavior.Bonus.Live, 1)]
	public void ChestGivesItsBonusForItsCrystals (ChestBehavior.Bonus bonus, int crystalls) {
		ChestBehavior chest = Find("Chest").GetComponent<ChestBehavior>();
		chest.bonus = bonus;
		chest.crystalls = 2;
		// The effect is kept out of the scene, so a single object named Effect in the scene can
		// only be a copy made by the chest.
		Engine.scene.Remove(chest.takeEffect = new GameObject("Effect"));
		Run(1);
		tb.crystalls = crystalls;
		hero.transform.position = chest.transform.position;
		Run(1);
		// The chest costs 2. With 3 crystals it opens and leaves 1, while 1 crystal is too few and
		// stays 1. Live should raise lives from 3 to 8, Slow should halve timeScale, and Stage
		// should store crystals and points.
		bool opened = crystalls == 3;
		Assert.Equal(1, tb.crystalls);
		Assert.Equal(opened && bonus == ChestBehavior.Bonus.Live ? 8 : 3, tb.lives);
		Assert.Equal(opened && bonus == ChestBehavior.Bonus.Slow ? 0.5f : 1, Time.timeScale);
		Assert.Equal(opened && bonus == ChestBehavior.Bonus.Stage ? 1 : -1, PlayerPrefs.GetInt("Crystalls", -1));
		Assert.Equal(opened && bonus == ChestBehavior.Bonus.Stage ? tb.points : -1, PlayerPrefs.GetInt("CurrentPoints", -1));
		Assert.Single(Engine.scene, g => g.name == "Effect");
		Assert.DoesNotContain(chest.gameObject, Engine.scene);
	}

	[Fact]
	public void SlowMotionLastsUntilItEnds () {
		Run(1);
		// At timeScale 0.5 each frame adds 1/120 s of game time, so 100 frames are about 0.83 s
		// and 130 about 1.08 s. TerrainBehavior.Update restores timeScale to 1 once the action
		// reports ended.
		tb.setAction(new FSAction(FSAction.FSAct.SlowMo, 1));
		Run(100);
		Assert.Equal(0.5f, Time.timeScale);
		Run(30);
		Assert.Equal(1, Time.timeScale);
	}
}
