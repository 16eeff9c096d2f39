using UnityEngine;

/// <summary>
/// Holds a copyFrom reference. Start and Update do nothing.
/// </summary>
public class TestData : MonoBehaviour 
{
    public GameObject copyFrom;


    void Start()
    {
    }

    // Update is called once per frame
    void Update ()
    {
		
	}
}
