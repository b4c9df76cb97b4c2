using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

/// <summary>
/// 存档组件 唯一的静态组件 
/// 请设定Database/Main中现有的存档类 进行存档读取
/// 否则会导致文件存在但解码错误 只能重建的问题
/// </summary>
public class _DataArchive : TSingleton<_DataArchive>
{
    private _DataArchive()
    {
    }

    public void Save(ASaveableData data)
    {
        if (data == null) return;
        FileStream stream = new FileStream(data.DataPath, FileMode.Create);
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Serialize(stream, data);
        stream.Close();
    }

    /// <summary>
    /// 这要求我们必须有一个与文件对应的类 且继承ASaveableData类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <returns></returns>
    public T Load<T>(string path) where T : ASaveableData, new()
    {
        T data = null;
        try
        {
            using (FileStream stream = new FileStream(path, FileMode.Open))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new SaveableDataBinder(typeof(T));
                data = (T)formatter.Deserialize(stream);
                data.DataPath = path;
            }
            if (data.Status == ArchiveStatus.Update)
            {
                Debug.LogFormat("Update {0} data file version.", typeof(T));
                Save(data);
            }
            else if (data.Status == ArchiveStatus.Rebuild)
            {
                throw new SerializationException("rebuild");
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
            data = new T();
            data.DataPath = path;
            Save(data);
        }
        return data;
    }
}

/// <summary>
/// Lets the file name only the data class and the types its fields are declared with (their
/// element and generic argument types too); any other type throws, and Load rebuilds the data.
/// </summary>
sealed class SaveableDataBinder : SerializationBinder
{
    private readonly HashSet<string> allowedTypes = new HashSet<string>();

    public SaveableDataBinder(Type dataType)
    {
        allowedTypes.Add(dataType.FullName);
        foreach (FieldInfo field in dataType.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
        {
            Allow(field.FieldType);
        }
    }

    private void Allow(Type type)
    {
        if (type.IsArray)
        {
            Allow(type.GetElementType());
            return;
        }
        allowedTypes.Add(type.IsGenericType ? type.GetGenericTypeDefinition().FullName : type.FullName);
        foreach (Type argument in type.GetGenericArguments())
        {
            Allow(argument);
        }
    }

    public override Type BindToType(string assemblyName, string typeName)
    {
        // Generic arguments and array ranks are cut off; the formatter binds each element's own
        // type as it reads it.
        int bracket = typeName.IndexOf('[');
        string baseName = bracket >= 0 ? typeName.Substring(0, bracket) : typeName;
        // Returning null lets the formatter resolve the allowed type in the usual way.
        if (allowedTypes.Contains(baseName)) return null;
        throw new SerializationException("Unexpected type in save file: " + typeName);
    }
}
