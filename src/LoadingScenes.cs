/*
 * Loading screen that starts an asynchronous load of SceneMgr's next scene on Start and shows the
 * current skin's icon. While the load runs, it spins the loading graphic around the rotate point
 * at 300 degrees per second about minus Z.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScenes : MonoBehaviour
{

    public Image tankIcon;
    public Transform loading;
    public Transform rotate;
    private float speed = 300;
    // Use this for initialization
    void Start()
    {
        SceneManager.LoadSceneAsync(SceneMgr.Instance.nextSceneName);
        tankIcon.sprite = Resources.Load<Sprite>(TankSkinAndModleMgr.GetSkinPath(PlayerMgr.GetCurrentSkinId()));
    }

    private void Update()
    {
        loading.RotateAround(rotate.position, -Vector3.forward, speed * Time.deltaTime);
    }
}
