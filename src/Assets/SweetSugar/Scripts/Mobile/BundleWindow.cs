using UnityEngine;

// A bundle in the shop window. The billing service is not here: nothing is bought through it.
public class BundleWindow : MonoBehaviour
{
}
