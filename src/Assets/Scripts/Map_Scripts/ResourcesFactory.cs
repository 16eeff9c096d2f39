/*
 * Loads prefabs from Resources, optionally from a subfolder, and keeps one inactive copy of each
 * as a child, found by id. Preload queues ids and loads them one at a time with
 * Resources.LoadAsync. Update polls the running request, instantiates the result, runs the queued
 * callbacks and starts the next load. PreloadAll and PreloadImmediate load synchronously instead.
 * GetAsset returns the stored copy, and DestroyAsset and DestroyAll remove copies.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A queued load request. Callbacks from repeated requests for the same id are chained onto one
/// element with +=.
/// </summary>
public class LoadingQueueElement
{
    public string id;

    public Action<string, GameObject> callback;

    public LoadingQueueElement(string id, Action<string, GameObject> callback)
    {
        this.id = id;
        this.callback = callback;
    }

    public LoadingQueueElement(string id)
    {
        this.id = id;
        this.callback = null;
    }
}

public class ResourcesFactory : MonoBehaviour
{
    public string folder = "";

    public string[] assetsList;

    private int currentLoadingID;

    /// <summary>
    /// True when no asynchronous request is running. Preload starts a request only then, so at most
    /// one LoadAsync is in flight.
    /// </summary>
    private bool loadingDone = true;

    /// <summary>
    /// Parallel to loadedAssetIds: the copy at index i belongs to the id at index i, and every add
    /// and removal updates both lists.
    /// </summary>
    private List<GameObject> loadedAssets = new List<GameObject>();

    private List<string> loadedAssetIds = new List<string>();

    /// <summary>
    /// The head element is the one currentLoader is loading; it is removed only after its copy is
    /// stored.
    /// </summary>
    private List<LoadingQueueElement> loadingQueue = new List<LoadingQueueElement>();

    private ResourceRequest currentLoader;

    public bool LoadingDone
    {
        get
        {
            return loadingDone;
        }
    }

    /// <summary>
    /// Needs a non-empty queue. Folder Islands and id A give the path Islands/A.
    /// </summary>
    private ResourceRequest StartLoadingQueue()
    {
        if (folder == "")
        {
            return Resources.LoadAsync(loadingQueue[0].id);
        }
        else
        {
            return Resources.LoadAsync(folder + "/" + loadingQueue[0].id);
        }
    }

    private void Update()
    {
        if (!loadingDone)
        {
            if (currentLoader != null && currentLoader.isDone && loadingQueue.Count > 0)
            {
                // The copy is deactivated at once, so loading never shows anything; callers
                // activate it themselves.
                GameObject instance = Instantiate(currentLoader.asset as GameObject, transform);
                instance.SetActive(false);
                loadedAssets.Add(instance);
                Log.OutDebug(Log.Lvl.std, "Asset " + loadingQueue[0].id + "was successfully loaded");
                loadedAssetIds.Add(loadingQueue[0].id);
                if (loadingQueue[0].callback != null)
                {
                    // Callbacks receive the id and a null object, so they must fetch the copy with
                    // GetAsset; the id is already recorded at this point.
                    loadingQueue[0].callback(loadingQueue[0].id, null);
                }
                loadingQueue.RemoveAt(0);
                if (loadingQueue.Count > 0)
                {
                    // The next queued id starts loading in this same frame.
                    currentLoader = StartLoadingQueue();
                }
                else
                {
                    currentLoader = null;
                    loadingDone = true;
                    Debug.Log("Assets loading finished");
                }
            }
            else if (currentLoader != null && currentLoader.isDone && loadingQueue.Count == 0)
            {
                currentLoader = null;
                loadingDone = true;
                Debug.Log("Assets loading finished");
            }
        }
    }

    /// <summary>
    /// Blocks on Resources.Load for every id in assetsList that is not yet stored.
    /// </summary>
    public void PreloadAll()
    {
        foreach (string id in assetsList)
        {
            if (!loadedAssetIds.Contains(id))
            {
                GameObject instance = Instantiate(folder == "" ? Resources.Load(id) as GameObject : Resources.Load(folder + "/" + id) as GameObject, transform);
                instance.SetActive(false);
                instance.name = id;
                loadedAssets.Add(instance);
                Debug.Log("Asset " + id + "was successfully loaded");
                loadedAssetIds.Add(id);
            }
        }
    }

    /// <summary>
    /// Returns the new copy, or null when the id was already stored; GetAsset covers that case.
    /// </summary>
    public GameObject PreloadImmediate(string resourceID)
    {
        GameObject result = null;
        if (!loadedAssetIds.Contains(resourceID))
        {
            result = Instantiate(folder == "" ? Resources.Load(resourceID) as GameObject : Resources.Load(folder + "/" + resourceID) as GameObject, transform);
            result.SetActive(false);
            result.name = resourceID;
            loadedAssets.Add(result);
            Debug.Log("Asset " + resourceID + "was successfully loaded");
            loadedAssetIds.Add(resourceID);
        }
        return result;
    }

    public void Preload(string resourceID)
    {
        bool startCoroutine = false;
        if (!loadedAssetIds.Contains(resourceID) && !LoadingQueueContainsResource(resourceID))
        {
            loadingQueue.Add(new LoadingQueueElement(resourceID));
            startCoroutine = true;
        }
        if (startCoroutine && loadingDone)
        {
            loadingDone = false;
            currentLoader = StartLoadingQueue();
        }
    }

    public void Preload(string resourceID, Action<string, GameObject> callback)
    {
        bool startCoroutine = false;
        LoadingQueueElement elem = new LoadingQueueElement(resourceID, callback);
        // If the id is already loaded, the callback runs synchronously, before Preload returns.
        if (loadedAssetIds.Contains(resourceID))
        {
            if (callback != null)
            {
                callback(resourceID, null);
            }
        }
        else if (LoadingQueueContainsResource(resourceID))
        {
            LoadingQueueElement queued = loadingQueue.Find(e => e.id == resourceID);
            // If the id is already queued, this callback joins the pending element instead of
            // queuing a second load.
            queued.callback += callback;
        }
        else
        {
            loadingQueue.Add(elem);
            startCoroutine = true;
        }
        // If a request is already running, the new element waits until Update reaches it.
        if (startCoroutine && loadingDone)
        {
            loadingDone = false;
            currentLoader = StartLoadingQueue();
        }
    }

    /// <summary>
    /// Returns the stored copy itself, the same object on every call. With preload set, a missing
    /// id is loaded synchronously; otherwise null is returned.
    /// </summary>
    public GameObject GetAsset(string id, bool preload = false)
    {
        if (loadedAssetIds.Contains(id))
        {
            return loadedAssets[loadedAssetIds.IndexOf(id)];
        }
        else if (preload)
        {
            return PreloadImmediate(id);
        }
        return null;
    }

    private bool LoadingQueueContainsResource(string resource)
    {
        for (int i = 0; i < loadingQueue.Count; i++)
        {
            if (loadingQueue[i].id == resource)
            {
                return true;
            }
        }
        return false;
    }

    public void DestroyAsset(string resourceID)
    {
        if (loadedAssetIds.Contains(resourceID))
        {
            DestroyImmediate(loadedAssets[loadedAssetIds.IndexOf(resourceID)]);
            loadedAssets.Remove(loadedAssets[loadedAssetIds.IndexOf(resourceID)]);
            loadedAssetIds.RemoveAt(loadedAssetIds.IndexOf(resourceID));
            Debug.Log("Asset " + resourceID + "was destroyed");
        }
    }

    public void DestroyAll()
    {
        // Walks backwards so that removals do not shift entries still to be visited.
        for(int i = loadedAssetIds.Count-1; i >= 0; i--)
        {
            DestroyAsset(loadedAssetIds[i]);
        }
    }
}
