/*
 * Removes this component as soon as it wakes and leaves its GameObject in place.
 */
using UnityEngine;

public class PC_Only : MonoBehaviour
{

	void Awake() 
	{  
       	 Destroy(this);
    }
}
