/*
 * Keeps the game's save data in one shared DataStorage object: level unlock state, best score and
 * candy count per level and mode, trap and enemy records, and settings. The constructor registers
 * setting-change handlers, loads the save file through a type-restricted BinaryFormatter, and
 * makes sure level 1 exists. Save writes the whole object back to the same file. Each setting is a
 * bindable property whose change handler copies the value into both SettingData copies and
 * broadcasts an event. The data classes serialize by reflecting over their public fields and, when
 * reading, fall back to defaults for any field the file lacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;

public class DataArchive : TSingleton<DataArchive>
{
    /// <summary>
    /// Appended directly to Application.persistentDataPath, so the leading slash acts as the path
    /// separator.
    /// </summary>
    const string DATA_FILE_NAME = "/GameData.sav";
    /// <summary>
    /// Stamped into DataStorage.Version on every Save; Read does not compare it.
    /// </summary>
    const uint Version = 1000u;
    /// <summary>
    /// Null until Read runs; Read sets it to either the loaded object or a fresh one on failure,
    /// and most methods check for null before use.
    /// </summary>
    DataStorage m_dataStorage;

    /// <summary>
    /// A mirror of the current settings, kept in step by the InitOnchange handlers alongside
    /// m_dataStorage.settingData; this copy is not the one that gets saved.
    /// </summary>
    public SettingData SettingData = new SettingData();

    /// <summary>
    /// Changing any of these properties runs the matching handler registered in InitOnchange.
    /// </summary>
    public TBindableProperty<Language> Language = new TBindableProperty<Language>();
    public TBindableProperty<float> Master_Volume = new TBindableProperty<float>();
    public TBindableProperty<float> BGM_Volume = new TBindableProperty<float>();
    public TBindableProperty<float> Game_Effect_Volume = new TBindableProperty<float>();
    public TBindableProperty<float> UI_Effect_Volume = new TBindableProperty<float>();
    public TBindableProperty<float> Brightness = new TBindableProperty<float>();
    public TBindableProperty<int> DisplayMode = new TBindableProperty<int>();
    public TBindableProperty<int> ScreenScale = new TBindableProperty<int>();
    public TBindableProperty<int> Quality = new TBindableProperty<int>();
    public TBindableProperty<bool> EnemyEffect = new TBindableProperty<bool>();
    public TBindableProperty<bool> EnvironmentEffect = new TBindableProperty<bool>();
    public TBindableProperty<bool> TrapEffect = new TBindableProperty<bool>();


    /// <summary>
    /// Order matters: handlers are registered first, and Read runs before UnlockNewLevel so that
    /// level 1 is added to the loaded or fresh storage rather than to null. On a first run this
    /// leaves level 1 with Easy and Normal open.
    /// </summary>
    private DataArchive()
    { InitOnchange(); Read(); UnlockNewLevel(1); }
    public DataStorage DataStorage { get => m_dataStorage;}
    /// <summary>
    /// Adds a level record with Easy and Normal both open; a level already present is left
    /// unchanged, so calling this again never resets its scores.
    /// </summary>
    public void UnlockNewLevel(int level)
    {

        if (m_dataStorage == null) return;
        if (m_dataStorage.levelDatas.ContainsKey(level)) return;
        LevelData levelData = new LevelData();
        LevelModeData CommonData = new LevelModeData();
        LevelModeData HardData = new LevelModeData();
        levelData.Level = level;
        CommonData.IsOpen = true;
        HardData.IsOpen = true;
        levelData.levelModeInfos.Add(LevelMode.Easy, CommonData);
        levelData.levelModeInfos.Add(LevelMode.Normal, HardData);
        m_dataStorage.levelDatas.Add(level, levelData);
    }
    /// <summary>
    /// Removes the whole level record, discarding its scores and candy counts along with its modes.
    /// </summary>
    public void LockLevel(int level)
    {

        if (m_dataStorage == null) return;
        if (!m_dataStorage.levelDatas.ContainsKey(level)) return;
        m_dataStorage.levelDatas.Remove(level);
    }
    /// <summary>
    /// Both branches end the same way: open the mode, creating its record when missing. For a
    /// missing level, UnlockNewLevel first adds Easy and Normal, so UnlockNewMode(3,
    /// LevelMode.Easy) on an unknown level 3 finds Easy already present and just sets IsOpen again.
    /// </summary>
    public void UnlockNewMode(int level, LevelMode mode)
    {
        
        if (m_dataStorage == null) return;
        if (m_dataStorage.levelDatas.ContainsKey(level))
        {
            LevelData levelData = m_dataStorage.levelDatas[level];
            if (!levelData.levelModeInfos.ContainsKey(mode))
            {
                LevelModeData CommonData = new LevelModeData();
                CommonData.IsOpen = true;
                levelData.levelModeInfos.Add(mode, CommonData);
            }
            else
            {
                levelData.levelModeInfos[mode].IsOpen = true;
            }
        }
        else
        {
            UnlockNewLevel(level);
            LevelData levelData = m_dataStorage.levelDatas[level];
            if (!levelData.levelModeInfos.ContainsKey(mode))
            {
                LevelModeData CommonData = new LevelModeData();
                CommonData.IsOpen = true;
                levelData.levelModeInfos.Add(mode, CommonData);
            }
            else
            {
                levelData.levelModeInfos[mode].IsOpen = true;
            }
        }
    }
    /// <summary>
    /// For an unknown level or mode, or when storage is null, returns the single static
    /// LevelModeData.Default (score 0, closed, 0 candies). On a hit it returns the stored object
    /// itself, so writes to it change the save data.
    /// </summary>
    public LevelModeData GetLevelState(int level, LevelMode levelMode)
    {

        if (m_dataStorage == null) return LevelModeData.Default;
        if (m_dataStorage.levelDatas.ContainsKey(level))
        {
            var level_info = m_dataStorage.levelDatas[level];
            if (level_info.levelModeInfos.ContainsKey(levelMode))
            {
                return level_info.levelModeInfos[levelMode];
            }
        }

        return LevelModeData.Default;
    }

    /// <summary>
    /// A trap is recorded as new only if the trap table has a record for the ID and the ID is
    /// neither held nor already new.
    /// </summary>
    public void AddNewTrap(int trapID)
    {
        if (m_dataStorage == null) return;
        if (TSingleton<CfgManager>.Instance.GetTable<TrapInfoTable>().GetRecord(trapID)==null) return;
        if (m_dataStorage.TrapHold.Contains(trapID) || m_dataStorage.NewTraps.Contains(trapID))
            return;
        m_dataStorage.NewTraps.Add(trapID);
    }
    /// <summary>
    /// Removes every trap, new or held, from storage.
    /// </summary>
    public void ClearTraps()
    {
        m_dataStorage.NewTraps.Clear();
        m_dataStorage.TrapHold.Clear();
    }
    /// <summary>
    /// Moves a trap from the new list to the held list, then re-sorts TrapHold into ascending
    /// order.
    /// </summary>
    public void ViewTrap(int id)
    {
        m_dataStorage.NewTraps.Remove(id);
        m_dataStorage.TrapHold.Add(id);
        m_dataStorage.TrapHold.Sort();
    }
    /// <summary>
    /// Returns the live list from storage, so changes made by the caller change the save data;
    /// without storage a throwaway empty list is returned.
    /// </summary>
    public List<int> GetTrapNew()
    {
        if (m_dataStorage == null) return new List<int>();
        return m_dataStorage.NewTraps;
    }
    public List<int> GetTrapHold()
    {
        if (m_dataStorage == null) return new List<int>();
        return m_dataStorage.TrapHold;
    }
    /// <summary>
    /// Keeps the best score and the best candy count independently, after clamping candy to
    /// 0..MaxHealth from the level table. Example: stored Score 100 and CandyCount 2, a call with
    /// score 80 and candyCount 5, and MaxHealth 3. Candy clamps to 3, Score stays 100, and
    /// CandyCount becomes 3.
    /// </summary>
    public void SetLevelScore(int level, LevelMode mode, int score, int candyCount)
    {

        if (m_dataStorage == null) return;

        // 确保 candyCount 不超过关卡的最大健康值
        int maxCandyCount = TSingleton<CfgManager>.Instance.GetTable<LevelInfoTable>().GetRecord(level).MaxHealth;
        candyCount = Mathf.Clamp(candyCount, 0, maxCandyCount);

        if (m_dataStorage.levelDatas.ContainsKey(level))
        {
            if (m_dataStorage.levelDatas[level].levelModeInfos.ContainsKey(mode))
            {
                // 更新分数
                if (score > m_dataStorage.levelDatas[level].levelModeInfos[mode].Score)
                {
                    m_dataStorage.levelDatas[level].levelModeInfos[mode].Score = score;
                }
                if (candyCount > m_dataStorage.levelDatas[level].levelModeInfos[mode].CandyCount)
                {
                    m_dataStorage.levelDatas[level].levelModeInfos[mode].CandyCount = candyCount;
                }
            }
            else
            {
                // 如果当前模式不存在，则创建新的模式数据
                LevelModeData levelModeInfo = new LevelModeData();
                // A mode record created here keeps IsOpen false, its default.
                levelModeInfo.Score = score;
                levelModeInfo.CandyCount = candyCount;
                m_dataStorage.levelDatas[level].levelModeInfos.Add(mode, levelModeInfo);
            }
        }
        else
        {
            // 如果当前关卡不存在，则创建新的关卡数据
            LevelData levelData = new LevelData();
            // The new level gets only this one mode, not the Easy and Normal pair that
            // UnlockNewLevel adds.
            LevelModeData levelModeInfo = new LevelModeData();
            levelData.Level = level;
            levelModeInfo.Score = score;
            levelModeInfo.CandyCount = candyCount;
            levelData.levelModeInfos.Add(mode, levelModeInfo);
            m_dataStorage.levelDatas.Add(level, levelData);
        }
    }
    /// <summary>
    /// Sums CandyCount over every level that has the given mode; levels without it add nothing, and
    /// with no levels the result is 0.
    /// </summary>
    public int GetTotalCandyCount(LevelMode mode)
    {
        if (m_dataStorage == null) return 0;
        int totalCandyCount = 0;
        foreach (LevelData levelData in m_dataStorage.levelDatas.Values)
        {
            if (levelData.levelModeInfos.ContainsKey(mode))
            {
                totalCandyCount += levelData.levelModeInfos[mode].CandyCount;
            }
        }
        return totalCandyCount;
    }
    /// <summary>
    /// Replaces storage with an empty DataStorage in memory only. The file changes on the next
    /// Save, and the bindable setting properties keep their current values.
    /// </summary>
    public void Clear()
    {
        m_dataStorage = new DataStorage();
    }

    
    /// <summary>
    /// Stamps Version and overwrites the save file with the whole DataStorage; any exception is
    /// logged and reported as false.
    /// </summary>
    public bool Save()
    {
        if (m_dataStorage == null) return false;
        m_dataStorage.Version = Version;
        try
        {
            // FileMode.Create truncates an existing save before writing.
            FileStream file = new FileStream(Application.persistentDataPath + DATA_FILE_NAME, FileMode.Create);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(file, m_dataStorage);
            file.Close();
            Debug.Log("<color=red>文件已储存！</color>");

            return true;
        }
        catch
        {
            Debug.LogError("存档存储失败!");
            return false;
        }
    }
    /// <summary>
    /// Any failure, such as a missing file, a corrupt stream or a type the binder rejects, replaces
    /// storage with a fresh DataStorage and returns false. The finally block closes the file handle
    /// whenever it was opened.
    /// </summary>
    public bool Read()
    {
        FileStream file = null;
        BinaryFormatter binaryFormatter = new BinaryFormatter();
        // Limits which types the formatter will bind while reading the save.
        binaryFormatter.Binder = new SaveDataBinder();
        try
        {
            file = new FileStream(Application.persistentDataPath + DATA_FILE_NAME, FileMode.Open);
            m_dataStorage = (DataStorage)binaryFormatter.Deserialize(file);
        }
        catch
        {
            m_dataStorage = new DataStorage();
            Debug.LogError("存档获取失败!");
            return false;
        }
        finally
        {
            if (file != null) file.Close();
        }
        return true;
    }
    /// <summary>
    /// Registers one handler per setting; each copies the new value into SettingData and
    /// m_dataStorage.settingData, then dispatches that setting's event. Most events carry old and
    /// new values. DisplayMode and ScreenScale both send the current ScreenScale and DisplayMode,
    /// so listeners see the pair. EnemyEffect and TrapEffect send only the new value. The handlers
    /// dereference m_dataStorage, so values must change only once storage exists.
    /// </summary>
    void InitOnchange()
    {
        Language.OnValueChanged(new UnityAction<Language,Language>((Language o,Language n)=> {
            this.SettingData.Language = Language.Value;
            m_dataStorage.settingData.Language = Language.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.LanguageEvent,o,n);
        }));
        Master_Volume.OnValueChanged(new UnityAction<float, float>((float o, float n) => {
            this.SettingData.Master_Volume = Master_Volume.Value;
            m_dataStorage.settingData.Master_Volume = Master_Volume.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.MasterVolumeEvent, o, n);
        }));
        BGM_Volume.OnValueChanged(new UnityAction<float, float>((float o, float n) => {
            this.SettingData.BGM_Volume = BGM_Volume.Value;
            m_dataStorage.settingData.BGM_Volume = BGM_Volume.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.BGMVolumeEvent, o, n);
        }));
        Game_Effect_Volume.OnValueChanged(new UnityAction<float, float>((float o, float n) => {
            this.SettingData.Game_Effect_Volume = Game_Effect_Volume.Value;
            m_dataStorage.settingData.Game_Effect_Volume = Game_Effect_Volume.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.GameEffectVolumeEvent, o, n);
        }));
        UI_Effect_Volume.OnValueChanged(new UnityAction<float, float>((float o, float n) => {
            this.SettingData.UI_Effect_Volume = UI_Effect_Volume.Value;
            m_dataStorage.settingData.UI_Effect_Volume = UI_Effect_Volume.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.UIEffectVolumeEvent, o, n);
        }));
        Brightness.OnValueChanged(new UnityAction<float, float>((float o, float n) => {
            this.SettingData.Brightness = Brightness.Value;
            m_dataStorage.settingData.Brightness = Brightness.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.BrightnessEvent, o, n);
        }));
        DisplayMode.OnValueChanged(new UnityAction<int, int>((int o, int n) => {
            this.SettingData.DisplayMode = DisplayMode.Value;
            m_dataStorage.settingData.DisplayMode = DisplayMode.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.DisplayModeEvent, ScreenScale.Value, DisplayMode.Value);
        }));
        ScreenScale.OnValueChanged(new UnityAction<int, int>((int o, int n) => {
            this.SettingData.ScreenScale = ScreenScale.Value;
            m_dataStorage.settingData.ScreenScale = ScreenScale.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.ScreenScaleEvent, ScreenScale.Value, DisplayMode.Value);
        }));
        Quality.OnValueChanged(new UnityAction<int, int>((int o, int n) => {
            this.SettingData.Quality = Quality.Value;
            m_dataStorage.settingData.Quality = Quality.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.QualityEvent, o, n);
        }));
        EnemyEffect.OnValueChanged(new UnityAction<bool, bool>((bool o, bool n) => {
            this.SettingData.EnemyEffect = EnemyEffect.Value;
            m_dataStorage.settingData.EnemyEffect = EnemyEffect.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.EnemyEffectEvent, n);
        }));
        EnvironmentEffect.OnValueChanged(new UnityAction<bool, bool>((bool o, bool n) => {
            this.SettingData.EnvironmentEffect = EnvironmentEffect.Value;
            m_dataStorage.settingData.EnvironmentEffect = EnvironmentEffect.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.EnvironmentEffectEvent, o, n);
        }));
        TrapEffect.OnValueChanged(new UnityAction<bool, bool>((bool o, bool n) => {
            this.SettingData.TrapEffect = TrapEffect.Value;
            m_dataStorage.settingData.TrapEffect = TrapEffect.Value;
            TSingleton<EventManager>.Instance.DispatchEvent(DataArchiveEvent.TrapEffectEvent, n);
        }));
    }
    /// <summary>
    /// Applies the loaded settings by assigning them through the bindable properties, which lets
    /// the InitOnchange handlers store and broadcast them.
    /// </summary>
    public void InitSettingData()
    {
        ResetSettingData(m_dataStorage.settingData);
    }
    /// <summary>
    /// Assigns every property from data in a fixed order. Because the handlers write into
    /// m_dataStorage.settingData, passing a fresh SettingData, as SettingData.Reset does,
    /// overwrites the stored settings with defaults.
    /// </summary>
    public void ResetSettingData(SettingData data)
    {
        Language.Value = data.Language;
        Master_Volume.Value = data.Master_Volume;
        BGM_Volume.Value = data.BGM_Volume;
        Game_Effect_Volume.Value = data.Game_Effect_Volume;
        UI_Effect_Volume.Value = data.UI_Effect_Volume;
        Brightness.Value = data.Brightness;
        DisplayMode.Value = data.DisplayMode;
        ScreenScale.Value = data.ScreenScale;
        Quality.Value = data.Quality;
        EnemyEffect.Value = data.EnemyEffect;
        EnvironmentEffect.Value = data.EnvironmentEffect;
        TrapEffect.Value = data.TrapEffect;
    }
    /// <summary>
    /// Returns true only the first time an ID is seen and records it at that moment, so a second
    /// call with the same ID returns false.
    /// </summary>
    public bool CheckIsNewEnemy(int EnemyId)
    {
        if (m_dataStorage.EnemyRecord.Contains(EnemyId))
        {
            return false;
        }

        m_dataStorage.EnemyRecord.Add(EnemyId);
        return true;
    }
}

/// <summary>
/// Whitelist binder for Read that matches a type name on the part before its first '['. Example: a
/// Dictionary`2 name followed by bracketed argument types reduces to
/// System.Collections.Generic.Dictionary`2 and passes. Returning null hands resolution back to the
/// formatter's default lookup. Any other name throws SerializationException, which Read turns into
/// a fresh storage.
/// </summary>
sealed class SaveDataBinder : SerializationBinder
{
    static readonly HashSet<string> AllowedTypes = new HashSet<string>
    {
        typeof(DataStorage).FullName,
        typeof(LevelData).FullName,
        typeof(LevelModeData).FullName,
        typeof(SettingData).FullName,
        typeof(Language).FullName,
        typeof(LevelMode).FullName,
        "System.Int32",
        "System.UInt32",
        "System.Single",
        "System.Boolean",
        "System.String",
        "System.Collections.Generic.Dictionary`2",
        "System.Collections.Generic.List`1",
        "System.Collections.Generic.KeyValuePair`2",
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        string baseName = typeName;
        int genericStart = typeName.IndexOf('[');
        if (genericStart >= 0) baseName = typeName.Substring(0, genericStart);
        if (AllowedTypes.Contains(baseName)) return null;
        // Generic equality comparers are allowed by pattern because a serialized dictionary
        // carries its comparer alongside its entries.
        if (baseName.StartsWith("System.Collections.Generic.") && baseName.Contains("EqualityComparer`1")) return null;
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}

/// <summary>
/// Root of the save file; every public field is written by name and restored by name.
/// </summary>
[System.Serializable]
public class DataStorage : ISerializable
{
    public uint Version;
    /// <summary>
    /// GetFields() with no flags returns all public fields of the runtime type.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        System.Reflection.FieldInfo[] fieldInfo = this.GetType().GetFields();
        foreach (var fieldInfoItem in fieldInfo)
        {
            info.AddValue(fieldInfoItem.Name, fieldInfoItem.GetValue(this));
        }
    }
    public Dictionary<int, LevelData> levelDatas = new Dictionary<int, LevelData>();
    public List<int> TrapHold = new List<int>();
    public List<int> NewTraps = new List<int>();
    public List<int> Enemy = new List<int>();
    public List<int> AVGRecord = new List<int>();
    public SettingData settingData = new SettingData();

    public List<int> EnemyRecord = new List<int>();
    public DataStorage() { }
    /// <summary>
    /// Reads each public field by name. A field that is absent or of an incompatible type falls
    /// back to the value in a freshly built DataStorage.
    /// </summary>
    public DataStorage(SerializationInfo info, StreamingContext context)
    {
        DataStorage defaults = new DataStorage();
        System.Reflection.FieldInfo[] fieldInfo = this.GetType().GetFields();
        foreach (var fieldInfoItem in fieldInfo)
        {
            try
            {
                fieldInfoItem.SetValue(this, info.GetValue(fieldInfoItem.Name, fieldInfoItem.FieldType));
            }
            catch
            {
                // Takes the reference of the fresh instance's field.
                fieldInfoItem.SetValue(this, fieldInfoItem.GetValue(defaults));
            }
        }
    }


    public void LogLevelData()
    {
        string debug_log = "";
        foreach (KeyValuePair<int, LevelData> item in levelDatas)
        {
            debug_log += string.Format("Level {0}: \n{1}", item.Key, item.Value);
        }

    }

}
[Serializable]
public class LevelData : ISerializable
{
    /// <summary>
    /// Fallback source for the deserialization constructor.
    /// </summary>
    public static readonly LevelData Default = new LevelData();
    public int Level = 0;
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        System.Reflection.FieldInfo[] fieldInfo = this.GetType().GetFields();
        foreach (var fieldInfoItem in fieldInfo)
        {
            info.AddValue(fieldInfoItem.Name, fieldInfoItem.GetValue(this));
        }
    }

    /// <summary>
    /// Keyed by mode; a level may hold any subset of modes, not only Easy and Normal.
    /// </summary>
    public Dictionary<LevelMode, LevelModeData> levelModeInfos = new Dictionary<LevelMode, LevelModeData>(); 

    public LevelData() { }
    public LevelData(SerializationInfo info, StreamingContext context)
    {
        // Instance fields only: the static Default, written along with them, is read-only.
        System.Reflection.FieldInfo[] fieldInfo = this.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
        foreach (var fieldInfoItem in fieldInfo)
        {
            try
            {
                fieldInfoItem.SetValue(this, info.GetValue(fieldInfoItem.Name, fieldInfoItem.FieldType));
            }
            catch
            {
                // Copies Default's value; for levelModeInfos that value is a reference to
                // Default's own dictionary.
                fieldInfoItem.SetValue(this, fieldInfoItem.GetValue(Default));
            }
        }
    }

    /// <summary>
    /// Builds one indented line per mode, using LevelModeData.ToString.
    /// </summary>
    public override string ToString()
    {
        string debug_log = "";
        foreach (KeyValuePair<LevelMode, LevelModeData> item in levelModeInfos)
        {
            debug_log += string.Format("    {0}-{1}\n", item.Key, item.Value);
        }

        return debug_log;
    }
}

[Serializable]
public class LevelModeData : ISerializable
{
    public static readonly LevelModeData Default = new LevelModeData();
    /// <summary>
    /// Score and CandyCount hold bests and are only ever raised by SetLevelScore.
    /// </summary>
    public int Score=0;
    public bool IsOpen = false;
    public int CandyCount = 0;

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        System.Reflection.FieldInfo[] fieldInfo = this.GetType().GetFields();
        foreach (var fieldInfoItem in fieldInfo)
        {
            info.AddValue(fieldInfoItem.Name, fieldInfoItem.GetValue(this));
        }
    }
    public LevelModeData() { }
    public LevelModeData(SerializationInfo info, StreamingContext context)
    {
        // Instance fields only: the static Default, written along with them, is read-only.
        System.Reflection.FieldInfo[] fieldInfo = this.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
        foreach (var fieldInfoItem in fieldInfo)
        {
            try
            {
                fieldInfoItem.SetValue(this, info.GetValue(fieldInfoItem.Name, fieldInfoItem.FieldType));
            }
            catch
            {
                fieldInfoItem.SetValue(this, fieldInfoItem.GetValue(Default));
            }
        }
    }

    public override string ToString()
    {
        return string.Format("IsOpen: {0}, Candy: {1}, Score: {2}",IsOpen, CandyCount, Score);
    }
}

[Serializable]
public class SettingData: ISerializable
{
    public static readonly SettingData Default = new SettingData();

    public Language Language;
    /// <summary>
    /// Defaults are full volume, brightness 0.5, index 0 for display mode, screen scale and
    /// quality, and all effects on; Reset relies on these.
    /// </summary>
    public float Master_Volume = 1;
    public float BGM_Volume = 1;
    public float Game_Effect_Volume = 1 ;
    public float UI_Effect_Volume = 1;
    public float Brightness = 0.5f;
    public int DisplayMode = 0;
    public int ScreenScale = 0;
    public int Quality = 0;
    public bool EnemyEffect = true;
    public bool EnvironmentEffect = true;
    public bool TrapEffect = true;

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        System.Reflection.FieldInfo[] fieldInfo = this.GetType().GetFields();
        foreach (var fieldInfoItem in fieldInfo)
        {
            info.AddValue(fieldInfoItem.Name, fieldInfoItem.GetValue(this));
        }
    }

    public SettingData() { }
    public SettingData(SerializationInfo info, StreamingContext context)
    {
        // Instance fields only: the static Default, written along with them, is read-only.
        System.Reflection.FieldInfo[] fieldInfo = this.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
        foreach (var fieldInfoItem in fieldInfo)
        {
            try
            {
                fieldInfoItem.SetValue(this, info.GetValue(fieldInfoItem.Name, fieldInfoItem.FieldType));
            }
            catch
            {
                fieldInfoItem.SetValue(this, fieldInfoItem.GetValue(Default));
            }
        }
    }

    /// <summary>
    /// Ignores this instance's values and pushes a brand-new SettingData through DataArchive,
    /// restoring defaults and running the change handlers.
    /// </summary>
    public void Reset()
    {
        TSingleton<DataArchive>.Instance.ResetSettingData(new SettingData());
    }

    public override string ToString()
    {
        // Volumes are shown multiplied by 100, so 0.75 prints as 75.
        return string.Format("Langue: {0}\nMaster Volum: {1}\nBGM Volum: {2}\nFX Volum: {3}",Language,Master_Volume*100,BGM_Volume*100,Game_Effect_Volume*100);
    }
}
