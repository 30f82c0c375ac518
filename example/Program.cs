// The start: plays the engine's part. It loads scene 0, builds each level that the game asks for as its scene
// file would hold it, runs frames at 60 a second and feeds the taps read from standard input.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Program {
	// Standard input: one line a tap, the frames to run before it. The argument: the most frames to run.
	public static void Main (string[] args) {
		var taps = new List<int>();
		for (string line; (line = Console.ReadLine()) != null;)
			if (line.Trim() != "") taps.Add(int.Parse(line));
		Play(taps, args.Length > 0 ? int.Parse(args[0]) : 3600);
	}

	// Plays from StartGame on; after the last tap it runs on until the game is over.
	public static TerrainBehavior Play (List<int> taps, int most) {
		new GameObject("Boot").AddComponent<StartGame>();
		var tapAt = new HashSet<int>();
		int last = 0, second = 0;
		foreach (int wait in taps) tapAt.Add(last += wait);
		TerrainBehavior tb = null;
		string level = "0";
		for (int frame = 0; frame < most && (frame <= last || tb == null || tb.mode != TerrainBehavior.Mode.Result); frame++) {
			if (Application.levelRequested != null) {
				level = Application.levelRequested;
				Engine.Load();
				tb = Build(level);
			}
			Engine.Frame(tapAt.Contains(frame));
			if (tb != null && Time.time >= second + 1) Report(tb, second = (int)Time.time);
		}
		Report(tb, Time.time);
		Console.WriteLine("level " + level);
		foreach (string key in new[] { "Points", "Crystalls", "CurrentPoints", "Counter", "GeneralTime", "Level_2" })
			Console.WriteLine(key + " " + PlayerPrefs.GetInt(key));
		return tb;
	}

	static void Report (TerrainBehavior tb, float time) =>
		Console.WriteLine($"{time:0.##}s {tb.mode} points {tb.points} lives {tb.lives} crystals {tb.crystalls} fps {GUI.lastLabel}");

	// The play scene: camera, ghost, columns from the ground and the top to a gap at y -1 to 1, crystals between them, a chest, terrain, top and back pieces.
	public static TerrainBehavior Build (string level) {
		GameObject cam = Obj("Main Camera", "MainCamera", 0, 0, 0, 0);
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		TerrainBehavior tb = cam.AddComponent<TerrainBehavior>();
		tb.hero = Obj("Ghost", "Player", -3, 0, 0.6f, 0.6f);
		tb.hero.AddComponent<AudioSource>();
		tb.hero.AddComponent<HeroBehavior>();
		new GameObject("Ghost sprite").AddComponent<Animation>().transform.parent = tb.hero.transform;
		for (int i = 0; i < 8; i++) {
			Obj("Column", "Column", 4 + 4 * i, i % 2 == 0 ? -1001 : 1001, 1, 2000).AddComponent<MotionBehavior>();
			Obj("Crystal", "Crystall", 6 + 4 * i, 0, 0.5f, 0.5f).AddComponent<MotionBehavior>();
		}
		tb.lastColliderPos = 34;
		foreach (MotionBehavior.Mode mode in new[] { MotionBehavior.Mode.Terrain, MotionBehavior.Mode.Top, MotionBehavior.Mode.Back })
			for (int i = 0; i < 6; i++) {
				GameObject piece = Obj("" + mode, "" + mode, -5 + 5 * i, mode == MotionBehavior.Mode.Terrain ? -4.5f : 4.5f, 5, mode == MotionBehavior.Mode.Back ? 0 : 1);
				piece.AddComponent<MotionBehavior>().mode = mode;
				new GameObject("Variant").transform.parent = piece.transform;
				new GameObject("Variant").transform.parent = piece.transform;
			}
		tb.lastTerrainPos = tb.lastTopPos = tb.lastBackPos = 20;
		ChestBehavior chest = Obj("Chest", "Untagged", 7, 0, 0.6f, 0.6f).AddComponent<ChestBehavior>();
		chest.crystalls = 1;
		chest.chanceOpen = 100;
		chest.bonus = level == "1" ? ChestBehavior.Bonus.Stage : ChestBehavior.Bonus.Live;
		if (level == "1") {
			chest.takeEffect = new GameObject("Stage effect");
			Engine.scene.Remove(chest.takeEffect);
			chest.takeEffect.AddComponent<EffectDestroyer>();
			new GameObject("FPS").AddComponent<FPS>();
		}
		new GameObject("Ads").AddComponent<Admob>();
		FacebookLogin login = new GameObject("Facebook").AddComponent<FacebookLogin>();
		login.NameUser = login.gameObject.AddComponent<tk2dTextMesh>();
		login.ImageUser = login.gameObject.AddComponent<tk2dSpriteFromTexture>();
		return tb;
	}

	// An object of the scene at (x, y) with a sprite w units wide, and a w by h box collider when h > 0.
	public static GameObject Obj (string name, string tag, float x, float y, float w, float h) {
		GameObject g = new GameObject(name) { tag = tag };
		g.transform.position = new Vector2(x, y);
		g.AddComponent<SpriteRenderer>().sprite = new Sprite { textureRect = new Rect(0, 0, 100 * w, 100 * h) };
		if (h > 0) g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		return g;
	}
}
