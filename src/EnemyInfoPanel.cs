/*
 * Edits the enemy settings of the trap test. Five number fields and an enemy-count field each
 * write one value into TrapTestManager when editing ends. Two buttons start picking a born point
 * or a target point on the terrain. Every number handler parses the text; on bad or out-of-range
 * input it restores the stored value and shows a tip, otherwise it stores the value. Picking is a
 * small state machine: the button click records the callback and locks camera panning, Update
 * waits for the next left mouse release, and OnSelect raycasts the terrain and passes the hit to
 * the recorded callback, which turns it into a tile index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 敌人信息面板
/// </summary>
public class EnemyInfoPanel : MonoBehaviour
{
    private InputField m_InputHP;
    private InputField m_InputMoveSpeed;
    private InputField m_InputDamage;
    private InputField m_InputWeight;
    private InputField m_InputEnemyInterval;

    private Text m_TextEnemyBornPoint;
    private InputField m_InputEnemyCount;
    
    private Text m_TextTargetPoint;

    /// <summary>
    /// True from a pick button's click until the next accepted mouse release, or until the panel is
    /// disabled.
    /// </summary>
    private bool m_isSelect = false;
    /// <summary>
    /// Handler of the button that started the current pick; it stays set after the pick ends and is
    /// replaced by the next click.
    /// </summary>
    private System.Action<Vector3> m_curCb = null;

    /// <summary>
    /// Image of the button that started the pick. It is dimmed while picking and set back to white
    /// afterwards.
    /// </summary>
    private Image m_selectImg;

    /// <summary>
    /// Set by the pick button's click and cleared at the end of every Update, so that Update skips
    /// the frame of the click itself, whose mouse release would otherwise count as the pick.
    /// </summary>
    private bool m_lock = false;
    /// <summary>
    /// Every child is looked up by a fixed path; if a child is renamed or missing, Find returns
    /// null and the GetComponent call after it throws.
    /// </summary>
    void Awake()
    {
        m_TextEnemyBornPoint = transform.Find("Info/Info_EnemyBornPoint/Button/Text").GetComponent<Text>();
        m_TextTargetPoint = transform.Find("Info/Info_TargetPoint/Button/Text").GetComponent<Text>();

        BindEvent("Info/Info_HP/InputField", ref m_InputHP, OnHPChange);
        BindEvent("Info/Info_MoveSpeed/InputField", ref m_InputMoveSpeed, OnMoveSpeedChange);
        BindEvent("Info/Info_Damage/InputField", ref m_InputDamage, OnDamageChange);
        BindEvent("Info/Info_Weight/InputField", ref m_InputWeight, OnWeightChange);
        BindEvent("Info/Info_EnemyInterval/InputField", ref m_InputEnemyInterval, OnEnemyIntervalChange);
        

        BindSelectButton("Info/Info_EnemyBornPoint/Button", OnEnemyBornPointChange);


        BindEvent("Info/Info_EnemyCount/InputField", ref m_InputEnemyCount, OnEnemyCountChange);

        BindSelectButton("Info/Info_TargetPoint/Button", OnTargetPointChange);

    }

    /// <summary>
    /// The found field is written back through ref so the handlers can reset its text later;
    /// onEndEdit fires once the user finishes editing, not on every keystroke.
    /// </summary>
    private void BindEvent(string path, ref InputField input, UnityAction<string> callback)
    {
        input = transform.Find(path).GetComponent<InputField>();
        input.onEndEdit.AddListener(callback);
    }   

    private void OnHPChange(string value)
    {
        float v;
        // Unparsable text, including an empty field, puts the stored HP back in the field without
        // notification and shows a tip.
        if (!float.TryParse(value, out v))
        {
            m_InputHP.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.HP.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("输入不正确");
            return;
        }
        // Zero is refused along with negative values, so HP stays strictly positive; entering 0,
        // for example, restores the previous value.
        if (v <= 0)
        {
            m_InputHP.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.HP.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("HP不得小于等于0");
            return;
        }
        TSceneSingleton<TrapTestManager>.Instance.HP = v;
    }

    private void OnMoveSpeedChange(string value)
    {
        float v;
        if (!float.TryParse(value, out v))
        {
            m_InputMoveSpeed.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.MoveSpeed.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("输入不正确");
            return;
        }
        if (v <= 0)
        {
            m_InputMoveSpeed.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.MoveSpeed.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("移动速度不得小于等于0");
            return;
        }
        TSceneSingleton<TrapTestManager>.Instance.MoveSpeed = v;
    }

    /// <summary>
    /// Unlike the other number fields, damage has no lower bound here: zero and negative values are
    /// stored as typed.
    /// </summary>
    private void OnDamageChange(string value)
    {
        float v;
        if (!float.TryParse(value, out v))
        {
            m_InputDamage.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.Damage.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("输入不正确");
            return;
        }
        TSceneSingleton<TrapTestManager>.Instance.Damage = v;
    }

    private void OnWeightChange(string value)
    {
        float v;
        if (!float.TryParse(value, out v))
        {
            m_InputWeight.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.Weight.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("输入不正确");
            return;
        }
        if (v <= 0)
        {
            m_InputWeight.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.Weight.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("体重不能小于等于0");
            return;
        }
        TSceneSingleton<TrapTestManager>.Instance.Weight = v;
    }

    private void OnEnemyIntervalChange(string value)
    {
        float v;
        if (!float.TryParse(value, out v))
        {
            m_InputEnemyInterval.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.EnemyInterval.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("输入不合法");
            return;
        }
        if (v <= 0)
        {
            m_InputEnemyInterval.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.EnemyInterval.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("刷怪间隔不得小于等于0");
            return;
        }
        TSceneSingleton<TrapTestManager>.Instance.EnemyInterval = v;
    }

    /// <summary>
    /// Called by OnSelect with the terrain hit point, or with Vector3.zero when the ray missed.
    /// </summary>
    private void OnEnemyBornPointChange(Vector3 pos)
    {
        var index = TSceneSingleton<TerrainEditManager>.Instance.GetTileIndex(pos);
        // The tile index is accepted only when GetValidIndex returns it unchanged; otherwise the
        // label reverts to the stored born point and nothing is stored.
        if(index != TSceneSingleton<TerrainEditManager>.Instance.GetValidIndex(index))
        {
            var origin = TSceneSingleton<TrapTestManager>.Instance.BornPoint;
            m_TextEnemyBornPoint.text = origin.x + "," + origin.y;
            TSceneSingleton<TipManager>.Instance.AddTip("位置非法");
            return;
        }
        // The label shows the tile index as x,y, for example 3,7.
        m_TextEnemyBornPoint.text = index.x + "," + index.y;
        TSceneSingleton<TrapTestManager>.Instance.BornPoint = index;
    }

    /// <summary>
    /// Uses int parsing, so a decimal such as 2.5 counts as unparsable and restores the stored
    /// count.
    /// </summary>
    private void OnEnemyCountChange(string value)
    {
        int v;
        if (!int.TryParse(value, out v))
        {
            m_InputEnemyCount.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.EnemyCount.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("输入不合法");
            return;
        }
        if (v <= 0)
        {
            m_InputEnemyCount.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.EnemyCount.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("刷怪数量不得小于等于0");
            return;
        }
        TSceneSingleton<TrapTestManager>.Instance.EnemyCount = v;
    }

    /// <summary>
    /// Same acceptance rule as OnEnemyBornPointChange, applied to EnemyTargetPoint and its label.
    /// </summary>
    private void OnTargetPointChange(Vector3 pos)
    {
        var index = TSceneSingleton<TerrainEditManager>.Instance.GetTileIndex(pos);
        if(index != TSceneSingleton<TerrainEditManager>.Instance.GetValidIndex(index))
        {
            var origin = TSceneSingleton<TrapTestManager>.Instance.EnemyTargetPoint;
            m_TextTargetPoint.text = origin.x + "," + origin.y;
            TSceneSingleton<TipManager>.Instance.AddTip("位置非法");
            return;
        }
        m_TextTargetPoint.text = index.x + "," + index.y;
        TSceneSingleton<TrapTestManager>.Instance.EnemyTargetPoint = index;
    }
    

    private void BindSelectButton(string path, System.Action<Vector3> callback)
    {
        var btn = transform.Find(path).GetComponent<Button>();
        // Each click starts a new pick and overwrites any pick still pending, so only the last
        // clicked button's handler runs.
        btn.onClick.AddListener(() =>
        {
            m_lock = true;
            m_isSelect = true;
            m_curCb = callback;
            // Camera panning stays locked until OnSelect or OnDisable releases it.
            TSceneSingleton<Editor_CameraController>.Instance.isLockTranslate = true;
            m_selectImg = btn.GetComponent<Image>();
            // Multiplying white by 0.5 gives (0.5, 0.5, 0.5, 0.5), so the button turns grey and
            // half transparent while picking.
            m_selectImg.color = Color.white * 0.5f;
        });
    }

    /// <summary>
    /// The pick ends before the raycast, so even a miss finishes picking and unlocks the camera.
    /// </summary>
    private void OnSelect()
    {
        TSceneSingleton<Editor_CameraController>.Instance.isLockTranslate = false;
        m_isSelect = false;
        m_selectImg.color = Color.white;

        Ray ray = TSceneSingleton<Editor_CameraController>.Instance.Camera.ScreenPointToRay(Input.mousePosition);
        Vector3 pos = Vector3.zero;
        // Only the layer named Terrain is hit, within 999 units; 1 << layer builds the mask for
        // that single layer. With no hit, pos stays Vector3.zero and the handler still runs with
        // it.
        if (Physics.Raycast(ray, out var hitInfo, 999f, 1 << LayerMask.NameToLayer("Terrain")))
        {
            pos = hitInfo.point;
        }

        m_curCb?.Invoke(pos);
        
    }

    private void Update()
    {
        // Mouse button 0 is the left button, and GetMouseButtonUp is true only in the frame it is
        // released.
        if(m_isSelect && !m_lock && Input.GetMouseButtonUp(0))
        {
            OnSelect();
        }
        // Cleared after the check, so a lock set by a click lasts for one Update only.
        m_lock = false;
    }

    /// <summary>
    /// Cancels a pending pick when the panel is hidden, so the camera is not left locked and the
    /// button not left dimmed; the null check covers a panel that never started a pick.
    /// </summary>
    private void OnDisable()
    {
        TSceneSingleton<Editor_CameraController>.Instance.isLockTranslate = false;
        m_isSelect = false;

        if(m_selectImg != null)
        {
            m_selectImg.color = Color.white;
        }
    }
}
