/*
 * Floating DPS panel tied to one trap during a trap test. Init binds it to the trap, registers a
 * damage callback with the test database and starts minimised; Update then keeps the panel over
 * the trap on screen. Damage is grouped into windows of DPSTime seconds: the first hit of a window
 * starts a timer, later hits add to the total, and when the timer fires the total goes through
 * CalDPS and is appended as a row. Clear unregisters the callback and stops the following.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// DPS面板
public class TrapTestInfoView : MonoBehaviour
{
    /// <summary>
    /// Static, so every panel shares the scaler found once on the object named Canvas.
    /// </summary>
    public static CanvasScaler canvasScaler;
    
    private bool m_isInit = false;
    private TrapBase m_trap;

    private bool m_timerFlag = false;
    private float m_totalDamage = 0f;


    private GameObject m_dpsTemplate;
    private Transform m_DPSRoot;
    private List<float> m_DPSList = new List<float>();

    private Transform m_maxWin;
    private Transform m_minWin;

    public void Init(TrapBase trap)
    {
        m_isInit = true;
        m_trap = trap;
        if(canvasScaler == null)
        {
            canvasScaler = GameObject.Find("Canvas").GetComponent<CanvasScaler>();
        }
        // The title is the trap's name looked up in I18NTable, using its Chinese entry.
        transform.Find("Content/Title/Name").GetComponent<Text>().text = TSingleton<CfgManager>.Instance.GetTable<I18NTable>().GetRecord(trap.Info.BaseInfo.Name).ContentSet["Chinese"];
        m_DPSRoot = transform.Find("Content/DPSList");
        m_dpsTemplate = m_DPSRoot.Find("DPS").gameObject;
        m_minWin = transform.Find("Min");
        m_maxWin = transform.Find("Content");
        BindButton("Min", OnMax);
        BindButton("Content/Close/CloseBtn", OnMin);
        TSceneSingleton<TrapTestManager>.Instance.TraptestDatabase.RegisterDamage(trap, OnCountDamage);
        // Panels start minimised; the Min button opens the full view, and the close button returns
        // to the minimised one.
        OnMin();
    }
    public void Clear()
    {
        m_isInit = false;
        TSceneSingleton<TrapTestManager>.Instance.TraptestDatabase.UnRegisterDamage(m_trap);
    }
    private void Update()
    {
        if (!m_isInit)
            return;
        var referenceResolution = canvasScaler.referenceResolution;
        // Viewport coordinates run from 0 to 1, so subtracting 0.5 centres them, and scaling by
        // the reference resolution gives canvas units; a trap at viewport (0.75, 0.5) with 1920 x
        // 1080 lands at (480, 0).
        var pos = TSceneSingleton<Editor_CameraController>.Instance.Camera.WorldToViewportPoint(m_trap.transform.position) - new Vector3(0.5f, 0.5f, 0);
        (transform as RectTransform).anchoredPosition = new Vector2(pos.x*referenceResolution.x, pos.y*referenceResolution.y);
    }

    private void OnCountDamage(float damage)
    {
        // Negative amounts are ignored.
        if(damage < 0f)
        {
            return;
        }
        // 逻辑简单来说就是 DPSTime 之内的伤害全部算一起
        if(m_timerFlag)
        {
            m_totalDamage += damage;
        }
        else
        {
            // Opens a window: the flag keeps later hits from starting another timer until this one
            // fires, and the total restarts from 0 before this hit is added.
            m_timerFlag = true;
            m_totalDamage = 0f;
            Timer t = new Timer(TSceneSingleton<TrapTestManager>.Instance.DPSTime, (float time) => {
                // Unity's == treats a destroyed component as null, so a timer that fires after the
                // panel is destroyed does nothing.
                if(this == null) return;
                m_timerFlag = false;
                // CalDPS gets the summed damage and the window length, and the result is truncated
                // to an int before display.
                var dps = (int) TSceneSingleton<TrapTestManager>.Instance.CalDPS(m_totalDamage, TSceneSingleton<TrapTestManager>.Instance.DPSTime);
                AddDPS(dps);
            }, 1);
            TMonoSingleton<TimeManager>.Instance.AddTimer(t);
            m_totalDamage += damage;
        }
    }
    private void AddDPS(float dps)
    {
        m_DPSList.Add(dps);
        // The first value goes into the template row itself; each later one clones the template,
        // text included, and overwrites the value.
        if(m_DPSList.Count == 1)
        {
            m_dpsTemplate.transform.Find("Value").GetComponent<Text>().text = dps.ToString();
        }
        else
        {
            var go = GameObject.Instantiate(m_dpsTemplate, m_DPSRoot);
            go.transform.Find("Value").GetComponent<Text>().text = dps.ToString();
        }
    }
    private void BindButton(string path, UnityEngine.Events.UnityAction cb)
    {
        var btn = transform.Find(path).GetComponent<Button>();
        btn.onClick.AddListener(cb);
    }

    private void OnMax()
    {
        m_maxWin.gameObject.SetActive(true);
        m_minWin.gameObject.SetActive(false);
    }
    private void OnMin()
    {
        m_maxWin.gameObject.SetActive(false);
        m_minWin.gameObject.SetActive(true);
    }
}
