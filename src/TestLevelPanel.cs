/*
 * Panel for test play of the level being edited. Init takes the map data passed as the data
 * packet, builds the terrain from it and opens a trap card for each level-1 entry of
 * TrapInfoTable. The exit button returns the editor to edit mode and reopens the editor panel.
 * Clear destroys the test terrain.
 */
using UnityEngine;

public class TestLevelPanel : CommonGamingPanel
{

    public class Package
    {
        private MapData mapData;
        private RoundData roundData;
        private int startRoundIndex;
    }

    private TestLeveVM testLeveVM;
    private Transform trapCardsList;

    protected override void InitOnce()
    {
        base.InitOnce();

        testLeveVM = GetComponent<TestLeveVM>();

        // Shows the round text and used coins from the test-level view model.
        this.BindTextToValue("TopLeft/Text-Round", testLeveVM.RoundStr);
        this.BindTextToValue("TopLeft/Text-Coin", testLeveVM.UsedCoins);

        BindEventToButton("Button-Exit", () =>
        {
            // The mode is switched back before the editor panel reopens.
            LevelEditor.Instance.SwitchEditorMode(EditorMode.Edit);
            UIManager.Instance.OpenView(UIViewName.LevelEditorPanel);
        });

        BindEventToButton("TrapCardsList/EditorButton-Pause", OnPauseBtnClick);

        BindEventToButton("TrapCardsList/EditorButton-Accelerate", OnAccelerateBtnClick);

        trapCardsList = GetUIComponent<Transform>("TrapCardsList/Viewport/Content");
    }

    protected override void Init()
    {
        base.Init();

        // Datapacket must be the MapData passed by the enemy tool's test button.
        MapData mapData = (MapData)Datapacket;
        _TerrainManager.Instance.Init(mapData);

        foreach(var trapInfo in CfgManager.Instance.GetTable<TrapInfoTable>())
        {
            // Only traps with Level 1 get a card in the test list.
            if (trapInfo.Level == 1) 
            {
                OpenTrapCard(trapInfo.ID, trapCardsList);
            }
        }
    }

    protected override void Clear()
    {
        base.Clear();
        // Destroys the terrain that Init built for this run.
        _TerrainManager.Instance.Destroy();
        // The editor gets its normal time back, even when test play was left paused.
        TMonoSingleton<TimeManager>.Instance.SetBaseTimeScale(1f);
    }
}
