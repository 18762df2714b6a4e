/*
 * Builds serial task chains that load asset bundles and levels from a folder beside the
 * application's data directory, recording by name which ones finished so later chains skip them.
 * SetupAssetToLoad queues six fixed bundles in order; some are expanded through an XML list of
 * AssetData read from disk, and each entry becomes its own load task. SetupLevelToLoad optionally
 * queues the level's asset list, then its bundle, then a LoadLevelTask that always runs. The sets
 * fill only when a load answer arrives, so two chains built before either runs both queue the same
 * bundle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Serialization;
using Svelto.ServiceLayer;
using Svelto.Tasks;
using UnityEngine;

public sealed class AssetBundleManager
{
    /// <summary>
    /// Private, so the eagerly built static instance is the only one and its sets are shared by
    /// every chain.
    /// </summary>
    private AssetBundleManager()
    {
        levelLoaded = new HashSet<string>();

        assetsLoaded = new HashSet<string>();

        assetBundleLoader = new OnlineServiceRequestFactory();
    }

    public static AssetBundleManager Instance { get { return instance; } }

    /// <summary>
    /// The collection runs in the order added here, and every load answer gets the same completion
    /// callback.
    /// </summary>
    public SerialTaskCollection SetupAssetToLoad(Action<ServiceBehaviour> callbackOnServicesCompleted)
    {
        SerialTaskCollection tasks = new SerialTaskCollection();
        
        LoadCommonEffectsAssetBundle(ref tasks, callbackOnServicesCompleted);
        LoadAllPropertiesAssetBundle(ref tasks, callbackOnServicesCompleted);
        LoadWeaponAssetBundle(ref tasks, callbackOnServicesCompleted);
        LoadStaticAssetBundle(ref tasks, callbackOnServicesCompleted);
        LoadCommonGUIAssetBundle(ref tasks, callbackOnServicesCompleted);
        LoadContainerAssetBundle(ref tasks, callbackOnServicesCompleted);

        return tasks;
    }

    void LoadCommonEffectsAssetBundle(ref SerialTaskCollection tasks, Action<ServiceBehaviour> callbackOnServicesCompleted)
    {
        // With useAssetData false the resolved name is itself one bundle; with true it names a
        // list file of bundles.
        AddAssetBundleToTask(ref tasks, StringResolver.ResolveString(85322877), callbackOnServicesCompleted, false);
    }

    void LoadAllPropertiesAssetBundle(ref SerialTaskCollection tasks, Action<ServiceBehaviour> callbackOnServicesCompleted)
    {
        AddAssetBundleToTask(ref tasks, StringResolver.ResolveString(85322780), callbackOnServicesCompleted, true);
    }

    void LoadCommonGUIAssetBundle(ref SerialTaskCollection tasks, Action<ServiceBehaviour> callbackOnServicesCompleted)
    {
        AddAssetBundleToTask(ref tasks, StringResolver.ResolveString(85322801), callbackOnServicesCompleted, false);
    }

    void LoadStaticAssetBundle(ref SerialTaskCollection tasks, Action<ServiceBehaviour> callbackOnServicesCompleted)
    {
        AddAssetBundleToTask(ref tasks, StringResolver.ResolveString(85322787), callbackOnServicesCompleted, true);
    }

    void LoadWeaponAssetBundle(ref SerialTaskCollection tasks, Action<ServiceBehaviour> callbackOnServicesCompleted)
    {
        AddAssetBundleToTask(ref tasks, StringResolver.ResolveString(85322955), callbackOnServicesCompleted, true);
    }

    void LoadContainerAssetBundle(ref SerialTaskCollection tasks, Action<ServiceBehaviour> callbackOnServicesCompleted)
    {
        AddAssetBundleToTask(ref tasks, StringResolver.ResolveString(85323005), callbackOnServicesCompleted, true);
    }

    void AddAssetBundleToTask(ref SerialTaskCollection tasks, string assetContent, Action<ServiceBehaviour> callbackOnServicesCompleted, bool useAssetData)
    {
        // Strips the last path segment, so a data path of /a/b_Data gives /a.
        var basePath = Application.dataPath.Remove(Application.dataPath.LastIndexOf('/'));

        List<AssetData> assetsDataLoaded = null;

        if (useAssetData)
            assetsDataLoaded = Utilities.ReadObjectFromFile<List<AssetData>>(basePath + StringResolver.ResolveString(85322981) + assetContent, SerializationType.XML, CompressionType.None);
        else
        {
            // A single entry wraps the given name so both modes share the loop below.
            assetsDataLoaded = new List<AssetData>();

            var assetData = new AssetData();
            assetData.assetName = assetContent;

            assetsDataLoaded.Add(assetData);
        }

        for (int i = 0; i < assetsDataLoaded.Count; i++)
        {
            var assetData = assetsDataLoaded[i];

            // assetData is declared inside the loop, so each lambda records its own bundle's name.
            Action<AssetBundle> assetAction =
                (bundle) => assetsLoaded.Add(assetData.assetName);

            // Names already loaded are skipped; a name listed twice in one file is queued twice,
            // because the set updates only after the answer.
            if (assetsLoaded.Contains(assetData.assetName) == false)
            {
                // The path is basePath plus a fixed folder, the bundle name and a fixed suffix.
                var task = assetBundleLoader.Create<AssetBundleLoader, string>(basePath + StringResolver.ResolveString(85322981) + assetData.assetName + StringResolver.ResolveString(85322894)).
                    SetAnswer(new ServiceAnswer<AssetBundle>(assetAction, callbackOnServicesCompleted)) as ITask;

                tasks.Add(task);
            }
        }
    }

    public SerialTaskCollection SetupLevelToLoad(string level, Action<ServiceBehaviour> callbackOnServicesCompleted, Action callbackOnLevelCompleted, bool useAssetData)
    {
        // The level is recorded only when its bundle answer arrives, not when the chain is built.
        Action<AssetBundle> action = (bundle) => levelLoaded.Add(level);

        var tasks = new SerialTaskCollection();

        if (levelLoaded.Contains(level) == false)
        {
            var basePath = Application.dataPath.Remove(Application.dataPath.LastIndexOf('/'));

            if (useAssetData)
                AddAssetBundleToTask(ref tasks, level + StringResolver.ResolveString(85322937), callbackOnServicesCompleted, true);

            var task = assetBundleLoader.Create<AssetBundleLoader, string>(basePath + StringResolver.ResolveString(85322981) + level + StringResolver.ResolveString(85322894)).
                SetAnswer(new ServiceAnswer<AssetBundle>(action, callbackOnServicesCompleted)) as ITask;

            tasks.Add(task);

            // Fires when the level bundle task completes, before the LoadLevelTask queued after it
            // runs.
            if (callbackOnLevelCompleted != null)
                task.OnComplete(result => callbackOnLevelCompleted());

            tasks.Add(new LoadLevelTask(level));
        }
        else
        {
            // The bundle is already loaded, so the callback runs first in the chain.
            if (callbackOnLevelCompleted != null)
                tasks.Add(InvokeLevelCompleted(callbackOnLevelCompleted));

            tasks.Add(new LoadLevelTask(level));
        }

        return tasks;
    }

    private static IEnumerator InvokeLevelCompleted(Action callbackOnLevelCompleted)
    {
        callbackOnLevelCompleted();
        yield break;
    }

    HashSet<string> levelLoaded;
    HashSet<string> assetsLoaded;

    IServiceRequestFactory assetBundleLoader;

    /// <summary>
    /// Built at type initialization, before the first use of Instance.
    /// </summary>
    static AssetBundleManager instance = new AssetBundleManager();
}

[Serializable]
public sealed class AssetData
{
    public string assetName;
    /// <summary>
    /// Shown in ToString after integer division by 1024, so 5000 appears as 4.
    /// </summary>
    public Int64 assetSize;

    public override string ToString()
    {
        return StringResolver.ResolveString(85322932) + assetName + StringResolver.ResolveString(85323611) + assetSize / 1024;
    }
}
