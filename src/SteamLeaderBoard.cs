/*
 * Uploads scores to one Steam leaderboard through static state. Init starts an asynchronous
 * leaderboard lookup and a timer that pumps Steam callbacks every second. The lookup's callback
 * stores the board handle and marks it ready. Only after that does UpdateScore upload anything.
 */
using UnityEngine;
using Steamworks;


public class SteamLeaderBoard : MonoBehaviour
{
    /// <summary>
    /// Steam上排行榜的名字
    /// </summary>
    private const string steamLeaderboardName = "CandyScore";
    // 上传排行榜数据时保留较高成绩
    private const ELeaderboardUploadScoreMethod s_leaderboardMethod = ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest;

    public static SteamLeaderboard_t steamLeaderboards; //排行榜信息
    static CallResult<LeaderboardFindResult_t> m_findResult = new CallResult<LeaderboardFindResult_t>(null);// 请求排行榜回调
    static CallResult<LeaderboardScoreUploaded_t> m_uploadResult = new CallResult<LeaderboardScoreUploaded_t>(null); // 上传排行榜数据回调
    /// <summary>
    /// Set only in OnLeaderboardFindResult; until then UpdateScore refuses to upload.
    /// </summary>
    static bool ifInitialized = false;//是否加载成功

    static Timer timer1; //定时器
    /*
     * 初始化排行榜
     */
    public static void Init()
    {
        //找到排行榜
        SteamAPICall_t search = SteamUserStats.FindLeaderboard(steamLeaderboardName);
        m_findResult.Set(search, OnLeaderboardFindResult);//此函数会请求排行榜查找事件，搜索完后会返回一个CallResult回调，然后执行OnLeaderboardFindResult
        InitTimer();
    }
    /// <summary>
    /// Logs whether the board was found, then stores its handle for later uploads.
    /// </summary>
    public static void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool failure)
    {
        Debug.Log("STEAM LEADERBOARDS: Found - " + pCallback.m_bLeaderboardFound + " leaderboardID - " + pCallback.m_hSteamLeaderboard.m_SteamLeaderboard);
        steamLeaderboards = pCallback.m_hSteamLeaderboard;
        ifInitialized = true;
    }
    /// <summary>
    /// 上传成绩至排行榜
    /// </summary>
    public static void UpdateScore(int score)
    {

        if (!ifInitialized)
        {

            Debug.Log("Can't upload to the leaderboard because isn't loadded yet");
            return;
        }
        Debug.Log("uploading score(" + score + ") to steam leaderboard(CandyScore)");
        //上传数据 score只能是int类型
        // scoreDetails是int型数组，可以上传一系列数值，用于多条件排序等情形；大小不能超过64个int元素
        SteamAPICall_t uploadScore = SteamUserStats.UploadLeaderboardScore(steamLeaderboards, s_leaderboardMethod, score, null, 0);
        // The result arrives through OnLeaderboardUploadResult, which only logs it.
        m_uploadResult.Set(uploadScore, OnLeaderboardUploadResult);

    }
    /// <summary>
    /// 数据上传回调
    /// </summary>
    /// <param name="pCallback"></param>
    /// <param name="failure"></param>
    static void OnLeaderboardUploadResult(LeaderboardScoreUploaded_t pCallback, bool failure)
    {
        Debug.Log("STEAM LEADERBOARDS: failure - " + failure.ToString() + " Completed - " + pCallback.m_bSuccess + " NewScore: " + pCallback.m_nGlobalRankNew + " Score " + pCallback.m_nScore + " HasChanged - " + pCallback.m_bScoreChanged);
    }


    //定时器
    public static void InitTimer()
    {
        // Every second the timer calls SteamAPI.RunCallbacks, which delivers the CallResult
        // callbacks above; without this pump neither the lookup nor an upload completes.
        timer1 = TMonoSingleton<TimeManager>.Instance.AddTimer(new Timer(1f, (float time) =>
        {
            timer1_Tick();
        }, 1000));

    }
    private static void timer1_Tick()
    {
        SteamAPI.RunCallbacks();
    }
}
