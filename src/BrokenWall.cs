using UnityEngine;

/// <summary>
/// 可破坏的墙: hides after a few bullet hits; a restart brings it back.
/// </summary>
public class BrokenWall : MonoBehaviour
{
    const int maxHits = 3;
    int hits;

    void Awake()
    {
        GameEvent.gameRestarEvent.AddListener(OnGameRestart);
    }

    /// <summary>
    /// One bullet hit; the last one breaks the wall and rescans the paths.
    /// </summary>
    public void Hit()
    {
        hits++;
        if (hits >= maxHits)
        {
            gameObject.SetActive(false);
            GameCtrl.RefleshAPath();
        }
    }

    void OnGameRestart()
    {
        hits = 0;
        gameObject.SetActive(true);
    }

    void OnDestroy()
    {
        GameEvent.gameRestarEvent.RemoveListener(OnGameRestart);
    }
}
