/*
 * Lets the user rotate the terrain tile currently selected in TerrainEditManager, then apply or
 * undo that rotation. FixedUpdate polls the selection; when it changes, the previous tile's
 * unapplied rotation is rolled back and the new tile's rotation becomes the baseline. Btn_OK
 * parses the tile's mode and name from its object name and validates the rotated footprint. On
 * success it applies the change through ModifyTile and makes the new rotation the baseline.
 */
using UnityEngine;
using UnityEngine.UI;
using LY;

public class TileOperationBarView : TSceneSingleton<TileOperationBarView>
{
    //当前地块
    private GameObject currentTile;
    //原始旋转
    private Quaternion originRotate;
    protected override void Awake()
    {
        base.Awake();
        // The bar starts hidden, and FixedUpdate only polls while something has activated it.
        gameObject.SetActive(false);
    }
    private void FixedUpdate()
    {
        if (currentTile != TSceneSingleton<TerrainEditManager>.Instance.SelectTile)
        {
            //地块对象出现变动
            Rollback();
            currentTile = TSceneSingleton<TerrainEditManager>.Instance.SelectTile;
            //更新旋转角度
            if (currentTile != null)
            {
                originRotate = currentTile.transform.rotation;
            }
        }
    }
    //旋转
    public void Btn_Rotate()
    {
        if (currentTile != null)
        {
            currentTile.transform.Rotate(Vector3.up, 90);
        }
    }
    //确认
    public void Btn_OK()
    {
        if (currentTile == null)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未选择地块");
            return;
        }
        // Strips the instantiation suffix, so an object named X_2(Clone) gives X_2; the part
        // before the first underscore must be a TileMode name and the second part an integer, or
        // parsing throws.
        string name = currentTile.name.Replace("(Clone)", "");
        TileMode mode = (TileMode)System.Enum.Parse(typeof(TileMode), name.Split('_')[0]);
        int level = int.Parse(name.Split('_')[1]);
        Vector2Int pos = TSceneSingleton<TerrainEditManager>.Instance.SelectTilePos;

        //执行判断,根据当前地块层级来判断，当为更新其它引用属性索引时，需要使用其它属性对应的坐标
        int layer = (int)TileModeTranslation.Mode2Layer(mode);
        // A stored position of (-1, -1) counts as none; any other value for this tile's layer
        // replaces pos before validation and modification.
        if (TSceneSingleton<TerrainEditManager>.Instance.Tiles[pos.x, pos.y].ParentPos[layer] != Vector2Int.one * -1)
        {
            pos = TSceneSingleton<TerrainEditManager>.Instance.Tiles[pos.x, pos.y].ParentPos[layer];
        }

        // The footprint points come from the TileInfoTable record keyed by the stripped name.
        Vector2Int[] selectRegion = TSingleton<CfgManager>.Instance.GetTable<TileInfoTable>().GetRecord(name).Points;
        if (TSceneSingleton<TerrainEditManager>.Instance.isValid(currentTile.transform, pos, selectRegion))
        {
            //修改物体
            TSceneSingleton<TerrainEditManager>.Instance.ModifyTile(pos, pos, selectRegion, currentTile.transform, mode);
            // Resetting the baseline here means a later rollback returns to the applied rotation,
            // not the one before it.
            originRotate = currentTile.transform.rotation;
            TSceneSingleton<TipManager>.Instance.AddTip( "应用成功");
        }
        else
        {
            TSceneSingleton<TipManager>.Instance.AddTip($"该处无法放置");
        }
    }
    //回退
    public void Btn_Rollback()
    {
        Rollback();
    }
    private void Rollback()
    {
        if (currentTile!=null)
        {
            currentTile.transform.rotation = originRotate;
        }
    }
}
