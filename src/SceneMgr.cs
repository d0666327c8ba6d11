/*
 * Starts scene loads. Level scenes are named "level" plus the number and go through the loading
 * scene, with the target kept in nextSceneName. LoadScenes(ScenesName) opens a named scene
 * directly.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 封装场景管理
/// </summary>
public class SceneMgr : Singleton<SceneMgr>
{
    public int CurrentScenes
    {
        get
        {
            return currentScenes;
        }
    }
    int currentScenes = 1;
    private SceneMgr() { }

    public string nextSceneName = string.Empty;
    public void LoadGameingScenes(int level)
    {
        // Levels above the last one load nothing.
        if (level <= GameManager.Instance.totalLevel)
        {
            currentScenes = level;
            LoadScenes("level" + level);
            // Raised right after the asynchronous load starts, before the level scene has finished
            // loading.
            GameEvent.loadScenesEvent.Invoke(level);
        }
        else
        {
            Debug.Log("老哥你通关了");
        }
    }

    public void LoadScenes(ScenesName scenesName)
    {
        SceneManager.LoadSceneAsync(scenesName.ToString());
    }

    void LoadScenes(string sceneName)
    {
        nextSceneName = sceneName;
        SceneManager.LoadSceneAsync(ScenesName.loading.ToString());
    }
}
