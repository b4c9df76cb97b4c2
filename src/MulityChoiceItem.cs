/// <summary>
/// A stepper that shows one option from a '*'-separated list, keeping the selected index as text in
/// the Value input field. InTransportChange splits the list and reuses the TextMeshPro texts
/// already under the container, cloning the template 200 units apart when more are needed, and
/// applies the font. If it is called before InitOnce has found the container, it stores the text
/// and font for InitOnce to replay. Last and Next keep the index between 0 and the list count minus
/// one, and nudge the container 3 units when already at an end. Each change tweens the container to
/// x equal to index times -200, so index 2 gives -400, and unparsable text counts as 0.
/// </summary>
public class MulityChoiceItem : UIView
{
    private UnityEngine.UI.Button Last;
    private UnityEngine.UI.Button Next;
    private UnityEngine.RectTransform Container;
    private UnityEngine.GameObject ContainerTextItem;
    private UnityEngine.UI.InputField ValueRec;

    private int CurrentTextIndex = 1;

    private System.Collections.Generic.List<string> AlternateList = new System.Collections.Generic.List<string>();

    private string MemorizeText;
    private TMPro.TMP_FontAsset MemorizeFont;

    protected override void InitOnce()
    {
        Last = transform.Find("Choice/Last").GetComponent<UnityEngine.UI.Button>();
        Next = transform.Find("Choice/Next").GetComponent<UnityEngine.UI.Button>();
        Container = transform.Find("Choice/ShowBox/Container").GetComponent<UnityEngine.RectTransform>();
        ContainerTextItem = transform.Find("Choice/ShowBox/Container/Text (TMP)").gameObject;
        ValueRec = transform.Find("Choice/ShowBox/Value").GetComponent<UnityEngine.UI.InputField>();

        ValueRec.onValueChanged.AddListener(ValueChangedEvent);
        Last.onClick.AddListener(LastOnClick);
        Next.onClick.AddListener(NextOnClick);

        if (MemorizeFont != null && MemorizeText != null)
        {
            InTransportChange((MemorizeText, MemorizeFont));
        }

        ValueChangedEvent(ValueRec.text);
        base.InitOnce();
    }

    private void ValueChangedEvent(string value)
    {
        ChangeShowValue();
    }

    private void LastOnClick()
    {
        // Text that is not an integer is read as index 0, as in ChangeShowValue.
        int.TryParse(ValueRec.text, out int i);
        if (i > 0)
        {
            i--;
            ValueRec.text = i.ToString();
        }
        else
        {
            Container.transform.localPosition = new UnityEngine.Vector3(Container.transform.localPosition.x + 3, Container.transform.localPosition.y, Container.transform.localPosition.z);
        }
        ChangeShowValue();
    }

    private void NextOnClick()
    {
        int.TryParse(ValueRec.text, out int i);
        if (i + 1 < AlternateList.Count)
        {
            i++;
            ValueRec.text = i.ToString();
        }
        else
        {
            Container.transform.localPosition = new UnityEngine.Vector3(Container.transform.localPosition.x - 3, Container.transform.localPosition.y, Container.transform.localPosition.z);
        }
        ChangeShowValue();
    }

    private void ChangeShowValue()
    {

        int i = 0;
        try
        {
            i = int.Parse(ValueRec.text);
        }
        catch
        {

        }
        UIAnimation.TweenMoveLocalPosition(Container, new UnityEngine.Vector3(i * -200, 2.5f, 0), 0.2f, "Resilience");
    }

    public void InTransportChange((string, TMPro.TMP_FontAsset) inValue)
    {
        if (Container == null)
        {
            MemorizeText = inValue.Item1;
            MemorizeFont = inValue.Item2;
            return;
        }
        string[] strs = inValue.Item1.Split('*');
        AlternateList.Clear();
        AlternateList.AddRange(strs);

        var texts = Container.GetComponentsInChildren<TMPro.TextMeshProUGUI>();
        for (int i = 0; i < strs.Length; i++)
        {
            TMPro.TextMeshProUGUI text;
            if (texts.Length <= i)
            {
                text = Instantiate(ContainerTextItem, Container.transform).GetComponent<TMPro.TextMeshProUGUI>();
                text.rectTransform.localPosition = new UnityEngine.Vector3(i * 200, 0, 0);
                UIUtilities.UpdateTMPTextFont(text, inValue.Item2);
                text.gameObject.SetActive(true);

            }
            else
            {
                text = texts[i];
                UIUtilities.UpdateTMPTextFont(text, inValue.Item2);
            }
            text.text = strs[i];

        }
    }

    protected override void Init()
    {
        ValueChangedEvent(ValueRec.text);
    }
}
