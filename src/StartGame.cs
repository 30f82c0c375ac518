using UnityEngine;

public class StartGame : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Loads the scene at build index 1 as soon as this scene starts.
		Application.LoadLevel (1);
	}
}
