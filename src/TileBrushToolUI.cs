/*
 * Runs the tile-brush panel. On first init it binds one tab toggle per tile type to rebuild the
 * card list, and binds the pen, brush and eraser toggles to send brush-type changes through ATool.
 * It also binds a button that slides the card list out of view and back. Each refresh pulls the
 * current tile id to update the thumbnail, maps keys 1–3 to the tool toggles and maps the arrow
 * keys to tile rotation. Init adds a listener that switches the eraser off when a tile is picked,
 * and Clear removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TileBrushToolUI : UIView
{
    private bool isCollapse = false;
    private Vector3 originPosition;
    private Transform content;
    private Toggle penTool;
    private Toggle brushTool;
    private Toggle eraserTool;
    private Transform tileCardsList;
    private float tileCardsListHeight;

    TBindableProperty<Sprite> currTile = new TBindableProperty<Sprite>();


    protected override void InitOnce()
    {
        tileCardsList = GetUIComponent<Transform>("TileCardsList");
        // The height is read once and later sets how far the list slides down when collapsed; the
        // cast expects the list to carry a RectTransform.
        tileCardsListHeight = (tileCardsList as RectTransform).sizeDelta.y;


        BindEventToButton("TileCardsList/Button-Collapse", ToggleCollapse);

        // Every enum value except Null gets a tab, and its name completes the toggle path.
        foreach (var t in System.Enum.GetValues(typeof(_TileType)))
        {
            if (t.ToString() != nameof(_TileType.Null))
            {
                // The cast gives each delegate its own typed value to pass to SwitchCards.
                _TileType tileTypeTemp = (_TileType)t;
                // Only the tab turning on rebuilds the cards, so the tab switching off in the same
                // change does nothing.
                BindEventToToggle("TileCardsList/Tabs/EditorCardToggle-" + t.ToString(), false, delegate (bool isOn ,Toggle toggle) { if (isOn) SwitchCards(tileTypeTemp); });
            }
        }

        content = GetUIComponent<Transform>("TileCardsList/Viewport/Content");

        BindImageToValue("Image-CurrTile/Image", currTile);

        penTool = BindEventToToggle("ToolGroup/Toggle-Pen", false,
            delegate (bool isOn, Toggle toggle)
        { ATool.DispatchEvent(ToolEvent.TileBrushTool_SetBrushType, TileBrushType.Pen, isOn); });


        brushTool = BindEventToToggle("ToolGroup/Toggle-Brush", false,
            delegate (bool isOn, Toggle toggle)
        { ATool.DispatchEvent(ToolEvent.TileBrushTool_SetBrushType, TileBrushType.Brush, isOn); });

        // Only the eraser stays clickable while on, so a click switches it off; Pen and Brush
        // switch each other off in their group.
        eraserTool = BindEventToToggle("ToolGroup/Toggle-Eraser", true,
            delegate (bool isOn, Toggle toggle)
        { ATool.DispatchEvent(ToolEvent.TileBrushTool_SetBrushType, TileBrushType.Eraser, isOn); });
    }

    protected override void Init()
    {
        //每选择一个砖块，关闭橡皮擦状态
        EventManager.Instance.AddEventListener(ToolEvent.TileBrushTool_SetTileBrush, new System.Action<int>(
            delegate (int id)
            {
                if (eraserTool.isOn)
                    eraserTool.isOn = false;
            })
            );
    }

    protected override void Clear()
    {
        base.Clear();
        EventManager.Instance.RemoveEvent(ToolEvent.TileBrushTool_SetTileBrush);
    }

    /// <summary>
    /// Cards opened by SwitchCards are kept here so the next tab switch can close them.
    /// </summary>
    List<UIView> tileCards = new List<UIView>();

    protected override void Refresh()
    {
        // A null id means no tile is selected, and the thumbnail is then cleared.
        int? id = (int?)ATool.DispatchEvent(ToolEvent.TileBrushTool_GetCurrTileID);
        if (id == null)
            currTile.Value = null;
        else
            currTile.Value = TileManager.Instance.GetTileThumbnail((int)id);

        //设置绘画类型
        if (Input.GetKeyDown(KeyCode.Alpha1) && !penTool.isOn)
            penTool.isOn = true;
        else if (Input.GetKeyDown(KeyCode.Alpha2) && !brushTool.isOn)
            brushTool.isOn = true;
        else if (Input.GetKeyDown(KeyCode.Alpha3))
            eraserTool.isOn = !eraserTool.isOn;


        //旋转砖块
        if (Input.GetKeyDown(KeyCode.LeftArrow))
            ATool.DispatchEvent(ToolEvent.TileBrushTool_RotateTile, true);
        else if (Input.GetKeyDown(KeyCode.RightArrow))
            ATool.DispatchEvent(ToolEvent.TileBrushTool_RotateTile, false);
    }

    private void ToggleCollapse()
    {
        // The start position is taken on the first collapse, with Vector3.zero meaning not yet
        // taken.
        if (originPosition == Vector3.zero)
            originPosition = tileCardsList.position;

        // With a height of 300, collapsing targets 300 units below the start position and
        // expanding returns to it.
        Vector3 targetPosition = isCollapse ? originPosition : (originPosition + Vector3.down * tileCardsListHeight);

        isCollapse = !isCollapse;
        // Stopping the running slide first lets a click during an animation reverse it at once.
        StopAllCoroutines();
        StartCoroutine(UIAnimation.FlyTo(tileCardsList,targetPosition,1000));
    }

    private void SwitchCards(_TileType tileType)
    {
        // Old cards close before new ones open; if a type has no infos, the list stays empty.
        foreach (UIView view in tileCards)
            UIManager.Instance.CloseView(view,null);

        tileCards.Clear();

        _TileInfo[] infos = TileManager.Instance.GetTileInfos(tileType);

        if (infos == null)
            return;

        foreach(var info in infos)
        {
            // Each card is parented under content and gets its tile ID as its data packet.
            tileCards.Add(UIManager.Instance.OpenView(UIViewName.TileCard, content, info.ID, null));
        }
    }
}
