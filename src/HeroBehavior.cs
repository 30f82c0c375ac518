/*
 * Moves the player character and the main camera each frame according to the terrain controller's
 * mode, and handles the character's collisions. In Game mode a tap starts a jump and height
 * follows a falling curve. In Menu mode the character bobs around its starting height, and in
 * Pause it only drifts forward. Hitting an obstacle costs a life; at zero lives the best score,
 * play time and crystals are saved and the result view is shown. Crystals are collected instead of
 * costing a life.
 */
using UnityEngine;

public class HeroBehavior : MonoBehaviour {
	public float mass = 2;
	public Transform parent;
	public float height = 3;
	public float gravity = 10;
	
	public float offset = 0.2f;
	public float offspeed = 0.5f;
	public TerrainBehavior tb;

	private float speed, start, v;
	private float target;
	private float sign;
	public AudioClip soundAttack;
	public GameObject effectAttack;

	public AudioClip soundLoose;
	public AudioClip soundJump;
	public AudioClip soundDead;
	public GameObject effectDead;
	
	public bool deadTop = false;
	
	private Camera cameraMain;
	private Animation animation;
	public string animAttack = "ghost_attack_spin";
	public string animMove = "ghost_idle_side_to_side";
	public string animDead = "ghost_panic";
	
	// Use this for initialization
	void Start () {
		cameraMain = Camera.main;
		tb = cameraMain.GetComponent<TerrainBehavior>();
		start = Time.time;
		v = 0;	
		speed = 0;
		target = transform.position.y;
		sign = 1;
		animation = GetComponentInChildren<Animation>();
	}
	
	// Update is called once per frame
	void Update () {
		if(tb.mode != TerrainBehavior.Mode.Result)
		switch(tb.mode){
			case TerrainBehavior.Mode.Game:
				if(animMove != null && !animation.isPlaying){
					animation.Play (animMove);
				}
				// Taps are ignored while the character is attached to a parent transform.
				if (Input.GetMouseButtonDown(0)  && parent == null)
						Jump();
				
				// Velocity is recomputed from the time of the last jump as speed - mass*gravity*t.
				// With defaults height 3, gravity 10 and mass 2, speed is sqrt(60), about 7.75, so
				// v reaches 0 after about 0.39 s.
				float time = Time.time - start;
				v = speed - mass* gravity * time;
				
				// With a parent, vertical speed is proportional to the height gap, which pulls the
				// character toward the parent's height.
				if (parent != null)
					v = (parent.position.y - transform.position.y) * Mathf.Sqrt(2 * gravity);
					
				transform.position = new Vector2(transform.position.x + tb.speed * Time.deltaTime, transform.position.y 
					+ v * Time.deltaTime );
				// The camera moves forward by the same step as the character and keeps z at -10.
				cameraMain.transform.position = new Vector3(cameraMain.transform.position.x + tb.speed * Time.deltaTime, cameraMain.transform.position.y, -10);
			break;
			
			case TerrainBehavior.Mode.Menu:
				// Direction flips when the character leaves the band target ± offset; with
				// defaults it moves between 0.2 below and 0.2 above the start height at 0.5 units
				// per second.
				if(transform.position.y > target + offset)
					sign = -1;
				if (transform.position.y < target - offset)
					sign = 1;
				animation.Play (animMove);
				transform.position = new Vector2 (transform.position.x + tb.speed * Time.deltaTime, transform.position.y + offspeed * sign * Time.deltaTime );
				cameraMain.transform.position = new Vector3(cameraMain.transform.position.x + tb.speed * Time.deltaTime, cameraMain.transform.position.y, -10);
			break;
			
			case TerrainBehavior.Mode.Pause:
				transform.position = new Vector2 (transform.position.x + tb.speed * Time.deltaTime, transform.position.y);
				cameraMain.transform.position = new Vector3(cameraMain.transform.position.x + tb.speed * Time.deltaTime, cameraMain.transform.position.y, -10);
			break;
		}
	}
	
	public void Jump () {
		start = Time.time;
		// sqrt(2*gravity*height) would reach height under gravity alone, but Update scales gravity
		// by mass, so the peak is height/mass, e.g. 3/2 = 1.5 with defaults.
		speed = Mathf.Sqrt (height * 2 * gravity);
		if(soundJump != null){
			audio.clip = soundJump;
			audio.Play ();
		}
	}
	void OnTriggerEnter2D (Collider2D coll){
		// Chests handle their own trigger, and the top boundary does no harm unless deadTop is
		// set.
		if (coll.gameObject.tag == "Chest" || (!deadTop && coll.gameObject.tag == "Top")) return;
		TerrainBehavior tb = Camera.main.gameObject.GetComponent<TerrainBehavior>();
		if(coll.gameObject.tag != "Crystall"){
		// Every tag other than Crystall counts as a hit and costs one life.
		tb.lives --;
		if(tb.lives <= 0) {
			// Adds this run's length, measured from tb.bigTimer, to the stored total play time,
			// and the next line increments the stored run count.
			PlayerPrefs.SetInt("GeneralTime", (int) (Time.time - tb.bigTimer)+ PlayerPrefs.GetInt("GeneralTime", 0));
			PlayerPrefs.SetInt("Counter",PlayerPrefs.GetInt("Counter", 0) + 1);
			if(tb.points > PlayerPrefs.GetInt("Points", 0)) PlayerPrefs.SetInt("Points", tb.points);
			// The crystal count is saved only if it does not exceed the stored value plus
			// tb.antiChitPoints.
			if(tb.crystalls <= PlayerPrefs.GetInt("Crystalls", 0)+tb.antiChitPoints)
			{PlayerPrefs.SetInt("Crystalls", tb.crystalls);
				}
			PlayerPrefs.SetInt("CurrentPoints", 0);
			tb.ResultView();
			if(animDead != null){
			animation.Play (animDead);}
			if(soundDead != null)
				audio.PlayOneShot(soundDead);
			if(effectDead != null)
				Instantiate(effectDead, new Vector3(transform.position.x, transform.position.y, -2), Quaternion.identity);
			// With speed at 0, the character, the camera and the MotionBehavior pieces stop moving
			// forward.
			tb.speed = 0;
			}else{
			if(animDead != null){
			animation.Play (animDead);}	
			Apsalar.SendEvent("DeadPlayer");
			if(soundDead != null)
				audio.PlayOneShot(soundDead);
			if(effectDead != null)
				Instantiate(effectDead, new Vector3(transform.position.x, transform.position.y, -2), Quaternion.identity);
			// Turns off the hit column's collider so the same column cannot take another life.
			if(coll.gameObject.tag == "Column") coll.enabled = false;
			}
		}else{
			if(animAttack != null){
			animation.Play (animAttack);}
			tb.crystalls ++;
			if(soundAttack != null)
				audio.PlayOneShot(soundAttack);
			if(effectAttack != null)
				Instantiate(effectAttack, transform.position, Quaternion.identity);
			// The crystal is deactivated, not destroyed.
			coll.gameObject.SetActive(false);
		}
	}
}
