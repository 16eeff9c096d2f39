/*
 * Plain value that holds an enemy's position, id and health, filled by its constructor.
 */
using UnityEngine;

public struct EnemySave
{
    public Vector3 position;
    public string id;
    public float health;

    public EnemySave(Vector3 position, string id, float health)
    {
        this.position = position;
        this.id = id;
        this.health = health;
    }
}
