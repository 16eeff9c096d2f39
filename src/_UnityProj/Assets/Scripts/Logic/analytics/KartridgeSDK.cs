/*
 * Destroys itself on Awake, and its event, log and stat-submission methods take their arguments
 * and do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class KartridgeSDK : MonoBehaviour
{
    void HandleKongregateEvent(string name, string payload)
    {
    }

    void Log(string text)
    {
    }

    public void OnSubmitStat(string key, long value)
    {
	}

	void Awake()
    {
        Destroy(this);
    }



}
