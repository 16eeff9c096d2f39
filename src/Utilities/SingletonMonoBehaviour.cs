/*
 * The first instance to Awake becomes Instance, and later instances remove their own component. It
 * does not create one on demand and does not persist across scenes.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : BaseMonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    virtual protected void Awake()
    {
        // A destroyed instance tests false here, so a newer one can take its place.
        if (Instance)
        {
            Destroy(this);
            return;
        }

        Instance = GetComponent<T>();
    }
}
