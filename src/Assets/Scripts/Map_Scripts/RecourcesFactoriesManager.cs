/*
 * Singleton giving static access to five ResourcesFactory components assigned in the Inspector,
 * one per asset group such as DLC islands, enemies and tutorial quests.
 */
using UnityEngine;

public class RecourcesFactoriesManager : SingletonMonoBehaviour<RecourcesFactoriesManager>
{
    [SerializeField]
    private ResourcesFactory dlcResourceFactory;

    [SerializeField]
    private ResourcesFactory dlcIslandsFactory;

    [SerializeField]
    private ResourcesFactory enemiesFactory;

    [SerializeField]
    private ResourcesFactory holidayDecorationsFactory;

    [SerializeField]
    private ResourcesFactory tutorialFactory;

    /// <summary>
    /// Each getter reads through Instance, so it depends on this singleton existing in the scene.
    /// </summary>
    public static ResourcesFactory GetDLCResourcesFactory()
    {
        return Instance.dlcResourceFactory;
    }

    public static ResourcesFactory GetDLCIslandsFactory()
    {
        return Instance.dlcIslandsFactory;
    }

    public static ResourcesFactory GetEnemiesFactory()
    {
        return Instance.enemiesFactory;
    }

    public static ResourcesFactory GetHolidaysDecorationsFactory()
    {
        return Instance.holidayDecorationsFactory;
    }

    public static ResourcesFactory GetTutorialQuestsFactory()
    {
        return Instance.tutorialFactory;
    }
}
