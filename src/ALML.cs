/*
 * Removes its own component on Start and leaves the GameObject in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class ALML : MonoBehaviour
{
    [SerializeField]
    private GameObject exitMessage;

    [SerializeField]
    private Text messageElement;

    void Start ()
    {
        Destroy(this);
    }
}
