using UnityEngine;

public class NGUIFps : MonoBehaviour 
{
    public UILabel uiLabel;
    public float updateInterval = 0.5f;

    private float accum = 0;
    private int frames = 0;
    private float timeleft;

    // Use this for initialization
	void Start () 
	{
        // Replaces any label set in the Inspector with the UILabel on this object.
        uiLabel = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () 
	{
        timeleft -= Time.deltaTime;
        accum += Time.deltaTime;
        ++frames;
        // Each interval shows the frames it counted over the time they took.
        if (timeleft <= 0)
        {
            uiLabel.text = "FPS " + (frames / accum).ToString("f2");
            timeleft = updateInterval;
            accum = 0;
            frames = 0;
        }
	}
}
