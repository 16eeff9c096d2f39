/*
 * Owns the islands placed under this object and decides which ones to load and show as the player
 * moves between chunks. Awake gathers the Island children and passes them the chunk size.
 * OnPlayerPositionChanged compares each island's squared cell distance with its squared radii.
 * UpdateIslands moves the map and reruns that check. UnloadResources returns every island to
 * Unloaded and empties two factories.
 */
using UnityEngine;

public class MapController : SingletonMonoBehaviour<MapController>
{
    [SerializeField]
    private ChunksController chunksController;

    private Island[] islands;

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
        islands = GetComponentsInChildren<Island>();

        foreach(Island island in islands)
        {
            island.Init(chunksController.chunkSize);
        }
    }

    public void UpdateIslands(Vector3 offset)
    {
        transform.position = offset;
        foreach(Island island in islands)
        {
            // Cells depend on world position, so they are recomputed after the map root moves.
            island.UpdateChunkedPosition(chunksController.chunkSize);
        }

        OnPlayerPositionChanged(chunksController.GetPlayerChunkedPosition());
    }

    public void OnPlayerPositionChanged(Vector2 newPosition)
    {
        Debug.Log("Player chunk changed");
        int i = 0;

        float[] distances = new float[islands.Length];

        for(i = 0; i < islands.Length; i++)
        {
            // Squared cell distance, matching the squared radii stored by Island: island cell (3,
            // 4) and player cell (0, 0) give 25.
            distances[i] = (islands[i].GetChunkedPosition() - newPosition).sqrMagnitude;
        }

        for (i = 0; i < islands.Length; i++)
        {
            
            // With a loading radius of 36, the example island at 25 is queued. An id that is
            // already loaded calls InstantiateIsland back at once.
            if (distances[i] <= islands[i].GetChunckedLoadingRadius())
            {
                RecourcesFactoriesManager.GetDLCIslandsFactory().Preload(islands[i].GetResourceID(), islands[i].InstantiateIsland);
            }
            // A showing radius of 16 would hide the example island; SetIslandActive holds back a
            // show until the instance has loaded.
            islands[i].SetIslandActive(distances[i]<=islands[i].GetChunckedShowingRadius());
            
        }
    }

    public int GetIslandsCount()
    {
        return islands.Length;
    }

    public Island GetIsland(int i)
    {
        return islands[i];
    }

    public void SetChunksControllerActive(bool active)
    {
        chunksController.active = active;
    }

    public void HideIslands()
    {
        foreach (Island island in islands)
        {
            island.SetIslandActive(false);
        }
    }

    public void UnloadResources()
    {
        foreach(Island island in islands)
        {
            island.DestroyIsland();
        }

        RecourcesFactoriesManager.GetDLCIslandsFactory().DestroyAll();
        RecourcesFactoriesManager.GetDLCResourcesFactory().DestroyAll();
    }
}
