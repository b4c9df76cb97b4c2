/// <summary>
/// A settings panel whose sliders, dropdown, input fields and toggles are bound both ways to
/// SettingInfoVM, with every label filled from I18N keys. DisplayMode, ScreenScale and Quality are
/// bound to the same Value input fields that the choice items read as their index. Their option
/// lists arrive through the Transport texts, whose callback passes text and font to a TransportItem
/// if that object has one. Init opens the left tab and raises InSetting true, and the hide
/// animation closes the tabs and raises it false. Exit or Escape saves the archive and closes the
/// panel, R or Reset calls ResetSetting, and Quit saves and exits inside the mask view's callback.
/// </summary>
public class SettingPanel : UIView
{

    private TabsItem tabsItem;

    private SettingInfoVM settingInfoVM;

    protected override void InitOnce()
    {
        settingInfoVM = GetComponent<SettingInfoVM>();


        var Selects = transform.Find("Selects");
        tabsItem = Selects.GetComponent<TabsItem>();
        TwoWayBindValueToSlider("Page1/Line0/SliderItem/Slider", settingInfoVM.Brightness);


        TwoWayBindValueToSlider("Page2/Line0/SliderItem/Slider", settingInfoVM.MasterVolume);
        TwoWayBindValueToSlider("Page2/Line1/SliderItem/Slider", settingInfoVM.BgmVolume);
        TwoWayBindValueToSlider("Page2/Line2/SliderItem/Slider", settingInfoVM.GameEffectVolume);
        TwoWayBindValueToSlider("Page2/Line3/SliderItem/Slider", settingInfoVM.UIEffectVolume);

        TwoWayBindValueToTMPDropDown("Page1/Line1/DropdownItem/Dropdown", settingInfoVM.LanguageIndex);


        TwoWayBindValueToInputField("Page1/Line2/MulityChoiceItem/Choice/ShowBox/Value", settingInfoVM.DisplayMode);
        TwoWayBindValueToInputField("Page1/Line3/MulityChoiceItem/Choice/ShowBox/Value", settingInfoVM.ScreenScale);

        TwoWayBindValueToInputField("Page1/Line4/MulityChoiceItem/Choice/ShowBox/Value", settingInfoVM.Quality);






        TwoWayBindValueToToggle("Page1/Line2/SwitchItem/Choice/Value", settingInfoVM.EnemyEffect);
        TwoWayBindValueToToggle("Page1/Line3/SwitchItem/Choice/Value", settingInfoVM.EnvironmentEffect);
        TwoWayBindValueToToggle("Page1/Line4/SwitchItem/Choice/Value", settingInfoVM.TrapEffect);


        BindTMPTextToValue("TitleText/Text (TMP)-SettingText", I18NViewModel.GetText("SettingPanel_Setting"));


        BindTMPTextToValue("Selects/SelectBasic/Text", I18NViewModel.GetText("SettingPanel_Tab_0"));

        BindTMPTextToValue("Selects/SelectAudio/Text", I18NViewModel.GetText("SettingPanel_Tab_1"));

        BindTMPTextToValue("Selects/Mask/MoveRoot/Text (1)", I18NViewModel.GetText("SettingPanel_Tab_0"));
        BindTMPTextToValue("Selects/Mask/MoveRoot/Text (2)", I18NViewModel.GetText("SettingPanel_Tab_1"));

        BindTMPTextToValue("Page1/Line0/SliderItem/Text (TMP)", I18NViewModel.GetText("SettingPanel_Brightness"));
        BindTMPTextToValue("Page1/Line1/DropdownItem/Text", I18NViewModel.GetText("SettingPanel_Language"));

        BindTMPTextToValue("Page1/Line2/MulityChoiceItem/Text", I18NViewModel.GetText("SettingPanel_DisplayMode"));
        BindTMPTextToValue("Page1/Line2/SwitchItem/Text", I18NViewModel.GetText("SettingPanel_EnemyEffect"));

        BindTMPTextToValue("Page1/Line3/MulityChoiceItem/Text", I18NViewModel.GetText("SettingPanel_ScreenScale"));
        BindTMPTextToValue("Page1/Line3/SwitchItem/Text", I18NViewModel.GetText("SettingPanel_EnvironmentEffect"));

        BindTMPTextToValue("Page1/Line4/MulityChoiceItem/Text", I18NViewModel.GetText("SettingPanel_Quality"));
        BindTMPTextToValue("Page1/Line4/SwitchItem/Text", I18NViewModel.GetText("SettingPanel_TrapEffect"));

        BindTMPTextToValue("Page2/Line0/SliderItem/Text (TMP)", I18NViewModel.GetText("SettingPanel_Volume_Master"));
        BindTMPTextToValue("Page2/Line1/SliderItem/Text (TMP)", I18NViewModel.GetText("SettingPanel_Volume_BGM"));
        BindTMPTextToValue("Page2/Line2/SliderItem/Text (TMP)", I18NViewModel.GetText("SettingPanel_Volume_GameEffect"));
        BindTMPTextToValue("Page2/Line3/SliderItem/Text (TMP)", I18NViewModel.GetText("SettingPanel_Volume_UIEffect"));

        BindTMPTextToValue("BottomPanel/Reset/Text (TMP)", I18NViewModel.GetText("SettingPanel_Reset"));
        BindTMPTextToValue("BottomPanel/Exit/Text (TMP)", I18NViewModel.GetText("SettingPanel_Back_To_Game"));
        BindTMPTextToValue("BottomPanelL/Quit/Text (TMP)", I18NViewModel.GetText("SettingPanel_Exit"));


        BindTMPTextToValue("Page1/Line2/MulityChoiceItem/Choice/ShowBox/Transport", I18NViewModel.GetText("SettingPanel_DisplayMode_Alternate"), MulityChoiceItemCallback);
        BindTMPTextToValue("Page1/Line3/MulityChoiceItem/Choice/ShowBox/Transport", I18NViewModel.GetText("SettingPanel_ScreenScale_Alternate"), MulityChoiceItemCallback);
        BindTMPTextToValue("Page1/Line4/MulityChoiceItem/Choice/ShowBox/Transport", I18NViewModel.GetText("SettingPanel_Resolution_Alternate"), MulityChoiceItemCallback);

        BindTMPTextToValue("Page1/Line2/SwitchItem/Choice/On", I18NViewModel.GetText("SettingPanel_On"));

        BindTMPTextToValue("Page1/Line2/SwitchItem/Choice/Off", I18NViewModel.GetText("SettingPanel_Off"));
        BindTMPTextToValue("Page1/Line2/SwitchItem/Choice/Select/Chars/On", I18NViewModel.GetText("SettingPanel_On"));

        BindTMPTextToValue("Page1/Line2/SwitchItem/Choice/Select/Chars/Off", I18NViewModel.GetText("SettingPanel_Off"));




        BindTMPTextToValue("Page1/Line3/SwitchItem/Choice/On", I18NViewModel.GetText("SettingPanel_On"));

        BindTMPTextToValue("Page1/Line3/SwitchItem/Choice/Off", I18NViewModel.GetText("SettingPanel_Off"));
        BindTMPTextToValue("Page1/Line3/SwitchItem/Choice/Select/Chars/On", I18NViewModel.GetText("SettingPanel_On"));

        BindTMPTextToValue("Page1/Line3/SwitchItem/Choice/Select/Chars/Off", I18NViewModel.GetText("SettingPanel_Off"));


        BindTMPTextToValue("Page1/Line4/SwitchItem/Choice/On", I18NViewModel.GetText("SettingPanel_On"));

        BindTMPTextToValue("Page1/Line4/SwitchItem/Choice/Off", I18NViewModel.GetText("SettingPanel_Off"));
        BindTMPTextToValue("Page1/Line4/SwitchItem/Choice/Select/Chars/On", I18NViewModel.GetText("SettingPanel_On"));

        BindTMPTextToValue("Page1/Line4/SwitchItem/Choice/Select/Chars/Off", I18NViewModel.GetText("SettingPanel_Off"));


        BindEventToButton("BottomPanel/Exit", ClosePanel);

        BindEventToButton("BottomPanel/Reset", settingInfoVM.ResetSetting);

        BindEventToButton("BottomPanelL/Quit", QuitGame);
    }

