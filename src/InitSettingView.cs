/*
 * Handles the level setup buttons of the terrain editor: creating a grid of a given size for a
 * level number, loading a stored level for editing, and launching a stored level for a test run.
 * All three read their numbers from Text components found by child name in Awake and report each
 * outcome through TipManager tips.
 */
using UnityEngine;
using UnityEngine.UI;
using LY;
public class InitSettingView : MonoBehaviour
{
    //宽
    private Text Text_Width;
    //高
    private Text Text_Height;
    //关卡级别
    private Text Text_Level;

    private void Awake()
    {
        Text_Height=GameFunction.GetGameObjectInChildrenByName(gameObject, "WidthText").GetComponent<Text>();
        Text_Width=GameFunction.GetGameObjectInChildrenByName(gameObject, "HeightText").GetComponent<Text>();
        Text_Level = GameFunction.GetGameObjectInChildrenByName(gameObject, "LevelText").GetComponent<Text>();
    }

    /// <summary>
    /// Checks run in order: level text present, both size texts present, then level above zero; the
    /// first check that fails shows its tip and stops.
    /// </summary>
    public void Btn_NewLevel()
    {
        if (Text_Level.text.Length == 0)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未填写关卡");
            return;
        }
        if (Text_Height.text.Length == 0 || Text_Width.text.Length == 0)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未填写Size");
            return;
        }
        // Only emptiness is checked above, so int.Parse throws on text that is not a whole number.
        int Height = int.Parse(Text_Height.text);
        int Width = int.Parse(Text_Width.text);
        int Level = int.Parse(Text_Level.text);
        if (Level <= 0)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("关卡错误");
            return;
        }
        // Only a new grid takes the level. Codes 0, 1 and 2 mean set, out of range and unchanged;
        // any other code shows no tip.
        int rechErrorCode = TSceneSingleton<TerrainEditManager>.Instance.SetSize(new Vector2Int(Width, Height));
        if (rechErrorCode == 0)
        {
            TSceneSingleton<TerrainEditManager>.Instance.Level = Level;
            TSceneSingleton<TipManager>.Instance.AddTip("设置成功");
        }
        else if (rechErrorCode == 1)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("超出范围");
        }
        else if (rechErrorCode == 2)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("大小未变");
        }
    }

    /// <summary>
    /// Checks the level against TerrainDataManager first. When it exists, ReEdit rebuilds the grid
    /// and the size fields are filled from the loaded Tiles array, dimension 0 as width and
    /// dimension 1 as height.
    /// </summary>
    public void Btn_LoadLevel()
    {
        if (Text_Level.text.Length == 0)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未填写关卡");
            return;
        }
        int e = int.Parse(Text_Level.text);
        if (TSingleton<TerrainDataManager>.Instance.IsContainLevel(e))
        {
            //先清空,再重画
            TSceneSingleton<TerrainEditManager>.Instance.ReEdit(e);
            TSceneSingleton<TipManager>.Instance.AddTip("加载成功");
            GameFunction.GetGameObjectInChildrenByName(gameObject, "WidthInputText").GetComponent<InputField>().text = TSceneSingleton<TerrainEditManager>.Instance.Tiles.GetLength(0).ToString();
            GameFunction.GetGameObjectInChildrenByName(gameObject, "HeightInputText").GetComponent<InputField>().text = TSceneSingleton<TerrainEditManager>.Instance.Tiles.GetLength(1).ToString();
        }
        else
        {
            TSceneSingleton<TipManager>.Instance.AddTip("该关卡不纯在");
        }
    }

    /// <summary>
    /// Clears the edit grid and sets EditInfo's terrain edit mode and level number before handing
    /// over to LevelManager.
    /// </summary>
    public void Btn_TestLevel()
    {
        // 加载测试指定关卡
        if (Text_Level.text.Length == 0)
        {
            TSceneSingleton<TipManager>.Instance.AddTip("未填写关卡");
            return;
        }
        int e = int.Parse(Text_Level.text);
        
        if (TSingleton<TerrainDataManager>.Instance.IsContainLevel(e))
        {
            //先清空,再重画
            TSceneSingleton<TerrainEditManager>.Instance.Clear();
            //启动编辑模式 关闭建筑编辑模式
            TSingleton<EditInfo>.Instance.isTerrainEditMode = true;
            TSingleton<EditInfo>.Instance.Level = e;
             // 指向加载第i关，从0开始是第1关，不能使用加载第i关，编辑器对关卡的编号是从1开始
            TMonoSingleton<LevelManager>.Instance.LoadLevel(e - 1);
        }
        else
        {
            TSceneSingleton<TipManager>.Instance.AddTip($"关卡 <color=red>{Text_Level.text}</color> 暂时无数据");
        }
    }
}
