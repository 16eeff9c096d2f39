/*
 * Requires a ScrollRect on the same GameObject and declares a field for it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class AutoDisableScrolling : MonoBehaviour
{
    private ScrollRect scrollRect;

}
