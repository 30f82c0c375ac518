/*
 * Stores 100 under the stage name, which Lock checks to show that stage, then loads the stage when
 * this object is destroyed after deadTime seconds.
 */
using UnityEngine;

public class EffectDestroyer : MonoBehaviour {
	public float deadTime = 4;
	public string stage = "Level_2";
	void Awake () {
		PlayerPrefs.SetInt(stage, 100);
		Destroy(this.gameObject, deadTime);
	}
	
	void OnDestroy () {
		Application.LoadLevel (stage);
	}
}
