using UnityEngine;
using UnityEngine.UI;
using UniRx;
public class RTTest : MonoBehaviour {

    public RawImage m_iamge;

    public Camera m_camera;

    private RenderTexture rtt;

    // Use this for initialization
    void Start () {
        // 1024x1024 texture; the third argument is the depth-buffer bit count.
        rtt = new RenderTexture(1024, 1024, 1);
        m_camera.targetTexture = rtt;
        m_iamge.texture = m_camera.targetTexture;
        m_camera.depth = 0;

    }
	
    void OnDestroy () {
        // The texture is made here, so it goes with this component.
        Destroy(rtt);
    }

	// Update is called once per frame
	void Update () {

	}

	
}
