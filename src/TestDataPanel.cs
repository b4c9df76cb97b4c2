/*
 * Shows the trap test's control time, updated through TrapTestManager's OnControlTimeChanged
 * event.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestDataPanel : MonoBehaviour
{
    private Text m_controlTimeText;
    private void Start()
    {
        m_controlTimeText = transform.Find("ControlTime/Value").GetComponent<Text>();
        TSceneSingleton<TrapTestManager>.Instance.OnControlTimeChanged += OnControlTimeChanged;
    }
    private void OnControlTimeChanged(float time)
    {
        // Format f1 keeps one decimal, so 2.36 shows as 2.4.
        m_controlTimeText.text = time.ToString("f1");
    }
}
