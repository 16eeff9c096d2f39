/*
 * Sets up free exploration of a landed island. It hides the arena and quest UI, switches off the
 * map chunk controller, and shifts every island terrain, the ship and the player by the island
 * plane's horizontal position, so the island ends up near the world origin. It then loads the
 * island detail scene additively, places the player at the nearest exit landing, and finishes only
 * once the detail chunk scenes report loading done. Update and UpdateBackgroundMechanics do
 * nothing, and GetMainLand returns null.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ExploreLandingChina : AbstractExploreLogic
{
    private Explore explore;

    public override GameObject GetMainLand()
    {
        return null;
    }

    public override IEnumerator Prepare(TerrianIniter currentIsland_)
    {
        explore = Explore.Singletone;
        explore.ArenaUI.SetActive(false);
        explore.LandQwestWin.SetActive(false);
        explore.FREE_EXPLORE = true;
        explore.MiniMapDLC.SetActive(true);

        SingletonMonoBehaviour<MapController>.Instance.SetChunksControllerActive(false);

        // The Y component is zeroed so only X and Z shift. A plane at (500, 3, -200) moves
        // everything by (500, 0, -200).
        Explore.DeltaCoordWrld = currentIsland_.PlaneToHide.transform.position;
        Explore.DeltaCoordWrld.y = 0;

        int islCount = SingletonMonoBehaviour<MapController>.Instance.GetIslandsCount();
        for (int i = 0; i < islCount; ++i)
        {
            Island isl = SingletonMonoBehaviour<MapController>.Instance.GetIsland(i);

            if (isl.terrainIniter != null)
            {
                isl.terrainIniter.transform.position -= Explore.DeltaCoordWrld;
            }
        }

        Vector2 playerChunkedPos;

        // The ship's position trackers are shifted together with its transform so they stay
        // consistent.
        T_Core.MyShip.PrevMustBeHere -= Explore.DeltaCoordWrld;
        T_Core.MyShip.MustBeHereSmooth -= Explore.DeltaCoordWrld;
        T_Core.MyShip.MustBeHere -= Explore.DeltaCoordWrld;
        T_Core.MyShip.transform.position -= Explore.DeltaCoordWrld;
        explore.Personague.position -= Explore.DeltaCoordWrld;

        yield return SceneManager.LoadSceneAsync(currentIsland_.IslDetailsPrefab, LoadSceneMode.Additive);
        // Waits one extra frame after the additive load before using the new scene's objects.
        yield return null;

        currentIsland_.GoLandingAditionalSetup();

        Destroy(currentIsland_.NearestLanding.gameObject);
        explore.Totems.SetActive(false);
        // An exit landing with exactly four children supplies child 1 as the spawn point;
        // otherwise the player is offset 0.14 to the left and 0.05 forward. The position is also
        // stored in WasPersCoord.
        if (TerrianIniter.NearestExitLanding.childCount == 4)
            Explore.WasPersCoord = explore.Personague.transform.position = TerrianIniter.NearestExitLanding.GetChild(1).position;
        else
            Explore.WasPersCoord = explore.Personague.transform.position = TerrianIniter.NearestExitLanding.position - TerrianIniter.NearestExitLanding.right * 0.14f + TerrianIniter.NearestExitLanding.forward * 0.05f;

        explore.JungleSound.Play();
        explore.SeaAmbient.volume = 0.05f;
        explore.BoardingSound.Stop();
        Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];
        NEW_UI_aditional.singletne.UI_Compass.SetActive(false);
        NEW_UI_aditional.singletne.UI_top_title_parent.gameObject.SetActive(false);
        NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
        NEW_UI_aditional.singletne.UI_ContaierDailyRewardAndHelpButton.SetActive(false);

        currentIsland_.InitBillboardTrees();
        TerrianIniterDet initerDetail = currentIsland_.InitedDetail.GetComponent<TerrianIniterDet>();

        // Passes the initial chunk position to the detail initer to start chunk loading, and
        // Prepare then yields each frame until that loading is done.
        playerChunkedPos = initerDetail.GetChunksController.GetPlayerChunkedPosition();
        initerDetail.OnPlayerPositionChanged(playerChunkedPos);

        while (!initerDetail.GetScenesFactory().LoadingDone) 
            yield return null;
    }

    public override void Update()
    {
    }

    public override void UpdateBackgroundMechanics()
    {
    }
}
