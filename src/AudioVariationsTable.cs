/*
 * Looks up AudioVariations rows by the ID_Waves key and enumerates all rows; a null from the
 * indexer comes back as null, and enumeration throws if a stored record is of another type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioVariationsTable : ASubTable,ITable
{
    public AudioVariations GetRecord(int ID, int Waves)
    {
        ARecord record = this[$"{ID}_{Waves}"];
        if (record != null)
        {
            return (AudioVariations)record;
        }
        return null;
    }

    private void AddRecord(AudioVariations record)
    {
        string key = record.GetPrimaryKey();
        this[key] = record;
    }

    public IEnumerator<AudioVariations> GetEnumerator()
    {
        return Records.Cast<AudioVariations>().GetEnumerator();
    }
}
