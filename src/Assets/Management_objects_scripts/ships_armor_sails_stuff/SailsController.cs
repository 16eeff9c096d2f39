/*
 * Base for sail visuals that are driven by a single float through SetSails.
 */
using UnityEngine;

public abstract class SailsController : MonoBehaviour {
    public abstract void SetSails(float value);
}
