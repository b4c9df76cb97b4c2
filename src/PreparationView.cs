/*
 * Shows the pre-level panel in one of two modes chosen by the boolean packet. It shows either a
 * back button alone, or a start button that begins the level and plays that level's music.
 */
using UnityEngine.UI;

public class PreparationView : UIView
{
    private Button backBtn;
    private Button startBtn;

    protected override void InitOnce()
    {
        backBtn = GetUIComponent<Button>("Button-Back");
        startBtn = GetUIComponent<Button>("Button-Start");

        BindEventToButton(backBtn, () =>
        {
            TMonoSingleton<UIManager>.Instance.CloseCurrent(ViewType, ViewName);
        });

        BindEventToButton(startBtn, () =>
        {
            // The start event is dispatched before the view closes itself.
            TSingleton<EventManager>.Instance.DispatchEvent(LevelLogicEvent.StartLevel);
            TMonoSingleton<UIManager>.Instance.CloseView(this);
        });

        BindTMPTextToValue("Button-Start/Text (TMP)", I18NViewModel.GetText("PreparationView_Start"));
    }

    protected override void Init()
    {
        // Unboxing requires Datapacket to hold a bool. True means the entrance after a failure, so
        // only Back is shown and no music is started.
        var isFailedEntrance = (bool)Datapacket;
        backBtn.gameObject.SetActive(isFailedEntrance);
        startBtn.gameObject.SetActive(!isFailedEntrance);
        if (!isFailedEntrance)
        { 
            // Level index 0 gives Level1; the cycle is Level1..Level7.
            TMonoSingleton<AudioManager>.Instance.PlayBGM((AudioType)(TMonoSingleton<LevelManager>.Instance.CurrentLevelIndex % 7 + 1));
        }
     }
}
