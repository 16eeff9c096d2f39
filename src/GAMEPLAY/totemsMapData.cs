/*
 * Randomises which bridges of a totem mission map are intact when the map starts. Bridges,
 * BridgesColiders and BridgesBroken are parallel arrays indexed up to 6.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TotemsMissionAdditionalData : MonoBehaviour
{
    public GameObject[] CentralBG;
    public GameObject[] LevelTYPE;

    public Transform[] HousesCheckAsAztectNoFoliage;

    public GameObject[] Bridges;
    public GameObject[] BridgesBroken;
    public GameObject[] BridgesColiders;

    public GameObject[] TotFxL;
    public GameObject[] TotFxR;
    public Totem TotLinkL;
    public Totem TotLinkR;

    public GameObject[] FortDestr;
    public GameObject[] FortUnDestr;

    public GameObject[] Azt_complx;

    public GameObject Trap;
    public GameObject TrapMud;
    public GameObject TrapCirc;
    public GameObject TrapCircMud;
    void Start()
    {
        bool LA = Explore.Level_Type == 2 || Explore.Level_Type == 7 || UnityEngine.Random.value > 0.5f;
        SetBridgeEnabled(0, LA);

        // Bridge 2 is forced on whenever bridge 0 is off, so at least one bridge of the pair
        // exists. Bridges 1 and 6 follow the same rule.
        LA = !LA || UnityEngine.Random.value > 0.5f;
        SetBridgeEnabled(2, LA);

        LA = Explore.Level_Type == 2 || Explore.Level_Type == 7 || UnityEngine.Random.value > 0.5f;
        SetBridgeEnabled(1, LA);

        LA = !LA || UnityEngine.Random.value > 0.5f;
        SetBridgeEnabled(6, LA);

        int Min = 1;
        // If either pair has both bridges up, the optional bridges 3 to 5 may all stay off.
        // Otherwise at least one of them is enabled.
        if (Bridges[0].activeSelf && Bridges[2].activeSelf || Bridges[1].activeSelf && Bridges[6].activeSelf)
        {
            Min = 0;
        }
        List<int> CheckBridges = new List<int> { 3, 4, 5 };
        // N is between Min and 3, inclusive. Each step removes the chosen index, so no bridge is
        // picked twice.
        int N = UnityEngine.Random.Range(Min, CheckBridges.Count + 1);
        for (int I = 0; I < N; I++)
        {
            int Ind = UnityEngine.Random.Range(0, CheckBridges.Count);
            SetBridgeEnabled(CheckBridges[Ind], true);
            CheckBridges.RemoveAt(Ind);
        }
        foreach (var item in CheckBridges)
        {
            SetBridgeEnabled(item, false);
        }
    }

    private void SetBridgeEnabled(int index, bool isEnabled)
    {
        Bridges[index].SetActive(isEnabled);
        // The collider object and the broken version are shown exactly when the intact bridge is
        // hidden.
        BridgesColiders[index].SetActive(!isEnabled);
        if (BridgesBroken[index] != null)
        {
            BridgesBroken[index].SetActive(!isEnabled);
        }
    }

}
