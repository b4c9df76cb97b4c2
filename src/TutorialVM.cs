/*
 * Sets a tutorial NPC portrait and a localized line of dialogue for the tutorial view.
 */
using TMPro;
using UnityEngine;

public class TutorialVM : ViewModelBase {
    public TBindableProperty<(string,TMP_FontAsset)> Dialogue { get; private set; } = new TBindableProperty<(string, TMP_FontAsset)>(("", null));
    public TBindableProperty<Sprite> NPC { get; private set; } = new TBindableProperty<Sprite>();
    
    protected override void OnValueChanged()
    {
    }

    protected override void UpdateProperties()
    {
    }

    public void UpdateInfo(string npcType,string dialogueID)
    {
        // The sprite name is built from the NPC type; type "A", for example, gives
        // "Tutorials_npc_A_0".
        NPC.Value = TSingleton<UISpriteResources>.Instance.LoadSprite("Sprites/NPC", "Tutorials_npc_" + npcType + "_0");
        Dialogue.Value = TMonoSingleton<ViewModelManager>.Instance.GetViewModel<I18NVM>().GetText(dialogueID).Value;
    }
}
