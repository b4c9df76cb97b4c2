/*
 * Shows one enemy skill line: Init reads a description id string from Datapacket and binds its
 * localized text before running the base Init, while the other overrides only forward to the base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NewEnemySkillView : UIView
{
    protected override void InitOnce()
    {
        base.InitOnce();
    }

    protected override void Init()
    {
        string descriptionID = (string)Datapacket;
        BindTMPTextToValue("Text", I18NViewModel.GetText(descriptionID));
        base.Init();
    }

    protected override IEnumerator ShowAnimation()
    {
        return base.ShowAnimation();
    }

    protected override void Clear()
    {
        base.Clear();
    }
}
