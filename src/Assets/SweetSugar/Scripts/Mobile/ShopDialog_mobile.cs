/*
 * Holds inspector references for a shop view, its category tabs, a bundle window prefab and three
 * bundle lists. The static entry points return fixed answers without reading any of these fields:
 * IsShopActive and TryToShowStartBundle return false, CheckClickBundleWindow returns true, and
 * Activate and OnBundleClick change nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopDialogNew : MonoBehaviour
{



    [SerializeField] private RectTransform containerView;

    [SerializeField] private RectTransform container;

    [SerializeField] private Text title_text;

    [SerializeField] private BundleWindow bundleWindowPrefab;

    [SerializeField] private List<GameObject> fullVersionPrefabs;

    [SerializeField] private GameObject[] categories;

    [SerializeField] private Text[] categoriesText;

    [SerializeField] private GameObject[] categoriesSel;

    [SerializeField] private Text[] categoriesSelText;

    [SerializeField] public string imagePathPrefix = "";

    #region настройки всех списков продуктов

    /// <summary>
    /// Three separately configured bundle lists: androidFreeBundles, premiumBundles and dlcBundles.
    /// </summary>
    [Header("Списки продуктов")] [SerializeField]
    private List<BundleInfo> androidFreeBundles;
    [SerializeField] private List<BundleInfo> premiumBundles;
    [SerializeField] private List<BundleInfo> dlcBundles;

    #endregion настройки всех списков продуктов

    #region static methods

    public static void Activate(string bundleId = null)
    {
       
    }

    public static bool IsShopActive()
    {
       
        return false;
    }

    #endregion

    public static bool TryToShowStartBundle()
    {
       
        return false;
    }

    public static void OnBundleClick(BundleWindow bundleWindow)
    {
        
    }

    public static bool CheckClickBundleWindow(BundleWindow bundleWindow)
    {
        // Accepts every bundle window, including null, because the argument is not read.
        return true;
    }
}
