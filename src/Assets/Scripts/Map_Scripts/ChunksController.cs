/*
 * Tracks which square grid cell (chunk) the player's ship or character is in, and raises
 * onPlayerPositionChanged with the new cell whenever that cell changes. Init picks the tracked
 * transform and records its starting cell. FixedUpdate recomputes the cell every physics step and
 * compares it with the stored one. GetPlayerChunkedPosition returns the current cell on demand.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class MyVector2Event : UnityEvent<Vector2>
{
}

public class ChunksController : MonoBehaviour
{
    [SerializeField]
    private bool followShip;

    public bool active = true;

    public int chunkSize;

    public Vector2 playerChunkPosition;

    private Transform player;

    private Vector3 position;

    private Vector2 flooredPosition;

    public MyVector2Event onPlayerPositionChanged;

    private bool inited;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    public void Init()
    {
        if (inited)
        {
            return;
        }
        if (followShip)
        {
            player = T_Core.MyShip.transform;
        }
        else
        {
            player = Explore.Singletone.Personague.transform;
        }
        // The cell is world x and z divided by chunkSize, truncated toward zero: chunkSize 100 and
        // position (250, 0, -30) give cell (2, 0).
        playerChunkPosition = new Vector2((int)(player.position.x / chunkSize), (int)(player.position.z / chunkSize));
        flooredPosition = new Vector2(playerChunkPosition.x, playerChunkPosition.y);
    }

    public Vector2 GetPlayerChunkedPosition()
    {
        return new Vector2((int)(player.position.x/chunkSize), (int)(player.position.z/chunkSize));
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (!active)
        {
            return;
        }
        // If the tracked transform has been lost, for example a destroyed ship, it is looked up
        // again before use.
        if (player == null)
        {
            inited = false;
            Init();
        }
        position = player.position;
        position /= chunkSize;
        flooredPosition.x = (int)position.x;
        flooredPosition.y = (int)position.z;
        // The event fires only on a change of cell, so listeners run once per crossing rather than
        // every step.
        if (flooredPosition != playerChunkPosition)
        {
            playerChunkPosition = flooredPosition;

            onPlayerPositionChanged.Invoke(playerChunkPosition);
        }
        
    }
}
