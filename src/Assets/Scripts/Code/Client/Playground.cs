/*
 * On start, initializes the ocean singleton with false, but only when one exists.
 */
using UnityEngine;
 
public class Playground : MonoBehaviour {
    
    void Start () {
        if(Ocean.Singleton!=null)
        Ocean.Singleton.Initialize(false);
    }
}
