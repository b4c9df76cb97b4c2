/*
 * Shows one enemy type as an icon with either a count badge or a brand marker, and opens a tips
 * view while the pointer is over it. InitOnce binds the view model's Icon and Count once, Init
 * loads the enemy id passed in Datapacket, and UpdateValue pushes new counts; the open tip is kept
 * in tipsView so pointer exit or Clear can close it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EnemyIcon : UIView, IPointerEnterHandler, IPointerExitHandler
{
    int valueRec;
    UIView tipsView;
    EnemyIconVM enemyIconVM;

    RectTransform root;

    GameObject brandIcon;
    GameObject numIcon;

    protected override void InitOnce()
    {
        enemyIconVM = GetComponent<EnemyIconVM>();

        BindImageToValue("Image", enemyIconVM.Icon, true);
        BindTMPTextToValue<int>("Image-Num/Text (TMP)", enemyIconVM.Count);

        root = GetUIComponent<RectTransform>("Image-Num");

        brandIcon = GetUIComponent<GameObject>("Image-Brand");
        numIcon = GetUIComponent<GameObject>("Image-Num");
    }

    protected override void Init()
    {
        enemyIconVM.UpdateIcon((int)Datapacket);
        // EnemyType 3 shows the brand image and hides the number badge; every other type does the
        // reverse.
        brandIcon.SetActive(enemyIconVM.EnemyType == 3);
        numIcon.SetActive(enemyIconVM.EnemyType != 3);        
    }

    protected override void Clear()
    {
        base.Clear();
        CloseTips();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowTips();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        CloseTips();
    }

    public void UpdateValue(int value)
    {
        // Equal values return early with no text update or rebuild; valueRec starts at 0, so a
        // first call with 0 is also skipped.
        if (valueRec == value) return;
        valueRec = value;
        enemyIconVM.Count.Value = valueRec;
        // Rebuilds the badge layout at once so its size follows the new text, e.g. going from 9 to
        // 10.
        LayoutRebuilder.ForceRebuildLayoutImmediate(root);
    }

    void ShowTips()
    {
        tipsView = TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Tips, transform, (enemyIconVM.NameID, enemyIconVM.DescriptionID));
    }

    void CloseTips()
    {
        if (tipsView == null) return;
        TMonoSingleton<UIManager>.Instance.CloseView(tipsView);
        tipsView = null;
    }
}
