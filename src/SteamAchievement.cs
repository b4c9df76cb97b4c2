/*
 * Sets or clears Steam achievements by name, doing nothing unless Steam is initialized, and logs
 * the player's persona name at start.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class SteamAchievement : TMonoSingleton<SteamAchievement>
{
    void Start()
    {
        if (SteamManager.Initialized)
        {
            string name = SteamFriends.GetPersonaName();
            // 该函数将获取当前登录玩家的名字。
            Debug.Log(name);
        }
    }
    /// <summary>
    /// Reads the current state first, so SetAchievement and StoreStats are sent only when the
    /// achievement is still locked.
    /// </summary>
    public void UnlockAchievement(string name) //解锁成就
    {
        if (SteamManager.Initialized)
        {
            bool done;
            SteamUserStats.GetAchievement(name, out done);
            if (!done)
            { // 检查一下
                SteamUserStats.SetAchievement(name); // 成就
                SteamUserStats.StoreStats(); // 存储Steam数据
            }
            else
            {
                Debug.Log("该成就已解锁");
            }
        }
    }
    /// <summary>
    /// Mirror of UnlockAchievement: clears and stores only when the achievement is currently
    /// unlocked.
    /// </summary>
    public void LockAchievement(string name)
    {
        if (SteamManager.Initialized)
        {
            bool done;
            SteamUserStats.GetAchievement(name, out done);
            if (done)
            { // 检查一下
                SteamUserStats.ClearAchievement(name);
                SteamUserStats.StoreStats();
            }
            else
            {
                Debug.Log("该成就已锁定");
            }
        }
    }
}
