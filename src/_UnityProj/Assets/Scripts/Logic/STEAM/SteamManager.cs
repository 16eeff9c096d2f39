/*
 * Component, at most one per GameObject, that destroys itself when Awake runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    void Awake() => Destroy(this);
}
