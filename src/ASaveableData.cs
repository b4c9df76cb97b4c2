/*
 * Versioned save data that serializes itself as a version number, parallel arrays of field names
 * and type names, and one value per field. On load, the deserialization constructor first runs the
 * parameterless constructor so that current-version defaults are in place. It then reads the
 * stored fields, upgrades them one version at a time through registered update delegates, and
 * passes the result to DeliverFields. Both delegate lists are indexed by version, so
 * RegisterCompatibilityMethods must register them in order starting at 0. Status reports whether
 * the load was normal, upgraded or needs a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// 可存储的数据类 想要保存数据需继承这个类 每次修改字段都要更新Version 不然会被Rebuild
/// 如果不想丢弃历史数据 建议注册代码修改字段 具体见GameManager中的实例
/// </summary>
[Serializable]
public abstract class ASaveableData : ISerializable
{
    protected delegate Dictionary<string, object> DefaultValues();
    protected delegate Dictionary<string, object> UpdateFields(Dictionary<string, object> oldVersionFields);

    //除了通过传入info进行初始化外 还可以调用无参构造函数 这是默认初始化字段的方法
    //注意在反序列化时会报Version字段未设定的错误 重构时记得多重载构造函数 并且先调用无参构造函数
    //根据上两点需求 需要注意DeliverFields不要打乱Version字段 开发者可以改写DeliverFields方法

    protected abstract int Version { get; }
    public abstract string DataPath { get; set; }

    //注册兼容方法
    protected abstract void RegisterCompatibilityMethods();
    //收集本版本所有字段
    protected abstract Dictionary<string, Type> CollectFields();
    //注入本版本所有字段
    protected abstract void DeliverFields(Dictionary<string, object> fields);

    private List<UpdateFields> updateFieldsMethods = new List<UpdateFields>();
    private List<DefaultValues> defaultValuesList = new List<DefaultValues>();

    public ArchiveStatus Status { get; set; }

    /// <summary>
    /// The defaults list is indexed by Version, so it must hold Version + 1 entries (indices 0 to
    /// Version) by the time RegisterCompatibilityMethods returns, or this index throws.
    /// </summary>
    protected ASaveableData()
    {
        RegisterCompatibilityMethods();
        var defaultData = defaultValuesList[Version].Invoke();
        DeliverFields(defaultData);
    }

    public ASaveableData(SerializationInfo info, StreamingContext context) : this()
    {
        int version = info.GetInt32("Version");
        // A file written by a newer version can't be downgraded, so the object keeps the defaults
        // that this() already delivered.
        if (version > Version)
        {
            Status = ArchiveStatus.Rebuild;
            Debug.LogErrorFormat("[{0}] Data version error: ver.{1}",
                this.GetType(), version);
            return;
        }
        //从存档中取所有字段名和类型信息
        string[] names = (string[])info.GetValue("Names", typeof(string[]));
        // Types are stored as assembly-qualified names; Type.GetType resolves them back and gives
        // null for a name that no longer resolves.
        Type[] types = Array.ConvertAll((string[])info.GetValue("Types", typeof(string[])), Type.GetType);

        //对应的字段生成字典
        Dictionary<string, object> fields_value = new Dictionary<string, object>();
        for (int i = 0; i < names.Length; i++)
        {
            // A duplicated name in the stored array makes Add throw.
            fields_value.Add(names[i], info.GetValue(names[i], types[i]));
        }

        //有历史版本 尝试升级
        if (version < Version)
        {
            Status = ArchiveStatus.Update;
            // Each delegate lifts the dictionary by one version. For example, a stored version of
            // 1 with a current version of 3 runs updateFieldsMethods[1] and then
            // updateFieldsMethods[2].
            for (; version < Version; version++)
            {
                fields_value = updateFieldsMethods[version].Invoke(fields_value);
            }
        }
        else
        {
            Status = ArchiveStatus.Normal;
        }
        //转换为当前版本需要的类型
        DeliverFields(fields_value);
    }

    /// <summary>
    /// 写入版本号及本版本所有字段
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("Version", Version);
        var fieldsMap = CollectFields();
        // With no field map, only Version is written and the Names and Types entries the
        // constructor reads are absent.
        if (fieldsMap == null) return;
        string[] names = fieldsMap.Keys.ToArray();
        Type[] types = fieldsMap.Values.ToArray();
        info.AddValue("Names", names);
        info.AddValue("Types", Array.ConvertAll(types, type => type.AssemblyQualifiedName));
        foreach (string name in names)
        {
            // Values are read by reflection, so every key from CollectFields must be an instance
            // field name that GetField can find on the runtime type.
            info.AddValue(name, GetType().GetField(name,
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.Instance).GetValue(this));
        }
    }

    //以下方法在构造函数或重构方法中用于注册对应版本字典 详细参照示例
    protected void RegisterUpdateFieldsMethod(UpdateFields func, int oldVersion)
    {
        // Registration must go in order: oldVersion 0 first, then 1, and so on. An out-of-order
        // call only logs a warning and is dropped.
        if (oldVersion != updateFieldsMethods.Count)
        {
            Debug.LogWarningFormat("[{0}] Update fields method version warning: {1} to {2}", this.GetType(), oldVersion, oldVersion + 1);
            return;
        }
        updateFieldsMethods.Add(func);
    }

    /// <summary>
    /// Same ordering rule as update delegates: currVersion must equal the number already
    /// registered.
    /// </summary>
    protected void RegisterDefaultValues(DefaultValues func, int currVersion = 0)
    {
        if (currVersion != defaultValuesList.Count)
        {
            Debug.LogWarningFormat("[{0}] Default value version warning: {1}", this.GetType(), currVersion);
            return;
        }
        defaultValuesList.Add(func);
    }

    /// <summary>
    /// Returns null for an unregistered version, which lets update delegates fetch the defaults of
    /// a given version when filling new fields.
    /// </summary>
    protected Dictionary<string, object> GetDefaultValues(int version)
    {
        if (defaultValuesList.Count <= version)
        {
            return null;
        }
        return defaultValuesList[version].Invoke();
    }
}
