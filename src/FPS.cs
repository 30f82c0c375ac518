/*
 * Counts frames in windows of about one second and draws the last count; DontDestroyOnLoad keeps
 * the counter across scene loads.
 */
using UnityEngine;

public class FPS : MonoBehaviour {
    private float timeA;
    public int fps;
    public int lastFPS;
    public GUIStyle textStyle;

    // Use this for initialization
    void Start()
    {
        timeA = Time.time;
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {

        if (Time.time - timeA <= 1)
        {
            fps++;
        }
        else
        {
            // The frame that closes a window is not counted by fps++, so one is added back here.
            lastFPS = fps + 1;
            timeA = Time.time;
            fps = 0;
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(450, 5, 30, 30), "" + lastFPS, textStyle);
    }
}
