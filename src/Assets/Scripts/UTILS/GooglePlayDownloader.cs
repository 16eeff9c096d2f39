using UnityEngine;

#if UNITY_ANDROID && !UNITY_EDITOR
using UIElements = UnityEngine.UI;
using Google.Play.Common;
using Google.Play.AssetDelivery;
#endif

public class GooglePlayDownloader
{
    
}
