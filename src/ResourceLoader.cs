using System.Collections;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class ResourceLoader : MonoBehaviour
{
    /// <summary>
    /// Set in the game scene: once loaded, the saved settings are applied and level select opens
    /// instead of the editor menu.
    /// </summary>
    [SerializeField] private bool isGame;

    /// <summary>
    /// Set in the old terrain editor's scene, whose own canvas is the editor: nothing opens once
    /// loaded.
    /// </summary>
    [SerializeField] private bool isTestBench;

    private void Awake()
    {
        StartCoroutine(FirstLoad());
    }

    private IEnumerator FirstLoad()
    {
        // Assets are cached in this order before the UI is initialised, so every view preloaded
        // below can find its data, config text and sprites already in the cache.
        yield return StartCoroutine(TSingleton<AssetsManager>.Instance.LoadAssetToCacheCoroutine<ScriptableObject>(new() { "Data" }, Addressables.MergeMode.Union));
        yield return StartCoroutine(TSingleton<AssetsManager>.Instance.LoadAssetToCacheCoroutine<TextAsset>(new() { "CfgData", "TerrainData" }, Addressables.MergeMode.Union));
        yield return StartCoroutine(TSingleton<AssetsManager>.Instance.LoadAssetToCacheCoroutine<Object>(new() { "Gaming_SpriteAtlas", "TerrainSign", "CreateBox", "AttackArea", "Gaming", "Trap", "Audio" }, Addressables.MergeMode.Union));
        TMonoSingleton<UIManager>.Instance.Init();
        yield return StartCoroutine(TMonoSingleton<UIManager>.Instance.Preload());
        if (isGame)
        {
            TSingleton<DataArchive>.Instance.InitSettingData();
            TMonoSingleton<LevelManager>.Instance.LoadMain();
            yield break;
        }
        if (isTestBench)
        {
            yield break;
        }
        // The editor menu opens before TileManager.Init runs, so the tile manager is set up only
        // after the first view exists.
        TMonoSingleton<UIManager>.Instance.OpenView(UIViewName.EditorMainMenu);
        TSingleton<TileManager>.Instance.Init();
    }
}
