/*
 * Self-destroying component: Awake calls Destroy on this very instance.
 */
using UnityEngine;

public class PocoManager : MonoBehaviour
{
    void Awake () => Destroy (this);
}
