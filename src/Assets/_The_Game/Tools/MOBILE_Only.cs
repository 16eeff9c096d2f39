/*
 * Destroys its own GameObject as soon as it awakes.
 */
using UnityEngine;

public class MOBILE_Only : MonoBehaviour
{
    void Awake() 
    {
        Destroy(gameObject);  
    }
}
