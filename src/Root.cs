/*
 * Startup script that opens the main menu page when the scene starts.
 */
using HW.UI;
using UnityEngine;

/// <summary>
/// 游戏启动脚本
/// 负责游戏的启动，方法，暂停，切换保存等
/// 常驻整个场景
/// </summary>
public class Root : MonoBehaviour
{
    void Start()
    {
        if (GameManager.Instance != null)
        {
        }

        TTUIPage.ShowPage<MainMenuePanel>();
    }

    void Update()
    {

    }
}
