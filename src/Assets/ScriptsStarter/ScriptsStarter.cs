/*
 * On Awake, starts a coroutine that makes sure an Analytics component exists and marks the
 * gameplay scene as loaded. After 1.2 seconds it adds FreeGoldAdsLogic when the remote free-gold
 * ad count is positive and waits one more second. Then it destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ScriptsStarter : MonoBehaviour {
    [Header("стартуем MaxSdk|UnityAds")]
    [SerializeField] private bool startMaxSDK = true;

    [Header("стартуем аналитику")]
    [SerializeField] private bool startAnalytics = true;

    [SerializeField] private GameObject tapjoyNode;

    private void Awake() {
        StartCoroutine(StartSDKCourutine());
    }


    private IEnumerator StartSDKCourutine() {
        if(startAnalytics) {
            if(Analytics.singletone == null) {
                this.gameObject.AddComponent<Analytics>();
            }

            Analytics.singletone.gamePlaySceneLoaded = true;
        }

        yield return new WaitForSeconds(1.2f);
        if(UnityRemoteSettings.freeGoldAdsCount > 0) {
            this.gameObject.AddComponent<FreeGoldAdsLogic>();

            yield return new WaitForSeconds(1f);
        }

        // Only this component is removed; any Analytics or FreeGoldAdsLogic it added stays on the
        // GameObject.
        Destroy(this);
    }
}
