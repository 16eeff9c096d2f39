/*
 * Holds an image reference and two colours for the logged-out and logged-in states.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPGSButton : MonoBehaviour
{
    [SerializeField]
    private Image image;

    [SerializeField]
    private Color userLoggedOut;
    [SerializeField]
    private Color userLoggedIn;
}
