/*
 * Holds Inspector-set references to a camp's cages, chests, enemy points list, two part transforms
 * and totem.
 */
using UnityEngine;


public class CampData : MonoBehaviour 
{

    public CageOpening[] AllCages;
    public ChestOpening[] AllChests;
    public PointsList AllEnemies;

    public Transform bigPart;
    public Transform smallPart;


    public Totem totem;

}
