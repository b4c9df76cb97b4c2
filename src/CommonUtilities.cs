/*
 * Static helpers for converting a string to any type through its component-model TypeConverter and
 * for quitting the application.
 */
using System;
using System.ComponentModel;
using UnityEngine;

/// <summary>
///通用化功能
///</summary>
public static class CommonUtilities
{
    //类型转换
    public static T ConvertStringTo<T>(string str)
    {
        // Null or empty input returns default(T) without consulting a converter.
        if (String.IsNullOrEmpty(str))
        {
            return default(T);
        }

        Type type = typeof(T);
        TypeConverter converter = TypeDescriptor.GetConverter(type);
        bool CanConvert = converter.CanConvertFrom(typeof(string));
        object result = null;
        if (CanConvert)
        {
            try
            {
                result = converter.ConvertFromString(str);
            }
            catch (Exception)
            {
                // A string the converter rejects also yields default(T), so bad input and empty
                // input look alike to callers.
                result = default(T);
            }
        }
        else
        {
            // Here result stays null, so the cast below returns null for reference types and
            // throws for non-nullable value types.
            Debug.LogErrorFormat("[Common]: Can not convert type {0} from string.", type);
        }
        return (T)result;
    }

    //退出游戏
    public static void ExitGame()
    {
        Application.Quit();
    }

    //暂停游戏
    public static void PauseGame()
    {
    }
}
