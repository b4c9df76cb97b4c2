/*
 * Swaps the background music for a per-round variation with a fade. When the level or round
 * changes, it looks up an AudioVariations record for that pair; if one exists, it fades the music
 * down, switches to the record's clip, then fades up and restores the player's music volume.
 * Update drives this as a state machine over markOther, markStart and markVariation, with OneScond
 * as the one-second step timer both fades share.
 */
using UnityEngine;

public class AudioVariation : TMonoSingleton<AudioVariation>
{
    /// <summary>
    /// -1 means the value has not been read yet; ReStartAudio sets both back, so the next frame
    /// counts as a change.
    /// </summary>
    int NowCurrentRound = -1;
    int NowCurrentLevelIndex = -1;

    bool markStart = true;
    bool markVariation = true;

    float OneScond = 1.0f;

    UnityEngine.AudioSource BgmAudioSource;

    /// <summary>
    /// Relies on AudioManager having taken its music source in Awake, which runs before any Start.
    /// </summary>
    void Start()
    {
        BgmAudioSource = TMonoSingleton<AudioManager>.Instance.BgmAudioSource;
    }


    private AudioVariations audioVarition = null;

    bool markOther = false;
    float ReduceTime = 0f;
    float IncreaseTime = 0f;
    void Update()
    {
        //是否有波次数据
        if(ChackData() == false)
        {
            return;
        }

        //关卡该波次有关于音效数据
        if(JudgmentLevelWave() == false)
        {
            return;
        }

        // Phases: markStart runs the fade-down; when it ends, the next frame switches the clip
        // once through markVariation and begins the fade-up, which runs until IncreaseBgm clears
        // markOther.
        if (markOther == true)
        {
            if (markStart == true)
            {
                ReduceBgm();
            }
            else if(markVariation == true)
            {
                AudioManager.Instance.PloyBgmVariation(audioVarition.AudioPath, BgmAudioSource.volume);
                markVariation = false;
                IncreaseBgm();
            }
            else
            {
                IncreaseBgm();
            }
        }
    }

    /// <summary>
    /// 更新数据
    /// </summary>
    private bool ChackData()
    {
        int RoundTemp = NowCurrentRound;

        if (LevelManager.Instance.Logic == null)
        {
            return false;
        }

        NowCurrentRound = GlobalInfos.Get<int>(LevelLogicAttribute.CurrentRound);

        int LevelIndexTemp = NowCurrentLevelIndex;

        NowCurrentLevelIndex = LevelManager.Instance.CurrentLevelIndex;

        // A record is looked up only on a change, so a finished fade does not restart within the
        // same round. The table key uses the level index plus one, so level index 0 reads records
        // with ID 1.
        if (LevelIndexTemp != NowCurrentLevelIndex || RoundTemp != NowCurrentRound)
        {
            if (markOther == true)
            {
                // A fade still running when the round or level changes ends at the player's music volume.
                BgmAudioSource.volume = AudioManager.Instance.BgmVolume;
                ResetFade();
            }
            audioVarition = null;
            //音效数据
            audioVarition = CfgManager.Instance.GetTable<AudioVariationsTable>().GetRecord(NowCurrentLevelIndex + 1, NowCurrentRound);

            if(audioVarition != null )
            {
                markOther = true;
            }
            else
            {
                // The variation stays off for this round; on later frames nothing changes, so the
                // -1 check decides, and the null record then stops Update in JudgmentLevelWave.
                return false;
            }
        }

        if(NowCurrentRound == -1 || NowCurrentLevelIndex == -1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 判断当前波次有无相关数据
    /// </summary>
    private bool JudgmentLevelWave()
    {
        if(audioVarition == null)
        {
            return false;
        }

        if (NowCurrentRound == audioVarition.Waves)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lowers the volume by ReductionRate about once per second, floored at 0, and stops after
    /// ReduceTime seconds; a rate of 0.2 and a time of 3, starting from volume 1, step through
    /// roughly 0.8, 0.6 and 0.4.
    /// </summary>
    private void ReduceBgm()//减少
    {
        OneScond -= Time.deltaTime;
        ReduceTime += Time.deltaTime;

        //每一秒调一次
        if (OneScond < 0)
        {
            BgmAudioSource.volume -= audioVarition.ReductionRate;

            if (BgmAudioSource.volume < 0)
            {
                BgmAudioSource.volume = 0;
            }

            OneScond = 1;
        }
        //计时超过预设时间，停止减少BGM
        if (ReduceTime > audioVarition.ReduceTime)
        {
            OneScond = 1;
            ReduceTime = 0;
            markStart = false;
        }
    }

    /// <summary>
    /// Mirrors ReduceBgm, raising the volume by IncreaseRate per second with a cap of 1; once
    /// IncreaseTime has passed, it resets every phase flag and timer for the next record.
    /// </summary>
    private void IncreaseBgm()
    {
        OneScond -= Time.deltaTime;
        IncreaseTime += Time.deltaTime;

        if (OneScond < 0)
        {
            BgmAudioSource.volume += audioVarition.IncreaseRate;

            if (BgmAudioSource.volume > 1)
            {
                BgmAudioSource.volume = 1;
            }

            OneScond = 1;
        }
        //计时超过预设时间，停止增加BGM
        if (IncreaseTime > audioVarition.IncreaseTime)
        {
            OneScond = 1;
            IncreaseTime = 0;
            markStart = true;
            markOther = false;
            markVariation = true;

            if(BgmAudioSource.volume != AudioManager.Instance.BgmVolume)
            {
                // Snaps back to the player's music volume, whatever the per-second steps reached.
                BgmAudioSource.volume = AudioManager.Instance.BgmVolume;
            }
        }
    }

    /// <summary>
    /// Makes the current level and round count as new, so their variation plays again.
    /// </summary>
    public void ReStartAudio()
    {
        NowCurrentRound = -1;
        NowCurrentLevelIndex = -1;
        ResetFade();
    }

    /// <summary>
    /// Ends any fade, so the next record starts from its fade-down.
    /// </summary>
    private void ResetFade()
    {
        markStart = true;
        markOther = false;
        markVariation = true;
        OneScond = 1.0f;
        ReduceTime = 0f;
        IncreaseTime = 0f;
    }
}
