using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialView : UIView
{
    private TutorialVM tutorialVM;
    private TutorialTable tutorialTable;

    private Package data;
    private GameObject dialogueRoot;
    private int index;

    protected override void InitOnce()
    {
        tutorialTable = TSingleton<CfgManager>.Instance.GetTable<TutorialTable>();

        tutorialVM = GetComponent<TutorialVM>();

        BindImageToValue("Dialogue/Image-NPC", tutorialVM.NPC);
        BindTMPTextToValue("Dialogue/Text (TMP)", tutorialVM.Dialogue);

        dialogueRoot = GetUIComponent<GameObject>("Dialogue");
    }
    /// <summary>
    /// A null or empty ID list hides the dialogue, and the view closes on its first Refresh: Open
    /// shows a view after Init, so it can't be closed here. Otherwise the first line is shown here
    /// and index points at the next one.
    /// </summary>
    protected override void Init()
    {
        data = (Package)Datapacket;

        if (data.ids == null || data.ids.Length == 0)
        {
            dialogueRoot.SetActive(false);
            TMonoSingleton<UIManager>.Instance.CloseView(this);
            return;
        }

        index = 0;

        dialogueRoot.SetActive(true);
        var record = tutorialTable.GetRecord(data.ids[index]);
        tutorialVM.UpdateInfo(record.NPCType, record.Dialogue);
        index++;
    }

    protected override void Refresh()
    {
        // Each left click shows the next line. A click after the last line, or a hidden dialogue,
        // closes the view.
        if (!dialogueRoot.activeSelf || Input.GetMouseButtonDown(0))
        {
            if (!dialogueRoot.activeSelf || index >= data.ids.Length)
            {
                TMonoSingleton<UIManager>.Instance.CloseView(this);
                return;

            }
            var record = tutorialTable.GetRecord(data.ids[index]);
            tutorialVM.UpdateInfo(record.NPCType, record.Dialogue);
            index++;
        }
    }

    public class Package
    {
        public int[] ids;
    }
}