    private void QuitGame()
    {
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.Mask, true,
                             () =>
                             {
                                 TSingleton<DataArchive>.Instance.Save();
                                 CommonUtilities.ExitGame();
                             });
    }

    private void ClosePanel()
    {
        // The settings changed in the panel are kept in the archive once it closes.
        TSingleton<DataArchive>.Instance.Save();
        TMonoSingleton<UIManager>.Instance.CloseCurrent(ViewType, ViewName);
    }

    private void MulityChoiceItemCallback(TMPro.TMP_FontAsset font, string text, UnityEngine.GameObject obj)
    {
        var transport = obj.GetComponent<TransportItem>();
        if (transport != null)
        {
            transport.InTransportChange((text, font));
        }
    }

    protected override void Init()
    {
        tabsItem.OnClickLeft();
        TSingleton<EventManager>.Instance.DispatchEvent(UIEvent.InSetting, true);
    }

    protected override System.Collections.IEnumerator HideAnimation()
    {
        tabsItem.OnClose();
        TSingleton<EventManager>.Instance.DispatchEvent(UIEvent.InSetting, false);
        yield return null;
    }

    protected override void Refresh()
    {
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.R))
        {
            settingInfoVM.ResetSetting();
        }
        else if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
        {
            ClosePanel();
        }
    }
}
