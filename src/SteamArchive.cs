/*
 * Loads the save data with BinaryFormatter from the named file under
 * Application.persistentDataPath. A nested binder limits which types the stream may create. When
 * the file is missing, Load logs an error and returns null, so callers must handle null.
 */
using UnityEngine;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;

public class SteamArchive : TMonoSingleton<SteamArchive>
{
    const string FILENAME = "/SteamCloud_BattleForMurk.sav";

    public static SteamCloudPrefs Load()
    {
        if (File.Exists(Application.persistentDataPath + FILENAME))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Without this binder the formatter would create whatever type the stream names; this
            // one throws SerializationException for any other type.
            bf.Binder = new SteamCloudPrefsBinder();
            FileStream fs = new FileStream(Application.persistentDataPath+FILENAME, FileMode.Open);
            SteamCloudPrefs sd = bf.Deserialize(fs) as SteamCloudPrefs;
            fs.Close();
            return sd;
        }
        else
        {
            Debug.LogError("File not found.");
            return null;
        }
    }

    /// <summary>
    /// Only allows the save data type to be deserialized.
    /// </summary>
    private sealed class SteamCloudPrefsBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only the full type name is compared and assemblyName is ignored, so data written
            // from another assembly still binds.
            if (typeName == typeof(SteamCloudPrefs).FullName)
            {
                return typeof(SteamCloudPrefs);
            }
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
