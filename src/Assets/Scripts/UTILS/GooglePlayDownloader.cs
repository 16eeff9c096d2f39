using UnityEngine;

#if UNITY_ANDROID && !UNITY_EDITOR
using UIElements = UnityEngine.UI;
#endif

public class GooglePlayDownloader
{
    
}
