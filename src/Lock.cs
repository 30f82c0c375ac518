/*
 * Hides this object unless the value stored under the stage name is 100.
 */
using UnityEngine;

public class Lock : MonoBehaviour {

	public string stage = "Level_2";
	void Start () {
		if(PlayerPrefs.GetInt(stage) != 100) gameObject.SetActive (false);
	}
}
