/*
 * Describes one island placed under the map: its resource id, its loading and showing radii, and
 * its cell on the chunk grid. Its instance moves between three states, Unloaded, Loaded and Shown.
 * InstantiateIsland takes the copy from the islands factory once loaded, SetIslandActive shows or
 * hides it, and DestroyIsland drops the references. Radii are stored squared in chunk units so
 * callers can compare them directly with squared cell distances.
 */
using UnityEngine;

public class Island : MonoBehaviour
{
    [SerializeField]
    private string islandResourceID;

    public float highLoadingRadius;

    public float lowLoadingRadius;

    public float showingRadius;

    public IslandState state;

    public int chunkedHighLoadingRadius;

    public int chunkedLowLoadingRadius;

    public int chunkedshowingRadius;

    public Vector2 chunkedPosition;

    private bool showOnLoad;

    private GameObject island;

    public TerrianIniter terrainIniter;

    public void Init(int chunkSize)
    {
        // A radius of 250 with chunkSize 100 truncates to 2 chunks and is stored as 4, to match a
        // squared cell distance.
        chunkedHighLoadingRadius = (int)(highLoadingRadius / chunkSize) * (int)(highLoadingRadius / chunkSize);
        chunkedLowLoadingRadius = (int)(lowLoadingRadius / chunkSize) * (int)(lowLoadingRadius / chunkSize);
        chunkedshowingRadius = (int)(showingRadius / chunkSize) * (int)(showingRadius / chunkSize);
        UpdateChunkedPosition(chunkSize);
    }

    public void UpdateChunkedPosition(int chunkSize)
    {
        chunkedPosition = new Vector2((int)(transform.position.x / chunkSize), (int)(transform.position.z / chunkSize));
    }

    public Vector2 GetChunkedPosition()
    {
        return chunkedPosition;
    }

    /// <summary>
    /// Runs as the factory's load callback; the instance is looked up by this island's own
    /// islandResourceID.
    /// </summary>
    public void InstantiateIsland(string ID, GameObject g)
    {
        state = IslandState.Loaded;
        island = RecourcesFactoriesManager.GetDLCIslandsFactory().GetAsset(islandResourceID);
        terrainIniter = island.GetComponent<TerrianIniter>();

        // A show request made while the island was still Unloaded takes effect here, once the
        // instance exists.
        if (showOnLoad)
        {
            showOnLoad = false;
            island.transform.position = MapController.Instance.transform.position;
            island.SetActive(true);
            state = IslandState.Shown;
        }
        else
        {
            island.SetActive(false);
        }
    }

    public int GetChunckedLoadingRadius()
    {
        return chunkedHighLoadingRadius;
    }

    public int GetChunckedShowingRadius()
    {
        return chunkedshowingRadius;
    }

    public string GetResourceID()
    {
        return islandResourceID;
    }

    public void SetIslandActive(bool active)
    {
        if (active == true && state == IslandState.Loaded)
        {
            // A shown island is placed at the map root's position.
            island.transform.position = MapController.Instance.transform.position;
            island.SetActive(true);
            state = IslandState.Shown;
        }
        else if (active == false && state == IslandState.Shown)
        {
            island.SetActive(false);
            state = IslandState.Loaded;
        }
        else if (active == true && state == IslandState.Unloaded)
        {
            // An island cannot be shown before it is loaded, so the request is stored for
            // InstantiateIsland.
            showOnLoad = true;
        }
    }

    public void DestroyIsland()
    {
        // Only the references are cleared; the instance itself stays in the islands factory.
        island = null;
        terrainIniter = null;
        state = IslandState.Unloaded;
    }
}
