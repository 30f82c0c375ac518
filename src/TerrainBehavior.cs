using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The state of a run, on the main camera: mode, speed, lives, score, crystals, the pieces that left the view
/// and the action in force. Passed obstacles come back ahead of the ghost.
/// </summary>
public class TerrainBehavior : MonoBehaviour {
	public enum Mode{Menu, Game, Pause, Result};
	public Mode mode = Mode.Game;
	public float speed = 2;
	public int lives = 3;
	public int points;
	public int crystalls;
	public int antiChitPoints = 10;
	public float bigTimer;
	public GameObject hero;
	public float slowMoScale = 0.5f;
	public float colliderSpace = 2;
	public float lastColliderPos, lastTerrainPos, lastTopPos, lastBackPos;
	public List<GameObject> unrenderedColliders = new List<GameObject>();
	public List<GameObject> unrenderedTerrains = new List<GameObject>();
	public List<GameObject> unrenderedTops = new List<GameObject>();
	public List<GameObject> unrenderedBacks = new List<GameObject>();
	private FSAction action;
	
	// Use this for initialization
	void Start () {
		// Carries on from what a Stage chest or a game over stored.
		points = PlayerPrefs.GetInt("CurrentPoints", 0);
		crystalls = PlayerPrefs.GetInt("Crystalls", 0);
		bigTimer = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if(action != null && action.ended){
			Time.timeScale = 1;
			action = null;
		}
		// Each obstacle left behind comes back colliderSpace after the last one placed, collider on and active.
		foreach(GameObject obj in unrenderedColliders){
			lastColliderPos += colliderSpace;
			obj.transform.position = new Vector2(lastColliderPos, obj.transform.position.y);
			obj.SetActive(true);
			obj.GetComponent<Collider2D>().enabled = true;
		}
		unrenderedColliders.Clear();
	}
	
	public void setAction(FSAction _action){
		action = _action;
		if(action.act == FSAction.FSAct.SlowMo)
			Time.timeScale = slowMoScale;
	}
	
	public void ResultView(){
		mode = Mode.Result;
	}
}
