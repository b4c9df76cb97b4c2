/*
 * Keeps a horizontal row of tile buttons, one for each tile ID of a tile mode. Init loads the tile
 * and thumbnail dictionaries and the button prefab, then draws the current mode, so it must run
 * before UpdateDisplay. UpdateDisplay reuses existing child buttons, destroys surplus ones and
 * instantiates missing ones. Clicking a button greys it, whitens the last one and stores its ID as
 * TerrainEditManager's current tile.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WallUnitGroupView : TSceneSingleton<WallUnitGroupView> {
    private RectTransform Root;
    private Transform currentSelect;
    private int BtnCount;
    private GameObject Prefab_UnitBtn;
    private float Width_UnitBtn;

    //2个Tile字典
    private Dictionary<TileMode, Dictionary<int, GameObject>> Dic_Tile;
    private Dictionary<TileMode, Dictionary<int, Sprite>> Dic_Thumbnail;

    /// <summary>
    /// Empty override; all setup happens in Init.
    /// </summary>
    protected override void Awake() {
    }
    public void Init() {
        Dic_Tile = TSingleton<TileLoader>.Instance.GetTilesDic();
        Dic_Thumbnail = TSingleton<TileLoader>.Instance.GetTileThumbnailDic();
        Root = GetComponent<RectTransform>();
        Prefab_UnitBtn = Resources.Load<GameObject>("Prefabs/TerrainEdit/UI/TileUnit");
        // Used as the fixed step for the row's width.
        Width_UnitBtn = Prefab_UnitBtn.GetComponent<RectTransform>().sizeDelta.x;
        UpdateDisplay(TSceneSingleton<TerrainEditManager>.Instance.currentTileMode);
    }

    void Btn_TileClick(Transform trans, int ID) {
        // Null before the first click.
        if (currentSelect != null) {
            currentSelect.GetComponentInChildren<Image>().color = Color.white;
        }
        currentSelect = trans;
        trans.GetComponentInChildren<Image>().color = Color.grey;
        TSceneSingleton<TerrainEditManager>.Instance.currentTileID = ID;
    }



    /// <summary>
    /// Assumes Root's children are exactly the BtnCount buttons in order; the array snapshot keeps
    /// indexes stable while buttons are destroyed and added.
    /// </summary>
    public void UpdateDisplay(TileMode mode) {
        //获取ID个数
        int Count = Dic_Tile[mode].Count;
        Transform[] list = new Transform[Root.childCount];
        for (int i = 0; i < list.Length; i++) {
            list[i] = Root.GetChild(i);
        }

        //多余的进行删除
        for (int i = 0; i < BtnCount; i++) {
            if (i < Count) {
                UpdateUnitBtn(list[i], i);
            } else {
                Destroy(list[i].gameObject);
            }
        }
        // The loop index is used as the ID, so thumbnails must be keyed 0 to Count-1.
        for (int i = BtnCount; i < Count; i++) {
            AddUnitBtn(i);
        }
        BtnCount = Count;
        // With 3 buttons each 80 wide, the row becomes 240 wide.
        Root.sizeDelta = new Vector2(Count * Width_UnitBtn, Root.sizeDelta.y);
    }

    void UpdateUnitBtn(Transform trans, int ID) {
        TileMode mode = TSceneSingleton<TerrainEditManager>.Instance.currentTileMode;
        Image Icon = trans.GetComponentInChildren<Image>();
        Button btn = trans.GetComponentInChildren<Button>();
        //更新图标
        Icon.sprite = Dic_Thumbnail[mode][ID];
        Icon.color = Color.white;
        //更新点击方法
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(delegate {
            Btn_TileClick(trans, ID);
        });
    }

    void AddUnitBtn(int ID) {
        TileMode mode = TSceneSingleton<TerrainEditManager>.Instance.currentTileMode;
        GameObject unit = Instantiate(Prefab_UnitBtn);
        // Passing false keeps the prefab's local layout instead of its world position.
        unit.transform.SetParent(Root, false);
        //添加点击事件
        Button btn = unit.GetComponentInChildren<Button>();
        Image Icon = unit.GetComponentInChildren<Image>();
        Icon.sprite = Dic_Thumbnail[mode][ID];
        btn.onClick.AddListener(delegate {
            Btn_TileClick(unit.transform, ID);
        });
    }
}
