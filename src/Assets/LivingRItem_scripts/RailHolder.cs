/*
 * Removes this component from its GameObject as soon as Awake runs.
 */
using UnityEngine; 
using UnityEngine.UI;


public class RailHolder : MonoBehaviour
{
    [SerializeField] private GameObject exitMessage;
    [SerializeField] private Text messageElement;

    public void Awake()
    {
        Destroy(this);
    }
}
