/*
 * Holds a shine Animation; the WaitStop coroutine, once started, stops it twelve seconds later.
 */
using System.Collections;
using UnityEngine;


public class FlareEffect : MonoBehaviour
{

    [SerializeField] private Animation Shine;

    // Use this for initialization
    void Start()
    {

    }

    public IEnumerator WaitStop()
    {

        yield return new WaitForSeconds(12);

        Shine.Stop();
    }

    public void StopPlay()
    {

    }
}
