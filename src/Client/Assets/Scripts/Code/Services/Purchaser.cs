/*
 * Holds the in-app purchase offer button prefabs and exposes a lazily created singleton. The first
 * read of Instance instantiates the Purchaser prefab from Resources and caches its component in
 * the static field.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class Purchaser : MonoBehaviour
{
    #region Enums

    public enum IAPModes
    {
        None,
        F2P,
        Premium
    }

    #endregion

    private static string purchaserPrefab = "Prefabs/Purchaser";

    [SerializeField]
    private IAPMobileDlcOfferButton dlc1OfferButtonPrefab;
    [SerializeField]
    private IAPMobileDlcOfferButton dlc3OfferButtonPrefab;
    [SerializeField]
    private IAPMobileStarterPackOfferButton StarterPackOfferButtonPrefab;
    [SerializeField]
    private IAPMobileFullVersionOfferButton FullVersionOfferButtonPrefab;
    [SerializeField]
    private IAPMobileFreeGoldAdsOfferButton freeGoldAdsOfferButtonPrefab;

    public const string MobileDLC1SaveId = "chptd1";
    public static Purchaser Instance {
        get {
            // Later reads return the cached component. If that object has been destroyed, Unity's
            // overloaded null check makes the next read instantiate a new copy.
            if (instance == null) {

                instance = Instantiate(Resources.Load(purchaserPrefab) as GameObject).GetComponent<Purchaser>();
            }
            return instance;
        }
    }
    private static Purchaser instance = null;
}
