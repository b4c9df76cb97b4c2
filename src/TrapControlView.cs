/*
 * Drives placing or moving one trap on the terrain grid. Init takes the trap from its Packet, asks
 * the terrain to show where that trap type may go, and closes the operation panel. Each Refresh
 * either glues the trap to the mouse (drag-create) or lets the player grab its box and drag it. It
 * then reparents the trap onto any moving tile under it and redraws the placement box. Comfirm
 * places the trap or finishes a move when CheckValid passes, and Cancel reverts. Clear hides the
 * terrain overlays, destroys any trap still held and announces TrapCreateEnd.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EasyTweener;

public class TrapControlView : Track3DObjectView
{
    public class Packet
    {
        public TrapBase OperatingTrap;
        /// <summary>
        /// When true, the trap starts out following the pointer while the left button is held.
        /// </summary>
        public bool IsDragCreate;
    }

    private TrapBase operatingTrap;
    /// <summary>
    /// True from a left press on the TrapBox layer until the next left release; used only outside
    /// follow mode.
    /// </summary>
    private bool isDrag;
    private Vector3 originScale;
    /// <summary>
    /// Copied from the packet and cleared by FollowPointer once the button is released over a valid
    /// cell, which switches Refresh to grab-and-drag mode.
    /// </summary>
    private bool m_isDragCreate;

    protected override void InitOnce()
    {
        // Stored before any animation runs so show and hide scale relative to the authored size.
        originScale = transform.localScale;//记录原大小
        //旋转按钮
        BindEventToButton("Button-RotateLeft", () => { Rotate(false); });
        BindEventToButton("Button-RotateRight", () => { Rotate(true); });
        //确定放置按钮
        BindEventToButton("Button-Confirm", Comfirm);
        //撤销放置按钮
        BindEventToButton("Button-Cancel", Cancel);
    }

    protected override void Init()
    {
        Packet packet = (Packet)Datapacket;
        operatingTrap = packet.OperatingTrap;//获取对应的陷阱
        m_isDragCreate = packet.IsDragCreate;//是否拖动
        TSingleton<EventManager>.Instance.DispatchUniqueEvent<TrapType>(TerrainEvent.ShowTrapPlaceableSign, operatingTrap.Info.BaseInfo.Type);//显示可放置框

        target = operatingTrap.transform;
        isDrag = false;
        UpdateCreateBox();
        // Closes the operation panel so the two panels never show together.
        TMonoSingleton<UIManager>.Instance.CloseView(UIViewName.TrapOperationView);
    }

    protected override System.Collections.IEnumerator ShowAnimation()
    {
        yield return UIAnimation.Scale(true, originScale, transform);
    }

    protected override System.Collections.IEnumerator HideAnimation()
    {
        yield return UIAnimation.Scale(false, originScale, transform);
    }

    protected override void Clear()
    {
        base.Clear();
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.HideTrapBox);
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.HideTrapPlaceableSign);
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.HideTrapAttackArea);

        if (operatingTrap != null)
        {
            // A trap still held here was never confirmed, so closing the panel any other way
            // discards it; Comfirm and Cancel null the field before closing to avoid this.
            Destroy(operatingTrap.gameObject);//返回蓝图阶段直接销毁
            operatingTrap = null;
        }
        TSingleton<EventManager>.Instance.DispatchEvent(TrapEvent.TrapCreateEnd);
    }

    protected override void Refresh()
    {
        if (operatingTrap == null) return;

        // Follow mode lasts only until the first release; after that the trap moves only by
        // grab-and-drag or click.
        if (m_isDragCreate)
        {
            FollowPointer();//鼠标跟随
        }
        else
        {
            Drag();
        }

        // Runs after the pointer-driven move so the tile check sees this frame's position.
        UpdateTrapPosition();
        base.Refresh();
    }

    //鼠标跟随
    private void FollowPointer()
    {
        var ray = Camera.main.ScreenPointToRay(Input.mousePosition);//获取鼠标位置射线
        Vector3 gridCenterPoint;
        // The terrain returns the centre of the grid cell the ray hits through the out parameter,
        // so the trap snaps from cell to cell instead of sliding.
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.GetRaycastGridPosition, ray, true, out gridCenterPoint);//射线碰撞检测
        operatingTrap.transform.position = gridCenterPoint;
        Vector2Int index;
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, gridCenterPoint, false, out index);//与地形管理交互取得对应索引

        //放置情况
        if (!Input.GetMouseButton(0))
        {
            // On release the outcome depends on the cell: a valid index ends follow mode and
            // leaves the trap waiting for confirmation, anything else closes the panel, and Clear
            // then destroys the trap.
            if (index.IsValid())
            {
                m_isDragCreate = false;
            }
            else
            {
                Close();
                // Returns so no placement box is drawn for a panel that is closing.
                return;
            }
        }

        UpdateCreateBox();
    }

    //鼠标拖动
    private void Drag()
    {
        if (!isDrag)
        {
            if (Input.GetMouseButtonDown(0) //对应鼠标左键按下、ui界面没有在操作
                && !UIUtilities.IsPointerOverUIObject(Input.mousePosition))
            {   
                // Only hits on the TrapBox layer start a drag, and presses over UI are ignored so
                // the panel's own buttons do not grab the trap; the mask is a single bit at that
                // layer's index, e.g. layer 9 gives 512.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("TrapBox")))
                {//射线碰撞检测进行拖动
                    isDrag = true;
                    // Camera panning is held off while dragging: in trap-test mode the editor
                    // camera is locked directly, otherwise the camera is flagged occupied through
                    // an event; the release branch undoes whichever was set.
                    if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
                    {
                        TSceneSingleton<Editor_CameraController>.Instance.isLockTranslate = true;
                    }
		    	    else
                    {
                        TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, true);//忙碌标志
                    }
                    // Shrinks the panel while dragging; the release branch grows it back.
                    StartCoroutine(HideAnimation());//动画
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonUp(0))
            {
                isDrag = false;
                if (TSingleton<EditInfo>.Instance.IsTrapTestMode)
                {
                    TSceneSingleton<Editor_CameraController>.Instance.isLockTranslate = false;
                }
		        else
                {
                    TSingleton<EventManager>.Instance.DispatchEvent(CameraEvent.SetOccupied, false);
                }
                StartCoroutine(ShowAnimation());
            }
        }

        // Outside a drag, a click reported by UIUtilities.CheckClick also moves the trap to the
        // clicked cell.
        if (isDrag || UIUtilities.CheckClick())
        {   //获取点击位置信息
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            Vector3 gridCenterPoint;
            TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.GetRaycastGridPosition, ray, true, out gridCenterPoint);//获取射线交点
            operatingTrap.transform.position = gridCenterPoint;//跟随
            UpdateCreateBox();
        }
    }

    //更新地块放置情况
    private void UpdateTrapPosition()
    {//主要处理的就是位置更新问题
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.Position2GridIndex, operatingTrap.transform.position, false, out Vector2Int index);
        // Off-grid positions return early and leave the trap's parent unchanged.
        if (!index.IsValid()) return;

        //当前地块状态操作
        var tiles = GlobalInfos.Get<Tile[,]>(TerrainAttribute.Tiles);//获取全部地块数据
        // A moving tile carries the trap. While it is already on the tile, the trap sits half a
        // cell size below the tile origin (size 2 gives local y of -1). On the frame it joins, it
        // is reparented with world position kept and then set to the origin.
        if (tiles[index.x, index.y].moveTile != null)
        {
            operatingTrap.transform.localPosition = Vector3.zero + Vector3.down * GlobalInfos.Get<float>(TerrainAttribute.Size) * 0.5f;
            UpdateCreateBox();

            if (operatingTrap.transform.parent != tiles[index.x, index.y].moveTile.tile)
            {
                operatingTrap.transform.SetParent(tiles[index.x, index.y].moveTile.tile, true);
                operatingTrap.transform.localPosition = Vector3.zero;
            }
        }
        else//回归父物体
        {
            // Otherwise the trap returns under the manager's trap root, reparenting only when
            // needed and keeping its world position.
            if (operatingTrap.transform.parent != TSingleton<TrapManager>.Instance.GetTrapRoot())
            {
                operatingTrap.transform.SetParent(TSingleton<TrapManager>.Instance.GetTrapRoot(), true);
            }
        }
    }

    private void Rotate(bool isClockwise)
    {
        if (operatingTrap == null) return;

        // Quarter turn about the trap's local up axis; a positive angle is clockwise when seen
        // from above.
        int angle = isClockwise ? 90 : -90;
        operatingTrap.transform.Rotate(Vector3.up, angle);

        UpdateCreateBox();
    }

    //创建可放置框
    private void UpdateCreateBox()
    {
        if (operatingTrap == null) return;

        // Sends the trap's transform, its occupancy footprint and the current CheckValid result,
        // so the box is redrawn after every move or turn.
        TSingleton<EventManager>.Instance.DispatchUniqueEvent(TerrainEvent.ShowTrapBox, operatingTrap.transform, operatingTrap.Info.BaseInfo.Occupancy, operatingTrap.CheckValid());//显示可放置框
    }

    private void Comfirm()
    {
        if (operatingTrap == null) return;

        if (operatingTrap.CheckValid())
        {
            // A moving trap was already paid for, so only a new placement spends coin. By
            // short-circuit, DecreaseCoin is called only when IsMoving is false, and a false
            // result blocks placement.
            if (operatingTrap.IsMoving
                || TMonoSingleton<LevelManager>.Instance.Logic.DecreaseCoin(operatingTrap.Info.Price)
                )
            {//移动确认或者成功移动
                if (!operatingTrap.IsMoving)
                {
                    operatingTrap.Place();
                }
                else
                {
                    operatingTrap.ConfirmMovement();
                }
                // Nulled before CloseView so Clear does not destroy the trap that was just placed.
                operatingTrap = null;
                TMonoSingleton<UIManager>.Instance.CloseView(this);
                return;
            }
        }

        // Any failed confirm, from an invalid cell or too little coin, pulses the panel: it scales
        // to 0.3 in 0.06 s and then back to one, both on unscaled time so it plays even with time
        // scale at zero.
        transform.DoScale(Vector3.one * 0.3f, 0.06f, TweenMode.Normal, () =>
            {
                transform.DoScale(Vector3.one, 0.06f, TweenMode.Normal, null)
                    .SetIsUnscaleTime(true);
            })
            .SetIsUnscaleTime(true);
    }

    //撤销
    private void Cancel()
    {
        if (operatingTrap == null) return;
        // A moving trap goes back through CancelMovement, while a new one is destroyed outright.
        if (operatingTrap.IsMoving)
        {
            operatingTrap.CancelMovement();
        }
        else
        {
            Destroy(operatingTrap.gameObject);//返回蓝图阶段直接销毁
        }
        operatingTrap = null;
        TMonoSingleton<UIManager>.Instance.CloseView(this);
    }
}
