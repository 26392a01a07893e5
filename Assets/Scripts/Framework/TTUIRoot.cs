using UnityEngine;

/// <summary>
/// The UI root the pages sit under: it holds the UI camera and the UI's audio source, survives
/// scene loads and drives the shown pages each frame.
/// </summary>
public class TTUIRoot : MonoBehaviour
{
    private static TTUIRoot instance;
    public AudioSource audio;

    public static TTUIRoot Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("TTUIRoot");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TTUIRoot>();
                instance.audio = go.AddComponent<AudioSource>();
                GameObject cam = new GameObject("UICamera");
                cam.transform.parent = go.transform;
                cam.AddComponent<Camera>().orthographic = true;
                cam.AddComponent<UICamera>();
            }
            return instance;
        }
    }

    void Update()
    {
        TTUIPage.UpdateAll();
    }
}
