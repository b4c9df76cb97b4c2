/*
 * Runs the trap test panel. Users enter a trap ID, add or remove cards for it in TrapButtonBar,
 * and can edit each trap's damage on its card. While TrapTestManager is testing, a card button
 * spawns that trap at the centre tile for placement. Awake wires the buttons and the ID field.
 * Init must run before Update does anything, and it subscribes to TrapCreateEnd; Clear undoes
 * both. While a trap is being created, clicks are ignored. Otherwise a click on a Prop-layer
 * object opens its operation view.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class TestTrapPanel : TSceneSingleton<TestTrapPanel>
{
    /// <summary>
    /// Set by Init and cleared by Clear. Until Init runs, Update skips all click handling.
    /// </summary>
    bool m_isInit;

    Transform trapCreateBar;

    TrapBase creatingTrap;
    /// <summary>
    /// True from CreateTrap until the TrapCreateEnd event arrives. While it is set,
    /// HandleTrapOperationEvent ignores clicks.
    /// </summary>
    bool isCreatingTrap;

    InputField m_IDInput;
    List<TrapInfo> m_traps = new List<TrapInfo>();
    /// <summary>
    /// The ID used by the Add and Remove buttons. It starts at 1 and changes only when
    /// onTrapIDChange accepts a value.
    /// </summary>
    int m_curTrapID = 1;

    TestTrapPanel()
    {
    }

    protected override void Awake()
    {
        base.Awake();

        trapCreateBar = transform.Find("TrapButtonBar");
        BindButton("ManageTrapView/Add", onAddTrap);
        BindButton("ManageTrapView/Remove", onRemoveTrap);
        BindInputField("ManageTrapView/InputField", ref m_IDInput, onTrapIDChange);
    }

    public void Init()
    {
        this.m_isInit = true;
        TSingleton<EventManager>.Instance.AddEventListener(TrapEvent.TrapCreateEnd, OnTrapCreateEnd);
    }

    public void Clear()
    {
        // Reset runs before the listener is removed, so both trap views close and any in-progress
        // creation is dropped first.
        Reset();
        this.m_isInit = false;
        TSingleton<EventManager>.Instance.RemoveEventListener(TrapEvent.TrapCreateEnd, OnTrapCreateEnd);
    }

    public void Reset()
    {
        TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.TrapControl);
        TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.TrapOperationView);
        isCreatingTrap = false;
        creatingTrap = null;
    }

    public void AddTrap(int ID)
    {
        // One card per ID. A repeated ID only shows a tip, and an ID with no TrapInfoTable record
        // is refused.
        TrapInfo traInfo = m_traps.Find(t => t.ID == ID);
        if (traInfo != null)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("该陷阱已添加");
            return;
        }
        if (TSingleton<CfgManager>.Instance.GetTable<TrapInfoTable>().GetRecord(ID) == null)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("ID错误");
            return;
        }
        GameObject go_card = Resources.Load<GameObject>("Prefabs/TerrainEdit/UI/TrapCard");
        TrapInfo info = new TrapInfo();
        info.card = GameObject.Instantiate(go_card, trapCreateBar).GetComponent<TrapCard>();
        info.ID = ID;
        m_traps.Add(info);

        InputField inputField = info.card.transform.Find("DamageInput").GetComponent<InputField>();
        inputField.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.GetTrapDamage(ID).ToString());
        // The stored damage is written back after every edit. A valid number shows as stored, and
        // text that fails to parse reverts to the previous value.
        inputField.onEndEdit.AddListener((string value) =>
        {
            if (float.TryParse(value, out float newDamage))
            {
                TSceneSingleton<TrapTestManager>.Instance.SetTrapDamage(ID, newDamage);
            }
            inputField.SetTextWithoutNotify(TSceneSingleton<TrapTestManager>.Instance.GetTrapDamage(ID).ToString());
        });

        info.card.Init_OnTrapTest(new TrapCard.Packet
        {
            trapInfo = TSceneSingleton<TrapTestManager>.Instance.GetTrapInfo(ID),
            btnClickCallback = (b) =>
            {
                // The card button does nothing unless a test is running.
                if (TSceneSingleton<TrapTestManager>.Instance.IsTesting)
                {
                    CreateTrap(ID, b);
                }
            }
        });
    }

    public void RemoveTrap(int ID)
    {
        TrapInfo info = m_traps.Find(t => t.ID == ID);
        if (info == null)
        {
            return;
        }

        GameObject.Destroy(info.card.gameObject);
        m_traps.Remove(info);
    }

    public void ClearTraps()
    {
        // All cards are destroyed first, then the list is emptied in one step.
        for (int i = m_traps.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(m_traps[i].card.gameObject);
        }
        m_traps.Clear();
    }

    void Update()
    {
        if (m_isInit == false)
        {
            return;
        }

        HandleTrapOperationEvent();
    }

    void CreateTrap(int trapID, bool isDrag)
    {
        GameObject go_trap = TSingleton<TrapManager>.Instance.GetTrap(trapID);
        if (go_trap == null)
        {
            return;
        }

        // An earlier trap that was never placed is destroyed and its placement and attack-area
        // signs are hidden, so only one unplaced trap exists at a time.
        if (creatingTrap != null && !creatingTrap.IsPlaced)
        {
            GameObject.Destroy(creatingTrap.gameObject);
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.HideTrapPlaceableSign);
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.HideTrapAttackArea);
        }

        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Props_Selection);
        // Placement runs at the TimeScale from the Global settings row. OnTrapCreateEnd later
        // restores the scale to 1.
        TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>().GetRecord("Global").TimeScale);

        creatingTrap = go_trap.GetComponentInChildren<TrapBase>();
        go_trap.transform.position = GetCenterTilePosition();
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.ShowTrapPlaceableSign, creatingTrap.Info.BaseInfo.Type);
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapControl, new TrapControlView.Packet
        {
            OperatingTrap = creatingTrap,
            IsDragCreate = isDrag
        });
        // This is set last, so HandleTrapOperationEvent stops reacting to clicks only once the
        // control view is open.
        isCreatingTrap = true;
    }

    private Vector3 GetCenterTilePosition()
    {
        Vector2Int index;
        // In trap test mode the centre comes from the terrain bounding box. Otherwise it comes
        // from the tile the level camera reports as its centre. Both are turned into a grid index,
        // and that tile's CraftPos is returned.
        if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
        {
            Bounds b = GlobalInfos.Get<Bounds>(TerrainAttribute.BoundingBox);
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, b.center, false, out index);
        }
        else
        {
            Transform centerTile;
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(CameraEvent.LevelCamera_GetCenter, out centerTile);
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, centerTile.position, true, out index);
        }

        return GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[index.x, index.y].CraftPos;
    }

    private void OnTrapCreateEnd()
    {
        TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(1f);
        isCreatingTrap = false;
    }

    void HandleTrapOperationEvent()
    {
        if (isCreatingTrap)
        {
            return;
        }

        //左键点击事件
        if (UIUtilities.CheckClick())
        {
            Ray _ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Builds a one-bit mask for the layer named "Prop". For example, layer 9 gives 512, so
            // the raycast hits only that layer.
            int layer = 1 << LayerMask.NameToLayer("Prop");
            if (Physics.Raycast(_ray, out hit, Mathf.Infinity, layer))
            {
                var trap = hit.transform.GetComponentInParent<TrapBase>();
                // The hit collider can belong to a child object, so the TrapBase is looked up in
                // its parents.
                TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapOperationView, trap);
            }
            else
            {
                // A click on anything other than a trap closes the operation view.
                TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.TrapOperationView);
            }
        }
    }

    #region 绑定接口
    void BindButton(string path, UnityAction callback)
    {
        Button button = transform.Find(path).GetComponent<Button>();
        button.onClick.AddListener(callback);
    }

    /// <summary>
    /// input is passed by ref so that Awake's m_IDInput field receives the found InputField.
    /// </summary>
    void BindInputField(string path, ref InputField input, UnityAction<string> callback)
    {
        input = transform.Find(path).GetComponent<InputField>();
        input.onEndEdit.AddListener(callback);
    }
    #endregion

    #region UI callback
    void onTrapIDChange(string value)
    {
        // Text that does not parse or is negative puts the last accepted ID back in the field. 0
        // is accepted.
        if (int.TryParse(value, out int newID) == false || newID < 0)
        {
            m_IDInput.SetTextWithoutNotify(m_curTrapID.ToString());
            TSceneSingleton<TipManager>.Instance.AddTip("陷阱ID非法");
            return;
        }
        m_curTrapID = newID;
    }

    void onAddTrap()
    {
        AddTrap(m_curTrapID);
    }

    void onRemoveTrap()
    {
        RemoveTrap(m_curTrapID);
    }
    #endregion

    private class TrapInfo
    {
        public int ID;
        public TrapCard card;
    }
}
