/*
 * Removes itself from its GameObject in Awake, and the serialized fields are not read here.
 */
using UnityEngine;
using UnityEngine.UI;

public class FHYXHolder : MonoBehaviour
{
    [SerializeField]
    private GameObject exitMessage;

    [SerializeField]
    private Text messageElement;

    public void Awake() => Destroy(this);
}
