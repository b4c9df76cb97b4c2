/*
 * Checks whether a level exists by looking for a file such as Level3.csv under Datas/TerrainData
 * in Application.dataPath.
 */
using System.IO;
using UnityEngine;

public class LevelDataManager : TSingleton<LevelDataManager>
{
    private LevelDataManager() { }

    private const string terrainDataPath = "Datas/TerrainData";

    public bool LevelExist(int levelID)
    {
        return File.Exists(
            Path.Combine(Application.dataPath,
                         terrainDataPath,
                         string.Format("Level{0}.csv", levelID)));
    }
}
