using UnityEngine;

/// <summary>
/// Stores three ConvertTo flags; Start and Update are empty.
/// </summary>
public class drop_area : MonoBehaviour
{
    public bool ConvertTo_parus;
    public bool ConvertTo_abord;
    public bool ConvertTo_canon;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
