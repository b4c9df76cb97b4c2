/*
 * Base panel for gameplay HUDs that handles trap cards, clicking traps in the world, trap
 * placement, pause and speed. Init subscribes to trap create-end and trap moving events, and Clear
 * unsubscribes and closes the cards. A card click calls CreateTrap, which abandons any trap in
 * progress, slows the base time scale to a configured value, puts the new trap on the tile under
 * the camera centre and opens TrapControl. OnTrapCreateEnd restores normal speed. While paused,
 * time changes go into timeScaleRec instead of being applied, so unpausing picks them up.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class CommonGamingPanel : UIView
{
    protected TrapBase operatingTrap = null;
    protected bool isOperatingTrap = false;
    protected bool isPause = false;
    /// <summary>
    /// Base time scale to restore on unpause.
    /// </summary>
    protected float timeScaleRec = 0;
    /// <summary>
    /// Speed multiplier minus one; button presses keep it in 0–2.
    /// </summary>
    protected float timeScaleFactor = 0;
    protected List<UIView> trapCards = new();

    protected override void Init()
    {
        isPause = false;
        // If ScaleFactor is 2 this stores 1, so the next button press moves to 3x.
        timeScaleFactor = TimeManager.Instance.ScaleFactor - 1;
        TSingleton<EventManager>.Instance.AddEventListener(TrapEvent.TrapCreateEnd, OnTrapCreateEnd);
        TSingleton<EventManager>.Instance.AddEventListener<TrapBase>(TrapEvent.TrapMoving, OnTrapMoving);
    }

    protected override void Clear()
    {
        base.Clear();
        TSingleton<EventManager>.Instance.RemoveEvent(TrapEvent.TrapCreateEnd);
        TSingleton<EventManager>.Instance.RemoveEvent(TrapEvent.TrapMoving);
        foreach (var card in trapCards)
        {
            TMonoSingleton<UIManager>.Instance.CloseView(card);
        }
        trapCards.Clear();
    }

    protected override void Refresh()
    {
        // While a trap is being placed or moved, clicks are not used to select traps.
        if (isOperatingTrap) return;
        if (UIUtilities.CheckClick())
        {
            // The ray only tests colliders on the Prop layer.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("Prop")))
            {
                var trap = hit.collider.GetComponentInParent<TrapBase>();
                if (trap != null)
                {
                    // Closing first lets a fresh TrapOperationView open for the newly clicked
                    // trap.
                    TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.TrapOperationView);
                    TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapOperationView, trap);
                }
            }
            else
            {
                // A click that hits no prop closes the operation view.
                TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.TrapOperationView);
            }
        }
    }

    protected void OpenTrapCard(int trapID, Transform root)
    {
        // Each card's callback captures its trapID and forwards whether the card was dragged.
        trapCards.Add(TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapCard, root, new TrapCard.Packet()
        {
            trapInfo = TSingleton<TrapInfoConfigManager>.Instance.GetConfig(trapID),
            btnClickCallback = (isDrag) => CreateTrap(trapID, isDrag),
            isGaming = true,
            enableDrag = true
        }));
    }

    protected void OpenTrapCards(int[] trapIDs, Transform root)
    {
        foreach (var trapID in trapIDs)
        {
            OpenTrapCard(trapID, root);
        }
    }

    protected void CreateTrap(int trapID, bool isDrag)
    {
        // If the manager returns no trap, nothing else changes.
        var trapInstance = TrapManager.Instance.GetTrap(trapID);
        if (trapInstance == null)
        {
            return;
        }
        // A trap already in progress is abandoned: its placement sign, attack area and control
        // view are hidden, a trap being moved returns through CancelMovement, and an unplaced new
        // one is destroyed.
        if (operatingTrap != null)
        {
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.HideTrapPlaceableSign);
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.HideTrapAttackArea);
            TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.TrapControl);
            if (operatingTrap.IsMoving)
            {
                operatingTrap.CancelMovement();
            }
            else
            {
                if (!operatingTrap.IsPlaced)
                    Destroy(operatingTrap.gameObject);
            }
        }
        TMonoSingleton<AudioManager>.Instance.PlaySFX(AudioType.Props_Selection);
        // While paused, the base scale stays at 0.
        if (!isPause)
        {
            TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>().GetRecord("Global").TimeScale);
        }
        operatingTrap = trapInstance.GetComponentInChildren<TrapBase>();
        trapInstance.transform.position = GetCenterTilePosition();
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapControl, new TrapControlView.Packet()
        {
            OperatingTrap = operatingTrap,
            IsDragCreate = isDrag
        });
        isOperatingTrap = true;
    }

    private Vector3 GetCenterTilePosition()
    {
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(CameraEvent.LevelCamera_GetCenter, out Transform levelCamera);
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, levelCamera.position, true, out Vector2Int gridIndex);
        // The tile grid is indexed [x, y] from the grid index found under the camera centre.
        return GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles)[gridIndex.x, gridIndex.y].CraftPos;
    }

    private void OnTrapCreateEnd()
    {
        isOperatingTrap = false;
        if (!isPause)
        {
            TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(1f);
            return;
        }
        // While paused, 1 is recorded so unpausing resumes normal speed instead of the slowed
        // placement speed.
        timeScaleRec = 1;
    }

    private void OnTrapMoving(TrapBase operatingTrap)
    {
        if (!isPause)
        {
            TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(TSingleton<CfgManager>.Instance.GetTable<GlobalSettingTable>().GetRecord("Global").TimeScale);
        }
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.TrapControl, new TrapControlView.Packet()
        {
            OperatingTrap = operatingTrap,
            IsDragCreate = false
        });
        this.operatingTrap = operatingTrap;
        isOperatingTrap = true;
    }

    protected void OnPauseBtnClick()
    {
        // Pausing records the current base scale and sets 0; unpausing restores the recorded
        // value.
        if (isPause)
        {
            TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(timeScaleRec);
        }
        else
        {
            timeScaleRec = TMonoSingleton<TimeManager>.Instance.BaseScale;
            TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(0f);
        }
        isPause = !isPause;
    }

    protected void OnAccelerateBtnClick()
    {
        // Factor 0 becomes 1 and applies 2x, 1 becomes 2 and applies 3x, and 2 wraps to 0 and
        // applies 1x.
        timeScaleFactor = (timeScaleFactor + 1) % 3;
        TMonoSingleton<TimeManager>.Instance.SetTimeScaleFactor(timeScaleFactor + 1);
    }
}
