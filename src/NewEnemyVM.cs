/*
 * Builds the data for a new-enemy introduction from three config tables keyed by enemy ID and the
 * "Global" settings record. The enemy's type number is mapped to a text key. Its HP and move speed
 * for the current level mode are graded against the global thresholds into keys ending in Low,
 * Middle or High. These keys are handed to an optional callback, and the avatar sprite is loaded
 * into Avatar.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class NewEnemyVM : ViewModelBase {
    public TBindableProperty<(string,TMP_FontAsset)> Title = new();
    public TBindableProperty<(string,TMP_FontAsset)> Introduction = new();
    public TBindableProperty<(string, TMP_FontAsset)> HP = new();
    public TBindableProperty<(string, TMP_FontAsset)> Speed = new();

    public TBindableProperty<Sprite> Avatar = new();

    /// <summary>
    /// Indexed by enemyInfo.Type: 0 gives "Empty" and 1 to 3 give the low, middle and high type
    /// keys.
    /// </summary>
    string[] EnemyTypeIdList = new string[]
    {
        "Empty","New_Enemy_Type_Low", "New_Enemy_Type_Middle", "New_Enemy_Type_High"
    };
    
    protected override void OnValueChanged() { }
    protected override void UpdateProperties() { }

    /// <summary>
    /// The callback receives IDs and text keys, not localized text: skill IDs, the name, the type
    /// key, the info ID, the sprite ID, the HP key and the speed key. Avatar is set whether or not
    /// a callback is passed.
    /// </summary>
    public void UpdateInfo(int EnemyID, 
        Action<List<string>,string, string, string, string, string, string> callback = null)
    {
        EnemyInfo enemyInfo = TSingleton<CfgManager>.Instance
            .GetTable<EnemyInfoTable>().GetRecord(EnemyID);
        string title = enemyInfo.Name;
        string enemyType = EnemyTypeIdList[enemyInfo.Type];
        EnemyIntroduction enemyIntroduction = TSingleton<CfgManager>.Instance
            .GetTable<EnemyIntroductionTable>().GetRecord(EnemyID);

        GlobalSetting globalSetting = TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>()
            .GetRecord("Global");

        // HealthSet and MoveSpeedSet are keyed by the level mode's ToString name, so the stats
        // used depend on the current mode.
        string health = "New_Enemy_HP_" + CompareThreshold(globalSetting.HPThreshold, 
                                                            enemyInfo.HealthSet[TMonoSingleton<LevelManager>.Instance.CurrentLevelMode.ToString()]);
        string moveSpeed = "New_Enemy_Speed_" + CompareThreshold(globalSetting.SpeedThreshold,
                                                            enemyInfo.MoveSpeedSet[TMonoSingleton<LevelManager>.Instance.CurrentLevelMode.ToString()]);
        callback?.Invoke(enemyIntroduction.SkillId, title, enemyType, enemyIntroduction.InfoId, enemyIntroduction.SpriteId, health, moveSpeed);
        Avatar.Value = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/Enemy/EnemyAvatar", enemyIntroduction.SpriteId);
    }

    /// <summary>
    /// threshold[0] is the low bound and threshold[1] the high bound. Both comparisons are strict,
    /// so a value equal to either bound is Middle: with [50, 100], 120 is High, 30 is Low, and 50
    /// or 100 is Middle.
    /// </summary>
    string CompareThreshold(List<float> threshold, float target)
    {
        if (target > threshold[1]) return "High";
        if (target < threshold[0]) return "Low";
        return "Middle";
    }

}
