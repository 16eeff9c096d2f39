/*
 * Waits until the player's ship is within about 5.1 units (squared distance under 26). It then
 * activates the first child and removes this component, so the trigger fires only once.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class PlayFromDst : MonoBehaviour
{
    private void Update()
    {
        bool close = (this.transform.position - T_Core.MyShip.transform.position).sqrMagnitude < 26f;
        if (close)
        {
            this.transform.GetChild(0).gameObject.SetActive(true);
            Destroy(this);
        }
    }
}
