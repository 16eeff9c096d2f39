using UnityEngine;

// Free gold for watching ads. The ads service is not here: no ad is ever shown or rewarded.
public class FreeGoldAdsLogic : MonoBehaviour
{
}
