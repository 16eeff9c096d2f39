/*
 * On Awake, sets X and Y scale to ScaleTo, keeps Z at 1, then removes itself.
 */
using UnityEngine;

public class PC_scale : MonoBehaviour
{

	void Awake() 
	{  
       	 gameObject.transform.localScale = new Vector3(ScaleTo, ScaleTo, 1);
         Destroy(this);
    }

    public float ScaleTo;
}
