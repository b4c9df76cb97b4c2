/*
 * Builds one button per child, keyed by the TileMode parsed from the child's name. A click
 * switches the editor's current tile mode, refreshes WallUnitGroupView and tints the chosen
 * button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LY;
public class TileSelectBarView : TSceneSingleton<TileSelectBarView>
{
    //选中颜色
    [Header("选中颜色")]
    public Color SelectColor;
    //地块按钮
    private Dictionary<TileMode, Transform> TileBtn = new Dictionary<TileMode, Transform>();
    private Transform Root;
    protected override void Awake()
    {
        Root = transform;
        //绑定事件
        int childCount = Root.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform btnRoot = Root.GetChild(i);
            // Each child name must be a TileMode name; a duplicate name makes Dictionary.Add
            // throw.
            TileMode type = (TileMode)System.Enum.Parse(typeof(TileMode), btnRoot.name);
            TileBtn.Add(type, btnRoot);
            btnRoot.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                SwitchTileMode(type);
            });
        }
        UpdateDisplay();
    }
    private void SwitchTileMode(TileMode mode)
    {
        //全局模式切换
        TSceneSingleton<TerrainEditManager>.Instance.currentTileMode = mode;
        // The tile id is reset to -1 on every mode switch.
        TSceneSingleton<TerrainEditManager>.Instance.currentTileID = -1;
        //地块组视图更新
        TSceneSingleton<WallUnitGroupView>.Instance.UpdateDisplay(mode);
        //UI显示更新
        UpdateDisplay();
    }
    private void UpdateDisplay()
    {
        //显示更新
        for (int i = 0; i < TileBtn.Count; i++)
        {
            // Casting i to TileMode expects the button modes to be exactly the values 0 to Count -
            // 1; after all are whitened, only the current mode's button gets SelectColor.
            TileBtn[(TileMode)i].GetComponentInChildren<Image>().color = Color.white;
        }
        TileBtn[TSceneSingleton<TerrainEditManager>.Instance.currentTileMode].GetComponentInChildren<Image>().color = SelectColor;
    }
}
