/*
 * A timed effect that records its creation time and reports ended once more than duration seconds
 * have passed.
 */
using UnityEngine;

public class FSAction {
	public enum FSAct{SlowMo, Knock};
	private float startTime;
	private int duration;
	public FSAct act {get;private set;}
	public bool started = false;
	
	public FSAction (FSAct _act, int _duration){
		startTime = Time.time;
		act = _act;
		duration = _duration;
		started = false;
	}
	
	public bool ended {
		get {return startTime + duration < Time.time;}
	}
	
}
