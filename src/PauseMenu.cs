/*
 * Pause menu with a level label and four buttons: resume, restart, settings and return to main.
 * Init refreshes the label and resets the select items each time the menu opens; restart and
 * return to main close TrapControl, play a touch sound and run the level change in a callback
 * handed to the Mask view, closing this menu after it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenu : UIView
{
    TextMeshProUGUI textObject;
    VerticalSelectItem[] selectItems;

    Vector3 originScale;
    
    protected override void InitOnce()
    {
        // Each entry has UnOver and Over children with the same label; only the Over child gets
        // the click handler.
        BindTMPTextToValue("Container/Resume/UnOver/Text", I18NViewModel.GetText("PauseMenu_Resume"));
        BindTMPTextToValue("Container/Resume/Over/Text", I18NViewModel.GetText("PauseMenu_Resume"));

        BindTMPTextToValue("Container/Restart/UnOver/Text", I18NViewModel.GetText("PauseMenu_Restart"));
        BindTMPTextToValue("Container/Restart/Over/Text", I18NViewModel.GetText("PauseMenu_Restart"));

        BindTMPTextToValue("Container/Setting/UnOver/Text", I18NViewModel.GetText("PauseMenu_Setting"));
        BindTMPTextToValue("Container/Setting/Over/Text", I18NViewModel.GetText("PauseMenu_Setting"));

        BindTMPTextToValue("Container/LevelChoice/UnOver/Text", I18NViewModel.GetText("PauseMenu_Main"));
        BindTMPTextToValue("Container/LevelChoice/Over/Text", I18NViewModel.GetText("PauseMenu_Main"));

        BindEventToButton("Container/Resume/Over", Resume);
        BindEventToButton("Container/Restart/Over", Restart);
        BindEventToButton("Container/Setting/Over", OpenSetting);
        BindEventToButton("Container/LevelChoice/Over", BackToMainScene);

        // Collected once here; Init reverts every item each time the menu opens.
        selectItems = transform.GetComponentsInChildren<VerticalSelectItem>();

        textObject = transform.Find("TitleItem/Level").GetComponent<TextMeshProUGUI>();
    }

    void OpenSetting()
    {
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.NewSettingPanel);
    }

    protected override void Init()
    {
        // The map part is fixed at 1 and the level index is zero-based, so CurrentLevelIndex 2
        // shows "1-3".
        int mapIndex = 1;
        int levelIndex = TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex + 1;
        var textToSay = string.Format("{0}-{1}", mapIndex, levelIndex);
        textObject.text = textToSay;

        foreach (var item in selectItems)
        {
            item.RevertItem();
        }

    }

    void Resume()
    {
        // The resume event is dispatched before the menu closes.
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(UIEvent.Resume);
        TMonoSingleton<UIManager>.Instance.CloseView(this);
        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Touch);
    }

    void Restart()
    {
        TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.TrapControl);
        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Touch);
        // The restart and then the menu close both wait for this callback given to the Mask view.
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Mask, true, () => {
            TMonoSingleton<LevelManager>.Instance.Restart();
            TMonoSingleton<UIManager>.Instance.CloseView(this);
        });
    }

    void BackToMainScene()
    {
        TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.TrapControl);
        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Touch);
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Mask, true, () => {
            TMonoSingleton<LevelManager>.Instance.LoadMain();
            TMonoSingleton<UIManager>.Instance.CloseView(this);
        });
    }
}
