/*
 * Draws random localized tips without repeats until every eligible tip has been used, then refills
 * the pool. Only tips whose StartShowLevel is at or below the highest level ID seen so far are
 * eligible.
 */
using System.Collections.Generic;
using TMPro;

public class GameTipsVM : ViewModelBase {

    public TBindableProperty<(string, TMP_FontAsset)> Tips { get; private set; } = new TBindableProperty<(string, TMP_FontAsset)>(("", null));

    /// <summary>
    /// Pool of tip content keys not yet shown in the current cycle.
    /// </summary>
    List<string> avaliableTips = new List<string>();

    private int maxLevelID = 0;
    protected override void OnValueChanged()
    {
    }

    protected override void UpdateProperties()
    {
    }

    public void UpdateTips(int levelID)
    {
        // Keeps the highest level ID ever passed in; a lower one never shrinks the pool.
        maxLevelID = maxLevelID < levelID ? levelID : maxLevelID;
        // The pool is refilled only once it is empty, so tips unlocked by a higher level join only
        // after the current cycle ends.
        if (avaliableTips.Count<=0)
            InitTipsList();
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Count − 1
        // can be picked.
        string tipText = avaliableTips[UnityEngine.Random.Range(0, avaliableTips.Count)];
        Tips.Value = TMonoSingleton<ViewModelManager>.Instance.GetViewModel<I18NVM>().GetText(tipText).Value;
        // List.Remove drops only the first matching entry, so duplicate content strings each take
        // a separate turn.
        avaliableTips.Remove(tipText);
    }

    private void InitTipsList()
    {
        foreach (Tips tip in TSingleton<CfgManager>.Instance.GetTable<TipsTable>())
        {
            if(maxLevelID >= tip.StartShowLevel)
                avaliableTips.Add(tip.Content);
        }
    }
}
