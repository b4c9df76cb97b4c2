/*
 * Edits the DPS window length. Text that does not parse or is not above zero restores
 * TrapTestManager's current DPSTime and shows a tip; a valid value goes through SetDPSTime.
 */
using UnityEngine;
using UnityEngine.UI;
public class TrapTestSettingPanel : MonoBehaviour
{
    private InputField m_DPSText;
    void Start()
    {
        BindInputText("DPS/InputField", ref m_DPSText, OnDPSChanged);
    }

    private void BindInputText(string path, ref InputField input, UnityEngine.Events.UnityAction<string> cb)
    {
        input = transform.Find(path).GetComponent<InputField>();
        input.onEndEdit.AddListener(cb);
    }

    private void OnDPSChanged(string value)
    {
        float time;
        if (!float.TryParse(value, out time) || time <= 0)
        {
            m_DPSText.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.DPSTime.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("DPS值非法");
            return;
        }
        TSceneSingleton<TrapTestManager>.Instance.SetDPSTime(time);
    }
}
