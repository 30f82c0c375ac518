/*
 * A pickup that, when the player touches it, may spend crystals to grant a bonus, then spawns an
 * effect and removes itself. It adds a MotionBehavior at start and reaches the shared game state
 * through that component's tb.
 */
using UnityEngine;

public class ChestBehavior : MonoBehaviour {
	public Bonus bonus;
	public int value = 5;
	public int crystalls = 10;
	public int chance = 20;
	public int chanceOpen = 50;
	public string stage;
	public GameObject takeEffect;
	
	private MotionBehavior mb;
	// Use this for initialization
	void Start () {
		mb = gameObject.AddComponent("MotionBehavior") as MotionBehavior;
		this.gameObject.tag = "Chest";
	}
	
	// Update is called once per frame
	void Update () {
	}
	public void Check(){
		int rnd = Random.Range(0,100);
		// Random.Range(0,100) gives 0 to 99, so chanceOpen 50 opens on 50 of 100 values, and only
		// if the player holds at least the crystal cost.
		if(rnd<chanceOpen && mb.tb.crystalls >= crystalls){
		mb.tb.crystalls -= crystalls;
		switch(bonus){
			case Bonus.Live:
				mb.tb.lives += value;
			break;
			case Bonus.Slow:
				mb.tb.setAction(new FSAction(FSAction.FSAct.SlowMo, value));
			break;
			case Bonus.Stage:
			if(mb.tb.crystalls <= PlayerPrefs.GetInt("Crystalls", 0)+mb.tb.antiChitPoints)
			{
				PlayerPrefs.SetInt("Crystalls", mb.tb.crystalls);
			}
			PlayerPrefs.SetInt("CurrentPoints", mb.tb.points);
			break;
		}
		}
	}
	
	void OnTriggerEnter2D(Collider2D coll){
		if(coll.gameObject.tag == "Player"){
			Check ();
			if(takeEffect != null)
				Instantiate(takeEffect, transform.position, Quaternion.identity);
			Destroy(gameObject);
		}
	}
	
	public enum Bonus{Slow, Live, Stage};
}
