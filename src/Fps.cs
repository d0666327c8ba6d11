/*
 * Keeps one on-screen frame counter alive across scene loads; later copies destroy themselves in
 * Start. Frames are counted in real time, so the figure ignores Time.timeScale.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fps : MonoBehaviour {
    public float updateInterval = 0.5f;

    private double lastInterval;
    private int frames;
    private float fps;
    private Text fpsTxt;

    private static Fps instace;

    void Start()
    {
        if (instace != null)
        {
            Destroy(gameObject);
            // Destroy waits for the end of the frame; this copy must not update before then.
            enabled = false;
            return;
        }
        instace = this;
        DontDestroyOnLoad(gameObject);

        fpsTxt = transform.Find("Text").GetComponent<Text>();

        lastInterval = Time.realtimeSinceStartup;
        Application.targetFrameRate = 60;
        frames = 0;
    }

    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            // Average over the last window: 31 frames in 0.52 s gives about 59.6. The text is
            // rewritten every frame but only changes when a window closes.
            fps = (float)(frames / (timeNow - lastInterval));

            frames = 0;
            lastInterval = timeNow;
        }
        fpsTxt.text = "fps: " + fps.ToString("f1");
    }
}
