/*
 * Loads scenes additively, one at a time, from a first-in-first-out queue. Preload enqueues a
 * scene id unless it is already queued, and starts loading only when nothing is in progress.
 * OnSceneLoaded, subscribed in Start, deactivates the loaded scene's single root, passes the scene
 * name and root to the head entry's callback, dequeues it, and starts the next load. LoadingDone
 * becomes true again once the queue is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class ScenesFactory : MonoBehaviour
{
    private int currentLoadingID;
    private AsyncOperation currentLoader;
    /// <summary>
    /// Starts true so that the first Preload begins a load right away.
    /// </summary>
    private bool loadingDone = true;

    public bool LoadingDone => loadingDone;
    private List<LoadingQueueElement> loadingQueue = new List<LoadingQueueElement>();

    #region private methods

    private AsyncOperation StartLoadingQueue()
    {
        return SceneManager.LoadSceneAsync(loadingQueue[0].id, LoadSceneMode.Additive);
    }

    private void Start()
    {
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void OnSceneLoaded(Scene s, LoadSceneMode mode)
    {
        currentLoader = null;
        GameObject[] roots = s.GetRootGameObjects();

        // For a scene with zero or several roots, the head entry stays queued and no next load
        // starts, so loadingDone stays false.
        if (roots.Length == 1)
        {
            GameObject go = roots[0];
            // The root is deactivated before the callback, so the receiver gets an inactive root.
            go.SetActive(false);
            Debug.Log("Asset " + loadingQueue[0].id + "was successfully loaded");
            if (loadingQueue[0].callback != null)
            {
                loadingQueue[0].callback.Invoke(s.name, go);
            }

            // The entry is removed only after its callback runs. A Preload of the same id made
            // inside the callback is therefore dropped as a duplicate, while a different id is
            // queued and started just below.
            loadingQueue.RemoveAt(0);
            if (loadingQueue.Count > 0)
            {
                currentLoader = StartLoadingQueue();
            }
        }
        else
        {
            Debug.LogError("Location scene need to have EXACTLY one root");
        }

        if (currentLoader == null && loadingQueue.Count == 0)
        {
            loadingDone = true;
            Debug.Log("Assets loading finished");
        }
    }

    #endregion

    #region public methods

    public void Preload(string sceneID, Action<string, GameObject> callback)
    {
        bool sceneShouldBeLoaded = false;
        // An id already waiting is dropped together with its callback, so only the first requester
        // is notified.
        if (!LoadingQueueContainsResource(sceneID))
        {
            loadingQueue.Add(new LoadingQueueElement(sceneID, callback));
            sceneShouldBeLoaded = true;
        }

        // If a load is already running, the new entry just waits; OnSceneLoaded starts it later.
        if (sceneShouldBeLoaded && loadingDone)
        {
            loadingDone = false;
            currentLoader = StartLoadingQueue();
        }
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

    public void UnloadScene(Scene s)
    {
        // The returned operation is not kept, so this component never tracks when the unload
        // finishes.
        SceneManager.UnloadSceneAsync(s);
    }

    #endregion
}
