/*
 * Sits on the root of an island detail scene and streams its location sub-scenes. Init prepares
 * chunk data, then OnPlayerPositionChanged loads, unloads, shows or hides each IslLocation by
 * squared chunk distance through the ScenesFactory. RefreshMapView and RefreshMapLocations lay out
 * the minimap for the map in TerrianIniter.CurrDlcMap. Every updateTime seconds, UpdateStuff
 * stores the location nearest the camera in the static Nearest, which the tilers read, toggles
 * large scenery and updates the foliage tilers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TerrianIniterDet : MonoBehaviour 
{
	/// <summary>
	/// Seconds between UpdateStuff runs; the timer resets to zero, so 0.1 gives at most about ten
	/// runs per second whatever the frame rate.
	/// </summary>
	public float updateTime = 0.1f;
	
    public Transform PalmLandComplex;
    public Transform PalmLandComplexFAR;
	public Tiler[] PalmLandList;
	public Tiler[] PalmLandListFAR1;
	public Transform RockLoopLandComplex;

	public Transform LandBgPalms;

	public IslLocation[] AllIslLocationComplex;

	public Transform BigEnviormentComplex;
	
	public GameObject SkelSpounerComplex;

	private float timer;

	public float LOD_Dst_inSea;

	public float LOD_Dst_inLand;

	public float LOD_Dst_inSeaPalm;

	public float LOD_Dst_RockLoop;


	/// <summary>
	/// Static and shared with Tiler and TilerStones; it is null before the first UpdateStuff or
	/// when there are no locations.
	/// </summary>
	public static IslLocation Nearest;

    [SerializeField] private ScenesFactory scenesFactory;
    [SerializeField] private ChunksController chunksController;

    public BillboardForestRenderer forestRenderer;
    public ForestIniter forestIniter;

    public ScenesFactory GetScenesFactory()
    {
        return scenesFactory;
    }

    public ChunksController GetChunksController => chunksController;


    public void OnEnable()
    {
        RefreshMapView();
        RefreshMapLocations();
    }

    /// <summary>
    /// Waits one frame, then restores the saved render settings and overrides fog density on top of
    /// them.
    /// </summary>
    private IEnumerator Start()
    {
        yield return null;
        SingletonMonoBehaviour<RenderSettingsSaver>.Instance.RestoreSettings();
        RenderSettings.fogDensity = 0.3f;
    }

    public void Init()
    {
        RefreshMapView();
        RefreshMapLocations();

        for (int i = 0; i < AllIslLocationComplex.Length; i++)
        {
            // Chunk positions are computed before the chunk controller starts, because the first
            // position update reads them.
            AllIslLocationComplex[i].UpdateChunkedValuesOnStart(chunksController.chunkSize);
        }

        Explore.AllChests = FindObjectsOfType(typeof(ChestOpening)) as ChestOpening[];

        chunksController.Init();
        OnPlayerPositionChanged(chunksController.GetPlayerChunkedPosition());
    }

    public void OnPlayerPositionChanged(Vector2 newPostion)
    {
        Debug.Log("Player chunk changed");

        for (int i = 0; i < AllIslLocationComplex.Length; i++)
        {
            IslLocation location = AllIslLocationComplex[i];
            // The squared chunk distance is compared with loadDistance and showDistance as they
            // are, so an offset of (2, 1) gives 5 and loads when loadDistance is 5 or more.
            float distance = (newPostion - location.chunckedPostion).sqrMagnitude;

            if (distance <= location.loadDistance)
            {
                if (!location.IsLoaded())
                {
                    scenesFactory.Preload(location.locationID, location.OnLocationLoad);
                }
            }

            else
            {
                if (location.IsLoaded())
                {
                    // The scene handle is read before Unload, and the factory unloads the scene
                    // only when Unload returns true.
                    Scene locationScene = location.GetLocationScene();
                    if (location.Unload(false))
                    {
                        scenesFactory.UnloadScene(locationScene);
                    }
                }
            }

            // Showing is decided apart from loading, so a location can be loaded yet hidden.
            if (distance <= location.showDistance)
            {
                location.Show(scenesFactory);
            }
            else
            {
                location.Hide();
            }
        }
    }

    public void UnloadAllLocations()
    {
        for (int i = 0; i < AllIslLocationComplex.Length; i++)
        {
            IslLocation location = AllIslLocationComplex[i];

            if (location.IsLoaded())
            {
                Scene locationScene = location.GetLocationScene();
                if (location.Unload(true))
                {
                    scenesFactory.UnloadScene(locationScene);
                }
            }
        }
    }

	public void RefreshMapView()
	{
        // Exactly one of three views is active for maps 0 to 2; -1 hides all three.
        Explore.Singletone.MiniMapView[0].SetActive(TerrianIniter.CurrDlcMap == 0);
        Explore.Singletone.MiniMapView[1].SetActive(TerrianIniter.CurrDlcMap == 1);
        Explore.Singletone.MiniMapView[2].SetActive(TerrianIniter.CurrDlcMap == 2);
    }

	public void RefreshMapLocations()
	{
		int c = 0;
		int v = 0;

        // MMap_vis is indexed with MMap_loca's length here, so it needs at least as many entries.
        for (int i = 0; i < Explore.Singletone.MMap_loca.Length; i++)
		{
            Explore.Singletone.MMap_loca[i].gameObject.SetActive(false);
            Explore.Singletone.MMap_vis[i].gameObject.SetActive(false);
		}

		Vector3 temp_vec3 = Vector3.zero;
		float scale_Mul = 1;

		if (TerrianIniter.CurrDlcMap == 0)
		{
			temp_vec3 = new Vector3(-99.9f, 0, -35.2f);
			scale_Mul = 3.38f;
		}
		else if (TerrianIniter.CurrDlcMap == 1)
		{
			temp_vec3 = new Vector3(-45.5f, 0, -34.4f);
			scale_Mul = 4.6f;
		}
		else if (TerrianIniter.CurrDlcMap == 2)
		{
			temp_vec3 = new Vector3(-48.1f, 0, -37.2f);
			scale_Mul = 3.45f;
		}

		for (int i = 0; i < AllIslLocationComplex.Length; i++)
		{
			if (AllIslLocationComplex[i].ShowOnMap)
			{
				// A location gets a marker when ShowOnMap is set and it is either revealed or has
				// ProcIt set. Unvisited locations fill MMap_loca from index 0 and visited ones
				// fill MMap_vis, so each array needs room for every marker of its kind.
				if (AllIslLocationComplex[i].RevealedOnMap ||
					AllIslLocationComplex[i].ProcIt != null)
				{
					Vector3 temp = AllIslLocationComplex[i].transform.position - Explore.Singletone.ConnectedToTerrian.transform.position + temp_vec3;
					temp.y = temp.z;
					temp.z = 0;

					if (!AllIslLocationComplex[i].VisitedMark)
					{
                        Explore.Singletone.MMap_loca[c].localPosition = temp * scale_Mul;
                        Explore.Singletone.MMap_loca[c].gameObject.SetActive(true);
                        // Child 3 here and child 2 on visited markers show only when ProcIt is
                        // set, so these child orders must stay fixed.
                        Explore.Singletone.MMap_loca[c].GetChild(3).gameObject.SetActive(AllIslLocationComplex[i].ProcIt != null);
						c += 1;
					}
					else
					{
                        Explore.Singletone.MMap_vis[v].localPosition = temp * scale_Mul;
                        Explore.Singletone.MMap_vis[v].gameObject.SetActive(true);
                        Explore.Singletone.MMap_vis[v].GetChild(2).gameObject.SetActive(AllIslLocationComplex[i].ProcIt != null);
						v += 1;
					}
				}
			}		
		}
	}

	private void Update()
	{
		timer += Time.deltaTime;
		if (timer >= updateTime)
		{
			timer = 0f;
			UpdateStuff();
		}
	}

	private void UpdateStuff()
	{
		// Locations whose squared distance is 9999999 or more, about 3162 units, are never picked
		// as Nearest.
		float MND = 9999999f;

		Nearest = null;
		for (int i = 0; i < AllIslLocationComplex.Length; i++)
        {
            float temp_dld = (H_camera.CurCamera.transform.position - AllIslLocationComplex[i].transform.position).sqrMagnitude;
            if (temp_dld < MND) { MND = temp_dld; Nearest = AllIslLocationComplex[i]; }
		}

		float DST = Explore.Singletone.FREE_EXPLORE ? LOD_Dst_inLand : LOD_Dst_inSea;

		for (int i = 0; i < BigEnviormentComplex.childCount; i++)
		{
            float d = (BigEnviormentComplex.GetChild(i).position - H_camera.CurCamera.transform.position).sqrMagnitude;
            // The 1.20 factor applies to the squared value, which is about 1.095 times the linear
            // distance.
            BigEnviormentComplex.GetChild(i).gameObject.SetActive(d < DST * 1.20f);
		}

		for (int i = 0; i < PalmLandList.Length; i++)
		{
			PalmLandList[i].CallUpdate();
		}

		for (int i = 0; i < PalmLandListFAR1.Length; i++)
		{
			PalmLandListFAR1[i].CallUpdate();
		}

	}
}
