/*
 * Singleton that opens one ComboView per enemy transform and caps how many stay fully visible.
 * Init loads digit sprites 0–9 into the shared NumberSprites table that ComboView reads. ShowCombo
 * wires each view to the enemy's ComboCalculator and EnemyController and records it by transform
 * and in DisplayQue, ordered from oldest to most recently changed. Back removes a view from both
 * once its hide animation ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComboViewManager : TSingleton<ComboViewManager>
{
    Dictionary<object, ComboView> Dic_ComboView = new Dictionary<object, ComboView>();
    /// <summary>
    /// Keys are boxed ints 0–9.
    /// </summary>
    public static Dictionary<object, Sprite> NumberSprites = new Dictionary<object, Sprite>();
    private List<ComboView> DisplayQue = new List<ComboView>();

    private ComboViewManager() { }

    public void Init()
    {
        for (int i = 0; i <= 9; i++)
        {
            NumberSprites[i] = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/Combo/ComboNum", "hit_" + i);
        }
    }

    private void checkComboView()
    {
        var comboMax = TSingleton<CfgManager>.Instance.GetTable<ComboViewGlobalSettingTable>().GetRecord("Global").ComboMaxCount;
        // With ComboMaxCount 3 and five views, the oldest moves to the back and fades over 0.5 / 2
        // = 0.25s; only one view is faded per call.
        if (DisplayQue.Count <= comboMax)
            return;
        var view = DisplayQue[0];
        DisplayQue.RemoveAt(0);
        DisplayQue.Add(view);
        var duration = 0.5f / (DisplayQue.Count - comboMax);
        view.Hide(duration);
    }

    public void ShowCombo(object trans)
    {
        // A transform that already has a view is ignored.
        if (Dic_ComboView.ContainsKey(trans)) return;
        var loopload = TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.ComboView, trans) as ComboView;
        var transform = (Transform)trans;
        loopload.CloseCallback = () => Back(loopload);
        loopload.ComboChangeCallback = OnComboChange;
        loopload.GetComponent<ComboInfoVM>().Set(transform.GetComponent<ComboCalculator>(), transform.GetComponent<EnemyController>());
        DisplayQue.Add(loopload);
        Dic_ComboView.Add(trans, loopload);
        checkComboView();
    }

    private void OnComboChange(object param)
    {
        if (!Dic_ComboView.ContainsKey(param)) return;
        var combo = Dic_ComboView[param];
        // Only views still in the queue are moved to the back.
        if (DisplayQue.Remove(combo))
        {
            DisplayQue.Add(combo);
        }
    }

    public void Back(ComboView view)
    {
        view.Close();
        // The entry is found by its view, since ShowCombo keys by the enemy
        // transform passed in.
        object key = null;
        foreach (var pair in Dic_ComboView)
        {
            if (pair.Value == view) { key = pair.Key; break; }
        }
        if (key != null) Dic_ComboView.Remove(key);
        DisplayQue.Remove(view);
    }

    public void Clear()
    {
        foreach (var pair in Dic_ComboView)
        {
            pair.Value.Close();
        }
        NumberSprites.Clear();
        Dic_ComboView.Clear();
        DisplayQue.Clear();
    }
}
