/*
 * Shows a combo hit counter that follows a tracked 3D target, drawing the count as a row of digit
 * images that pop, grow and fade in response to a ComboInfoVM. InitOnce subscribes to the
 * view-model's count, death and crit values; Init binds the target from Datapacket and resets the
 * visuals; UpdateCombo redraws the digits and rescales the whole view. Kill swaps in the kill
 * graphic and closes after a configured stay. Scale and timing values come from the "Global"
 * record of ComboViewGlobalSettingTable.
 */
using EasyTweener;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComboView : Track3DObjectView
{
    /// <summary>
    /// Fraction of a digit's width used as the horizontal offset between cloned digit images.
    /// </summary>
    [Header("字行距(百分比)")]
    public float NumberSpace;
    [HideInInspector]
    public Transform human;

    private RectTransform m_rectTrans;
    private RectTransform rectTrans
    {
        get
        {
            if (m_rectTrans == null)
            {
                m_rectTrans = GetComponent<RectTransform>();
            }
            return m_rectTrans;
        }
    }

    private GameObject m_CountGroup;
    private GameObject CountGroup
    {
        get
        {
            if (m_CountGroup == null)
            {
                m_CountGroup = GetUIComponent<Transform>("Combo/Count/NumGroup").gameObject;
            }
            return m_CountGroup;
        }
    }


    private GameObject m_comboKill;
    private GameObject comboKill
    {
        get
        {
            if (m_comboKill == null)
            {
                m_comboKill = GetUIComponent<Transform>("ComboKill").gameObject;
            }
            return m_comboKill;
        }
    }

    private Image m_comboImage;
    private Image comboImage
    {
        get
        {
            if (m_comboImage == null)
            {
                m_comboImage = GetUIComponent<Image>("Combo/ComboIMG_Hit");
            }
            return m_comboImage;
        }
    }

    private Image m_crit;
    private Image crit
    {
        get
        {
            if (m_crit == null)
            {
                m_crit = GetUIComponent<Image>("Combo/Crit");
            }
            return m_crit;
        }
    }

    private Image m_comboImg_x;
    private Image comboImg_x
    {
        get
        {
            if (m_comboImg_x == null)
            {
                m_comboImg_x = GetUIComponent<Image>("Combo/Count/ComboIMG_x");
            }
            return m_comboImg_x;
        }
    }

    /// <summary>
    /// Index 0 is the template digit taken from NumGroup's first child; further entries are clones
    /// made on demand and only ever disabled, never destroyed.
    /// </summary>
    List<Image> CountGroupList = new List<Image>();
    private EasyTweener.Tween m_hideTween;
    private bool isKilling = false;
    /// <summary>
    /// Guards against redrawing when the same count is reported again.
    /// </summary>
    private int currentCount = 0;
    Vector2 originPos_hit;
    private ComboInfoVM comboInfo;
    public Action CloseCallback;
    public Action<object> ComboChangeCallback;
    Vector3 originScale = Vector3.one;
    protected override void InitOnce()
    {
        base.InitOnce();
        comboInfo = GetComponent<ComboInfoVM>();
        comboInfo.ComboCount.OnValueChanged(UpdateCombo);
        comboInfo.IsDead.OnValueChanged(Kill);
        comboInfo.IsCrit.OnValueChanged(SetCritEnable);
        CountGroupList.Clear();
        CountGroupList.Add(CountGroup.transform.GetChild(0).GetComponent<Image>());
        // Kept so the hit label is placed relative to its starting position on every redraw
        // instead of drifting.
        originPos_hit = comboImage.rectTransform.anchoredPosition;
    }

    protected override void Init()
    {
        // Datapacket must be a Transform, or this cast throws.
        human = (Transform)Datapacket;
        target = human;
        currentCount = 0;
        CountGroup.gameObject.SetActive(true);
        comboImage.gameObject.SetActive(true);
        comboImg_x.gameObject.SetActive(true);
        comboKill.SetActive(false);
        // Base scale that UpdateCombo multiplies for larger combos.
        originScale = Vector3.one * TSingleton<CfgManager>.Instance.GetTable<ComboViewGlobalSettingTable>().GetRecord("Global").OriginScale;
        transform.localScale = originScale;
        // Stops a fade left over from earlier use, so it cannot keep lowering alpha after
        // setAlpha(1) below.
        if (m_hideTween != null)
        {
            m_hideTween.Stop();
            m_hideTween = null;
        }
        setAlpha(1);
    }

    protected override void Refresh()
    {
        base.Refresh();
        if (!IsActived)
        {
            return;
        }
        // Unity's null check also catches a destroyed target. isKilling keeps Kill, which nulls
        // human itself, from being cut short here.
        if (!isKilling && !human)
        {
            Close();
        }
    }

    protected override IEnumerator ShowAnimation()
    {
        // Starts 0.4 wider on x and eases back over 0.2 s of unscaled time, so it plays regardless
        // of time scale.
        transform.localScale = originScale + (Vector3.right * 0.4f);
        yield return transform.DoScale(originScale, 0.2f, TweenMode.Smooth).SetIsUnscaleTime(true).Coroutine;
    }

    protected override IEnumerator HideAnimation()
    {
        yield return transform.DoScale(Vector3.zero, 0.15f, TweenMode.Normal, () =>
        {
            CloseCallback?.Invoke();
        }).SetCustomCurve("ComboViewClose").Coroutine;
    }

    public void Hide(float duration)
    {
        if (m_hideTween != null)
        {
            m_hideTween.Stop();
        }
        // Drives v from 1 to 0. Each step multiplies the first digit's current alpha by v, so the
        // fade compounds: steps of 0.5 then 0.25 give alpha 0.5 then 0.125.
        m_hideTween = ValueTween.To(() => { return 1f; }, (float v) =>
           {
               setAlpha(CountGroupList[0].color.a * v);
           }, 0, duration, TweenMode.Normal, () =>
           {
               // Cleared so Init and later Hide calls do not stop a finished tween.
               m_hideTween = null;
           });
    }

    private void UpdateCombo(int oldValue, int newValue)
    {
        // A count of zero means the combo ended, so the view closes.
        if (newValue == 0)
        {
            Close();
            return;
        }
        if (currentCount != newValue)
        {
            ComboChangeCallback?.Invoke(target);
            currentCount = newValue;
            CountGroup.transform.localScale = Vector3.one + (Vector3.right * 0.4f);
            UpdateComboNum(newValue);
            CountGroup.transform.DoScale(Vector3.one, 0.12f, TweenMode.Normal);
            float scaleDelta = TSingleton<CfgManager>.Instance.GetTable<ComboViewGlobalSettingTable>().GetRecord("Global").ScaleDelta;
            int maxChange = TSingleton<CfgManager>.Instance.GetTable<ComboViewGlobalSettingTable>().GetRecord("Global").MaxChangeCount;
            // Growth is capped at maxChange. With scaleDelta 0.05, maxChange 10 and a count of 25,
            // the index is 10 and the scale is originScale × 1.5.
            var scaleIndex = newValue <= maxChange ? newValue : maxChange;
            transform.localScale = originScale * (scaleDelta * scaleIndex + 1);
            // Every new hit restores full opacity.
            setAlpha(1);
        }
    }

    private void Kill(bool oldValue, bool newValue)
    {
        // Reacts only to a change to true, and only once until Clear resets isKilling.
        if (!newValue) return;
        if (isKilling)
            return;
        isKilling = true;
        human = null;
        CountGroup.gameObject.SetActive(false);
        comboImage.gameObject.SetActive(false);
        comboImg_x.gameObject.SetActive(false);
        comboKill.SetActive(true);
        // Halts any running show or hide coroutine so it cannot rescale the kill graphic.
        StopAllCoroutines();
        var stayDuration = TSingleton<CfgManager>.Instance.GetTable<ComboViewGlobalSettingTable>().GetRecord("Global").StayDuration;
        comboKill.transform.localScale = Vector3.one * 1.5f;
        // Pops from 1.5 down to 1 in 0.15 s, then waits StayDuration before closing.
        comboKill.transform.DoScale(Vector3.one, 0.15f, TweenMode.Normal, () =>
        {
            TMonoSingleton<TimeManager>.Instance.AddTimer(stayDuration, f =>
            {
                Close();
            }, 1);
        });
    }

    protected override void Clear()
    {
        isKilling = false;
        currentCount = 0;
        // Resets the view-model so the next use starts from a zero count.
        GetComponent<ComboInfoVM>().Clear();
    }

    private void UpdateComboNum(int num)
    {
        var strNum = num.ToString();
        // The template's width sets both the clone spacing and the hit label offset.
        var imageWidth = CountGroupList[0].rectTransform.sizeDelta.x;
        var space = imageWidth * NumberSpace;
        int i = 0;
        for (; i < strNum.Length; i++)
        {
            Image image;
            if (i >= CountGroupList.Count)
            {
                var copy = GameObject.Instantiate(CountGroupList[0].gameObject).GetComponent<Image>();
                copy.transform.SetParent(CountGroupList[0].transform.parent, false);
                // A clone inherits the template's position and is then shifted. With width 40 and
                // NumberSpace 0.8 the space is 32, so the clone at index 2 sits 64 to the right.
                copy.rectTransform.anchoredPosition += new Vector2(space * CountGroupList.Count, 0);
                CountGroupList.Add(copy);
                image = copy;
            }
            else
            {
                image = CountGroupList[i];
            }
            // Each character of the count is a digit that indexes the shared sprite array.
            var charNum = int.Parse(strNum[i].ToString());
            image.enabled = true;
            image.sprite = ComboViewManager.NumberSprites[charNum];
        }
        // Here i equals the digit count. With 3 digits, width 40 and a label 60 wide, the label
        // moves 80 + 30 = 110 right of its origin.
        comboImage.rectTransform.anchoredPosition = originPos_hit + imageWidth * (i - 1) * Vector2.right + comboImage.rectTransform.sizeDelta.x * Vector2.right * 0.5f;
        // Hides clones left over from an earlier, longer number.
        for (; i < CountGroupList.Count; i++)
        {
            CountGroupList[i].enabled = false;
        }
    }

    /// <summary>
    /// Applies to the x sign, crit, every digit image including hidden ones, and the hit label; the
    /// kill graphic is not affected.
    /// </summary>
    private void setAlpha(float a)
    {
        var color = comboImg_x.color;
        color.a = a;
        comboImg_x.color = color;
        color = crit.color;
        color.a = a;
        crit.color = color;
        foreach (var img in CountGroupList)
        {
            color = img.color;
            color.a = a;
            img.color = color;
        }
        color = comboImage.color;
        color.a = a;
        comboImage.color = color;
    }

    private void SetCritEnable(bool oldValue, bool newValue)
    {
        // Skips toggling when the value did not actually change.
        if (oldValue == newValue)
            return;
        crit.gameObject.SetActive(newValue);
    }
}
