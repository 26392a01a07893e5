using UnityEngine;

/// <summary>
/// Scrolls the texture sideways; at t = 1 the offset grows by 0.003 per second.
/// </summary>
public class sky : MonoBehaviour {

    public float t = 1f;

	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
        renderer.material.mainTextureOffset += new Vector2(t * 0.003f * Time.deltaTime, 0);

    }
}
