using UnityEngine;
using TinyTeam.UI;

/// <summary>
/// 程序入口: the one object of the scene. Shows the main panel and starts the backup timer.
/// </summary>
public class GameStart : MonoBehaviour
{
    void Start()
    {
        TTUIPage.ShowPage<MainPanel_UI>();
        gameObject.AddComponent<TimeTick>();
    }
}
