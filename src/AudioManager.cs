/*
 * Plays background music and sound effects by AudioType and keeps their volumes in step with the
 * saved settings. Awake fills MusicPair with one or more clip paths per type and takes the
 * object's own AudioSource for music. GetAudioClip picks one path at random and fetches the clip
 * through the asset manager's GetAssetFromCache. Sound effects play on extra AudioSources added to
 * this object and recycled through a queue. Update polls the settings every frame and rescales the
 * music source and the idle pooled sources whenever the master, music or effect volume changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Each value is a key into MusicPair, and every value here gets an entry in Awake; a new value
/// without an entry makes GetAudioClip throw KeyNotFoundException.
/// </summary>
public enum AudioType
{
    LevelSelection, 
    
    Level1, 
    Level2, 
    Level3, 
    Level4, 
    Level5, 
    Level6, 
    Level7, 
    
    ChooseTrap,

    Props_Upgrade, 
    Props_Sale, 
    Props_Selection, 
    Props_Placement, 
    
    Props_Human_StabWound, 
    Props_Human_Fist, 
    Props_Human_Grab, 
    Props_Human_Chainsaw, 
    Props_Human_Springboard,
    Props_Human_Darts, 
    Props_Human_Cage, 
    Props_Human_Connon, 
    Props_Human_Bayonet, 
    
    InjuredPerson, 
    Touch, 
    ComboKill, 
    
    Achievement, 
    
    KidDeath,
    KidWater,
    
    Failed, 
    Vectory, 
    
    LoseCandy, 
    
    FlyHouse, 
    FlyHoouseFootStep, 
    
    BossFootSteps,  
    Dinosaur,
    DinosaurFootSteps,
}

public class AudioManager : TMonoSingleton<AudioManager>
{
    /// <summary>
    /// Clip paths per type; a list with several paths gives a random pick on each play, so
    /// InjuredPerson chooses between its two files with equal chance.
    /// </summary>
    private Dictionary<AudioType, List<string>> MusicPair = new Dictionary<AudioType, List<string>>();
    
    /// <summary>
    /// Idle sound-effect sources waiting for reuse; looping sources stay out of the queue until
    /// StopSFX returns them.
    /// </summary>
    private Queue<UnityEngine.AudioSource> audioSources = new Queue<UnityEngine.AudioSource>();
    public UnityEngine.AudioSource BgmAudioSource;
    
    /// <summary>
    /// GlobalVolume mirrors the master setting, while BgmVolume and SfxVolume hold master times the
    /// music or effect setting; the Update checks compare the settings against these cached values
    /// to detect changes.
    /// </summary>
    public float GlobalVolume = 1.0f;
    public float BgmVolume = 1.0f;
    public float SfxVolume = 0.5f;

    protected override void Awake()
    {
        // Dictionary.Add throws on a repeated key, so each type is registered once; types that
        // share a file, like Level1 to Level7, still need separate entries.
        base.Awake();
        
        /////////////////BGM/////////////////
        MusicPair.Add(AudioType.LevelSelection, new(){"BGM/LevelSelection.mp3"});
        MusicPair.Add(AudioType.Level1, new(){"BGM/level7.mp3"});
        MusicPair.Add(AudioType.Level2, new(){"BGM/level7.mp3"});
        MusicPair.Add(AudioType.Level3, new(){"BGM/level7.mp3"});
        MusicPair.Add(AudioType.Level4, new(){"BGM/level7.mp3"});
        MusicPair.Add(AudioType.Level5, new(){"BGM/level7.mp3"});
        MusicPair.Add(AudioType.Level6, new(){"BGM/level7.mp3"});
        MusicPair.Add(AudioType.Level7, new(){"BGM/level7.mp3"});
        MusicPair.Add(AudioType.ChooseTrap, new(){"BGM/ChooseTrap.mp3"});

        ////////////////SFX_Props////////////////
        MusicPair.Add(AudioType.Props_Upgrade, new(){"Props/Upgrade.wav"});
        MusicPair.Add(AudioType.Props_Sale, new(){"Props/Sale.wav"});
        MusicPair.Add(AudioType.Props_Selection, new(){"Props/Selection.wav"});
        MusicPair.Add(AudioType.Props_Placement, new(){"Props/Placement.wav"});
        
        ////////////////SFX_Prop_Human////////////////
        MusicPair.Add(AudioType.Props_Human_StabWound, new(){"Props_Human/StabWound.wav"});
        MusicPair.Add(AudioType.Props_Human_Fist, new(){"Props_Human/Fist.wav"});
        MusicPair.Add(AudioType.Props_Human_Grab, new(){"Props_Human/Grab.wav"});
        MusicPair.Add(AudioType.Props_Human_Chainsaw, new(){"Props_Human/Chainsaw.wav"});
        MusicPair.Add(AudioType.Props_Human_Springboard, new(){"Props_Human/Springboard.wav"});
        MusicPair.Add(AudioType.Props_Human_Darts, new(){"Props_Human/Darts.wav"});
        MusicPair.Add(AudioType.Props_Human_Cage, new(){"Props_Human/Cage.wav"});
        MusicPair.Add(AudioType.Props_Human_Connon, new(){"Props_Human/Connon.wav"});
        MusicPair.Add(AudioType.Props_Human_Bayonet, new(){"Props_Human/Bayonet.wav"});
        
        /////////////////SFX_Prize/////////////////
        MusicPair.Add(AudioType.InjuredPerson, new(){"InjuredPerson/InjuredPerson1.wav", "InjuredPerson/InjuredPerson2.wav"});
        MusicPair.Add(AudioType.Touch, new(){"Touch/Touch1.wav", "Touch/Touch2.wav"});
        MusicPair.Add(AudioType.ComboKill, new(){"ComboKill/ComboKill1.wav", "ComboKill/ComboKill2.wav"});
        
        //////////////////SFX_Game_Vectory///////////////////
        MusicPair.Add(AudioType.Achievement, new(){"Achievement/Achievement.mp3"});

        ///////////////SFX_Kid///////////////////
        MusicPair.Add(AudioType.KidDeath, new(){"KidDeath/KidDeath.wav"});
        MusicPair.Add(AudioType.KidWater, new(){"KidDeath/KidWater.wav"});
        
        ///////////////UI///////////////////
        MusicPair.Add(AudioType.Failed, new(){"GameOver/Failed.mp3"});
        MusicPair.Add(AudioType.Vectory, new(){"GameOver/Vectory.mp3"});
        
        MusicPair.Add(AudioType.LoseCandy, new(){"LoseCandy/EatCandy1.wav", "LoseCandy/EatCandy2.wav"});
        
        MusicPair.Add(AudioType.FlyHouse, new(){"Kid/FlyHouse.wav"});
        MusicPair.Add(AudioType.FlyHoouseFootStep, new(){"Kid/FlyHoouseFootStep.wav"});
        MusicPair.Add(AudioType.BossFootSteps, new(){"Boss/BossFootSteps.wav"});
        
        MusicPair.Add(AudioType.Dinosaur, new(){"Boss/Dinosaur.wav"});
        
        MusicPair.Add(AudioType.DinosaurFootSteps, new(){"Boss/DinosaurFootSteps.wav"});

        // GetComponent returns the first AudioSource, which is the one already on the object
        // before PlaySFX adds more.
        BgmAudioSource = this.gameObject.GetComponent<UnityEngine.AudioSource>();
    }
    
    /// <summary>
    /// Takes a pooled source or adds a new component when the pool is empty, so the number of
    /// sources grows to the most effects ever playing at once. A non-looping effect goes back to
    /// the pool on a timer and the method returns null; a looping one is handed to the caller, who
    /// must pass it to StopSFX to recycle it.
    /// </summary>
    public UnityEngine.AudioSource PlaySFX(AudioType type, bool loop = false, float volume = 1)
    {
        UnityEngine.AudioSource audio;

        if(audioSources.Count == 0)
        {
            audio = this.gameObject.AddComponent<UnityEngine.AudioSource>();
        }
        else
        {
            audio = audioSources.Dequeue();
        }

        audio.clip = GetAudioClip(type);
        // SfxVolume already holds the master volume: volume 1 and SfxVolume 0.5 give 0.5.
        audio.volume = volume * SfxVolume;
        audio.loop = loop;
        audio.Play();
        
        if(!loop)
        {
            // Fires after the clip's length, when the clip has had time to finish; the clip is
            // cleared before the source is queued again.
            TimeManager.Instance.AddTimer(audio.clip.length, (float dt) =>
            {
                audio.clip = null;
                audioSources.Enqueue(audio);
            }, 1);

            return null;
        }
        else
        {
            return audio;
        }
        
    }
    
    /// <summary>
    /// Ignores any source not attached to this object; otherwise it clears the clip, pools the
    /// source and, through ref, nulls the caller's variable, so a second call with that variable
    /// finds null and returns.
    /// </summary>
    public void StopSFX(ref UnityEngine.AudioSource source)
    {
        var list = GetComponents<UnityEngine.AudioSource>();
        if(!list.ToList().Contains(source))
        {
            return;
        }
        source.clip = null;
        audioSources.Enqueue(source);
        source = null;
    }

    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the index runs from 0 to Count
    /// - 1; with two paths it yields 0 or 1.
    /// </summary>
    private UnityEngine.AudioClip GetAudioClip(AudioType type)
    {
        var path = MusicPair[type][UnityEngine.Random.Range(0, MusicPair[type].Count)];
        return TSingleton<AssetsManager>.Instance.GetAssetFromCache<UnityEngine.AudioClip>(path);
    }
        
    /// <summary>
    /// Replaces the current music and loops it; volume scales the cached BgmVolume, so 0.5 with
    /// BgmVolume 0.8 gives 0.4.
    /// </summary>
    public void PlayBGM(AudioType type, float volume = 1)
    {
        BgmAudioSource.clip = GetAudioClip(type);
        BgmAudioSource.volume = volume * BgmVolume;
        BgmAudioSource.loop = true;
        BgmAudioSource.Play();
    }
    
    /// <summary>
    /// Works like PlayBGM for a path under BGMVariations; AudioVariation passes the source's
    /// current volume, so the faded level is multiplied by BgmVolume again: 0.4 with BgmVolume 0.5
    /// gives 0.2.
    /// </summary>
    public void PloyBgmVariation(string path, float volume = 1)
    {
        BgmAudioSource.clip = TSingleton<AssetsManager>.Instance.GetAssetFromCache<UnityEngine.AudioClip>($"BGMVariations/{path}");
        BgmAudioSource.volume = volume * BgmVolume;
        BgmAudioSource.loop = true;
        BgmAudioSource.Play();
    }

    void Update()
    {
        // Master runs first: GlobalVolumeChange stores unclamped products, and the two calls after
        // it clamp them to 0..1 within the same frame.
        GlobalVolumeChange();
        BgmVolimeChange();
        SfxVolumeChange();
    }

    public void GlobalVolumeChange()//监测玩家在设置中对主音量的更改
    {
        // Only idle pooled sources are updated here; a source already playing keeps the volume
        // PlaySFX gave it, and the new SfxVolume applies from its next play.
        if (GlobalVolume != DataArchive.Instance.SettingData.Master_Volume)
        {
            GlobalVolume = DataArchive.Instance.SettingData.Master_Volume;

            //更新BGM
            BgmVolume = DataArchive.Instance.SettingData.Master_Volume * DataArchive.Instance.SettingData.BGM_Volume;
            BgmAudioSource.volume = DataArchive.Instance.SettingData.Master_Volume * DataArchive.Instance.SettingData.BGM_Volume;

            //更新音效
            SfxVolume = DataArchive.Instance.SettingData.Master_Volume * DataArchive.Instance.SettingData.Game_Effect_Volume;

            foreach (var soundEffect in audioSources)
            {
                if (soundEffect != null)
                {
                    soundEffect.volume = DataArchive.Instance.SettingData.Master_Volume * DataArchive.Instance.SettingData.Game_Effect_Volume;
                }
            }
        }
    }

    /// <summary>
    /// Compares against the cached BgmVolume rather than the source's own volume, so a fade written
    /// straight to BgmAudioSource is left alone until the settings change. The product is clamped
    /// to 0..1: settings 0.8 and 0.5 give 0.4, and a product of 1.2 gives 1.
    /// </summary>
    public void BgmVolimeChange()
    {
        var newbgmVolume = DataArchive.Instance.SettingData.BGM_Volume * DataArchive.Instance.SettingData.Master_Volume;

        if (BgmVolume != newbgmVolume)
        {
            if (newbgmVolume > 1)
            {
                BgmVolume = 1;
                BgmAudioSource.volume = 1;
            }
            else if (newbgmVolume < 0)
            {
                BgmVolume = 0;
                BgmAudioSource.volume = 0;
            }
            else
            {
                BgmVolume = newbgmVolume;
                BgmAudioSource.volume = newbgmVolume;
            }
        }
    }

    /// <summary>
    /// Same rule as for music, applied to SfxVolume and every idle pooled source; effects already
    /// playing keep their volume until reused.
    /// </summary>
    public void SfxVolumeChange()
    {
        var newsfxVolume = DataArchive.Instance.SettingData.Game_Effect_Volume * DataArchive.Instance.SettingData.Master_Volume;

        if (SfxVolume != newsfxVolume)
        {
            if (newsfxVolume > 1)
            {
                SfxVolume = 1;
                foreach (var soundEffect in audioSources)
                {
                    if (soundEffect != null)
                    {
                        soundEffect.volume = 1;
                    }
                }
            }
            else if (newsfxVolume < 0)
            {
                SfxVolume = 0;
                foreach (var soundEffect in audioSources)
                {
                    if (soundEffect != null)
                    {
                        soundEffect.volume = 0;
                    }
                }
            }
            else
            {
                SfxVolume = newsfxVolume;
                foreach (var soundEffect in audioSources)
                {
                    if (soundEffect != null)
                    {
                        soundEffect.volume = newsfxVolume;
                    }
                }
            }
        }
    }
}
