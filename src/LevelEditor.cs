/*
 * Singleton component that owns one instance of each editor tool, keyed by concrete type, and
 * drives them every frame while editing. Awake builds and initializes the tools. Init turns on the
 * basic set and sends setup events. SwitchEditorMode parks the active tools for test mode and
 * restores them afterward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelEditor : TMonoSingleton<LevelEditor>
{
    public int LevelID { get; private set; } = -1;
    Dictionary<Type, ATool> tools = new();

    [SerializeField]
    GridTipsArgs gridTipsArgs;

    bool isActive;
    List<Type> activeToolsRec = new();
    protected override void Awake()
    {
        base.Awake();
        RegisterTools();
        isActive = false;
    }


    public void Init(int width, int length)
    {
        // Tools are switched on before the events below, because a handler wrapped by
        // ATool.LifecycleEventHandler returns null while its tool is off.
        SetToolActive<MapTool>(true);
        SetToolActive<CursorTool>(true);
        SetToolActive<GridTipsTool>(true);
        SetToolActive<CameraTool>(true);
        ATool.DispatchEvent(ToolEvent.MapTool_SetMapSize, width, length);
        ATool.DispatchEvent(ToolEvent.GridTipsTool_DrawGrids);
        ATool.DispatchEvent(ToolEvent.CameraTool_InitCamera);
        isActive = true;
    }

    public void Clear()
    {
        isActive = false;
        foreach (var tool in tools.Values) tool.SetActive(false);
    }

    void RegisterTools()
    {
        var mapTool = new MapTool();
        var cursorTool = new CursorTool();
        var tileBrushTool = new TileBrushTool();
        var gridTipsTool = new GridTipsTool();
        var cameraTool = new CameraTool();

        var enemyTool = new EnemyTool();

        mapTool.InitOnce();
        cursorTool.InitOnce();
        tileBrushTool.InitOnce();
        gridTipsTool.InitOnce(gridTipsArgs);
        cameraTool.InitOnce();
        enemyTool.InitOnce();

        // Keyed by exact runtime type; adding a second tool of one type throws, and SetToolActive
        // looks tools up by this key.
        tools.Add(mapTool.GetType(), mapTool);
        tools.Add(cursorTool.GetType(), cursorTool);
        tools.Add(tileBrushTool.GetType(), tileBrushTool);
        tools.Add(gridTipsTool.GetType(), gridTipsTool);
        tools.Add(cameraTool.GetType(), cameraTool);

        tools.Add(enemyTool.GetType(), enemyTool);
    }

    public void SetLevelID(int levelID)
    {
        LevelID = levelID;
    }

    public void SetToolActive<T>(bool isActive) where T: ATool
    {
        // Throws if T was never registered here.
        tools[typeof(T)].SetActive(isActive);
    }



    public void SwitchEditorMode(EditorMode mode)
    {
        switch (mode)
        {
            case EditorMode.Edit:
                // Only tools recorded by an earlier switch to Test come back; Clear leaves this
                // record untouched.
                foreach (var toolType in activeToolsRec)
                    tools[toolType].SetActive(true);
                activeToolsRec.Clear();
                isActive = true;
                break;
            case EditorMode.Test:
                foreach (var tool in tools.Values)
                {
                    // A second switch to Test records nothing new, since every tool is already
                    // off.
                    if (tool.IsActive)
                    {
                        activeToolsRec.Add(tool.GetType());
                        tool.SetActive(false);
                    }
                }
                isActive = false;
                break;
        }
    }



    void Update()
    {
        if (!isActive) return;

        // All tools are reset before any refreshes, so a tool refreshed early by another tool's
        // event this frame still runs _Refresh only once.
        foreach (var tool in tools.Values) 
            tool.BeforeRefresh();
        foreach (var tool in tools.Values) 
            tool.Refresh();
    }
}
