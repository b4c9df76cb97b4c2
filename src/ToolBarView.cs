/*
 * Tool bar that builds one button per child, keyed by the ToolMode parsed from its name. Switching
 * calls the current tool's EndUse before the new tool's Use; TerrainEditManager then records the
 * new mode and the buttons are re-tinted.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LY;

//Tool工具栏视图
public class ToolBarView : TSceneSingleton<ToolBarView>
{
    //选中颜色
    public Color selectColor;
    //工具按钮
    private Dictionary<ToolMode, Transform> ToolBtn = new Dictionary<ToolMode, Transform>();
    //根对象
    private Transform Root;

    private Transform lastToolTrans;

    protected override void  Awake()
    {

    }

    private void Start()
    {
        Root = transform;
        //绑定事件
        int childCount = Root.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform btnRoot = Root.GetChild(i);
            // Each child name must be a ToolMode name, and no two children may share one, or
            // Enum.Parse or Dictionary.Add throws.
            ToolMode type = (ToolMode)System.Enum.Parse(typeof(ToolMode), btnRoot.name);
            ToolBtn.Add(type, btnRoot);
            btnRoot.GetComponentInChildren<Button>().onClick.AddListener(() =>
            {
                Btn_Switch(type);
            });
        }
        UpdateDisplay();
    }

    public void Btn_Switch(ToolMode mode)
    {
        ToolMode lastToolMode = TSceneSingleton<TerrainEditManager>.Instance.currentToolMode;
        // Choosing the mode already in use still calls EndUse and then Use on the same tool.
        TSingleton<ToolManager>.Instance.Dic_Tool[lastToolMode].EndUse();
        TSingleton<ToolManager>.Instance.Dic_Tool[mode].Use();
        TSceneSingleton<TerrainEditManager>.Instance.currentToolMode = mode;
        UpdateDisplay();
    }
    private void UpdateDisplay()
    {
        //显示更新
        for (int i = 0; i < ToolBtn.Count; i++)
        {
            // Expects tool modes 0 to Count - 1 to each have a button; all are reset to white
            // before the current one gets selectColor.
            ToolBtn[(ToolMode)i].GetComponentInChildren<Image>().color = Color.white;
        }
        ToolBtn[TSceneSingleton<TerrainEditManager>.Instance.currentToolMode].GetComponentInChildren<Image>().color = selectColor;
    }
}
