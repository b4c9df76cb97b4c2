using UnityEngine;

public class TileCard : UIView
{
    private int id;
    TBindableProperty<Sprite> thumbnail = new TBindableProperty<Sprite>();

    protected override void InitOnce()
    {
        BindEventToButton("", Select);
        BindImageToValue("", thumbnail);
    }

    protected override void Init()
    {
        // Datapacket must be the boxed int tile ID. The brush panel passes info.ID here.
        id = (int)Datapacket;
        thumbnail.Value = TileManager.Instance.GetTileThumbnail(id);
    }

    private void Select()
    {
        // The brush tool takes the tile through the tools' table; the same event on EventManager
        // makes the brush panel switch the eraser off.
        ATool.DispatchEvent(ToolEvent.TileBrushTool_SetTileBrush, id);
        EventManager.Instance.DispatchEvent<int>(ToolEvent.TileBrushTool_SetTileBrush, id);
    }
}
