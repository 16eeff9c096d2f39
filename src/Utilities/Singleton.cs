/*
 * Instance first looks for an active T. If none exists, it creates a GameObject named after T with
 * T attached, and keeps the result across scene loads. Awake makes the first instance the stored
 * one and makes it persist. Later instances remove their component but keep their GameObject.
 */
using UnityEngine;

public class Singleton<T> : BaseMonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name + "Singleton");
                    _instance = obj.AddComponent<T>();
                }

                // Runs only when the cache was empty, so a found or newly created instance is
                // marked persistent just once.
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    virtual protected void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            return;
        }

        _instance = GetComponent<T>();

        DontDestroyOnLoad(gameObject);
    }
}
