using UnityEngine;

// Offer button of the shop. The billing service is not here: nothing is bought through it.
public class IAPMobileDlcOfferButton : MonoBehaviour
{
}
