/*
 * Drives scrolling obstacles and scenery while the game speed is positive. Each obstacle scores
 * one point when the hero passes it. Pieces that go off screen behind the hero are queued in the
 * terrain controller's lists. Obstacles are only queued. Terrain, top and back pieces are reused
 * by MoveTerrain, which moves a random queued piece to follow the last placed piece of the same
 * kind.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotionBehavior : MonoBehaviour {
	public enum Mode{Collider, Terrain, Top, Back};
	public Mode mode;
	public TerrainBehavior tb;
	private bool firstTimeVisible = false;
	public float speed {get{return tb.speed;}}
	private bool given = false;
	// Use this for initialization
	void Start () {
		tb = Camera.main.GetComponent<TerrainBehavior>();
	}
	
	// Update is called once per frame
	void Update () {
		if(speed > 0){
		// Each collider scores one point once, and crystals and chests never score.
		if(transform.position.x < tb.hero.transform.position.x && given == false && mode == Mode.Collider && tag != "Crystall" && tag != "Chest"){
			HeroBehavior hb = tb.hero.GetComponent<HeroBehavior>();
			if(hb.soundLoose != null && hb.soundLoose.isReadyToPlay)
			tb.hero.audio.PlayOneShot (hb.soundLoose);
			tb.points ++ ;
			given = true;
		}
		if(renderer.isVisible == true  && firstTimeVisible == false){
			firstTimeVisible = true;
			// Seen again after it came back ahead, it scores again when passed.
			given = false;
		}
		if(renderer.isVisible == false){
			// Only pieces that were seen on screen and are now off screen behind the hero are
			// queued.
			if (transform.position.x < tb.hero.transform.position.x  && firstTimeVisible == true){
				List<GameObject> obj = new List<GameObject>();
				
				switch(mode){
				case Mode.Collider:
				firstTimeVisible = false;
				// The Contains check keeps each obstacle in the list only once.
				if(!tb.unrenderedColliders.Contains(gameObject))tb.unrenderedColliders.Add (gameObject);
				break;
				case Mode.Terrain:
				obj = tb.unrenderedTerrains;
				break;
				case Mode.Top:
				obj = tb.unrenderedTops;
				break;
				case Mode.Back:
				obj = tb.unrenderedBacks;
				break;
				}
				
				if(mode != Mode.Collider)
				MoveTerrain(obj);
				
			}
		}
		}
	}
	
	void MoveTerrain(List<GameObject>objects){	
		if(!objects.Contains(gameObject))objects.Add (gameObject);
		// A single queued piece is never moved, so at least two must be off screen before one is
		// reused.
		if(objects.Count>1){
			float lastPos = 0;	
			switch(mode){
				case Mode.Terrain:
				lastPos = tb.lastTerrainPos;
				break;
				case Mode.Top:
				lastPos = tb.lastTopPos;
				break;
				case Mode.Back:
				lastPos = tb.lastBackPos;
				break;		
			}					
			// A random queued piece is chosen, which need not be this one.
			int i = Random.Range(0,objects.Count);
			// The new x is lastPos - 0.1 + width*scale/100; for example, lastPos 10 and a
			// 512-pixel sprite at scale 1 give 10 - 0.1 + 5.12 = 15.02.
			float width = objects[i].GetComponent<SpriteRenderer>().sprite.textureRect.width;
			objects[i].transform.position = new Vector2(lastPos - 0.1f +
			      (width* objects[i].transform.localScale.x/100) 
					, objects[i].transform.position.y);
			// The next piece of this kind goes after this one.
			lastPos = objects[i].transform.position.x;
			if(mode == Mode.Terrain) tb.lastTerrainPos = lastPos;
			if(mode == Mode.Top) tb.lastTopPos = lastPos;
			if(mode == Mode.Back) tb.lastBackPos = lastPos;

			// Turns off every child and then turns one random child back on, so each reused piece
			// shows a single variant.
			for(int w = 0; w < objects[i].transform.childCount; w++){
				objects[i].transform.GetChild(w).gameObject.SetActive(false);
			}
			if(objects[i].transform.childCount > 0)
				objects[i].transform.GetChild(Random.Range(0,objects[i].transform.childCount)).gameObject.SetActive(true);
			
			// The placed piece leaves the queue, and the others wait for a later call.
			objects.RemoveAt(i);
		}
	}
}
