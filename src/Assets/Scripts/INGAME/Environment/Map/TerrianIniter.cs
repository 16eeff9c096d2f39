/*
 * Switches an island between its view from the ship and on-foot landing. GoLandingAditionalSetup
 * swaps the mesh terrain for the real Terrain, takes the root of an already loaded detail scene,
 * moves it onto this object and reads each location's progress from a landN.save text file.
 * ExitLandingAditionalSetup writes the same fields back in the same order, unloads that scene and
 * restores the sea-side objects. While the global map is hidden, Update keeps one landing marker
 * on the landing point nearest the ship, toggles and wraps scenery around the camera, and places
 * minimap icons. TerrianIniterDet also reads the static CurrDlcMap.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TerrianIniter : MonoBehaviour
{
    /// <summary>
    /// Set to MapIndex on landing; the save file name adds one, so map 0 uses land1.save, and the
    /// minimap offsets are chosen for the values 0, 1 and 2.
    /// </summary>
    public static int CurrDlcMap = -1;	
	//-1 if nothing selected and dlc1 map is reqired

    public static Transform PrevNearestLanding = null;

    /// <summary>
    /// Spawned once per landing and then reused; it is destroyed on exit, and a destroyed Unity
    /// object compares equal to null, so the next landing spawns a new one.
    /// </summary>
    public static Transform NearestExitLanding = null;

	public int MapIndex;//1 dlc1

	/// <summary>
	/// Used as a scene name, not a prefab: the scene must already be loaded under this name when
	/// landing starts, and it is unloaded by the same name.
	/// </summary>
	public string IslDetailsPrefab;

	/// <summary>
	/// Holds the detail scene root while landed and is null at sea, so it acts as the landed flag
	/// for both setup methods and OnDestroy.
	/// </summary>
	public GameObject InitedDetail;

	public GameObject GetInitedDetail { get { return InitedDetail; } }

	public Terrain terrain;

	public GameObject meshTerrain;

	public GameObject PlaneToHide;

	public LandingPoint NearestLanding;

    /// <summary>
    /// Index of the landing point Update chose last; landing reuses it as the index into the exit
    /// point list, so entry N of one list pairs with entry N of the other.
    /// </summary>
    int previousClosestPoint = -1;

	public Transform ShoreComplex;

    public Transform PalmComplex;

	public Transform RockComplex;

    public LandingPointsList LandingComplex;

    public PointsList ExitLandingComplex;

    public Transform TowerComplex;


    public GameObject TownFromShip;

    /// <summary>
    /// These LOD values are compared with squared distances, so 2500 means 50 world units.
    /// </summary>
    public float LOD_Dst_inSea;

	public float LOD_Dst_inLand;

    public float LOD_Dst_inSeaPalm;

	public float LOD_Dst_RockLoop;


    [SerializeField] private string[] resourcesList;


    public void GoLandingAditionalSetup()
	{
		// The detail scene is built only once; a second call while landed only repeats the object
		// toggles and the ship placement.
		if (InitedDetail == null)
		{
            CurrDlcMap = MapIndex;

            meshTerrain.SetActive(false);
			terrain.gameObject.SetActive(true);

			Scene islandScene = SceneManager.GetSceneByName(IslDetailsPrefab);

			if (!islandScene.isLoaded)
			{
				Debug.LogError("island is not loaded");
			}

			SceneManager.SetActiveScene(islandScene);

			// The first root object is taken as the detail root and must carry TerrianIniterDet.
			InitedDetail = islandScene.GetRootGameObjects()[0];
			InitedDetail.transform.position = transform.position;
			InitedDetail.transform.rotation = transform.rotation;

            TerrianIniterDet det = InitedDetail.GetComponent<TerrianIniterDet>();

            RecourcesFactoriesManager.GetEnemiesFactory().PreloadAll();

            det.Init();

			IslLocation[] all = det.AllIslLocationComplex;

			// For each location, in array order, the file holds RevealedOnMap and VisitedMark as
			// text lines, then the chest, cage and enemy counters. ExitLandingAditionalSetup
			// writes the same sequence, so both sides must change together.
			if (File.Exists(SaveLoadUtils.GetPersistentFilePath("land" + (CurrDlcMap + 1).ToString() + ".save")))
			{

				Debug.Log("LOAD DLC MAP = " + (CurrDlcMap + 1).ToString());

				StreamReader file = File.OpenText(SaveLoadUtils.GetPersistentFilePath("land" + (CurrDlcMap + 1).ToString() + ".save"));

				for (int i = 0; i < all.Length; i++)
				{
					IslLocation IL = all[i];

					if (IL.OpenedChestsHere == null) IL.OpenedChestsHere = new int_z(0);
					if (IL.OpenedCagesHere == null) IL.OpenedCagesHere = new int_z(0);
					if (IL.KilledEnemiesHere == null) IL.KilledEnemiesHere = new int_z(0);

					// bool.Parse throws if a line is missing or is not True/False, for example
					// when the file holds fewer locations than the scene.
					IL.RevealedOnMap = bool.Parse(file.ReadLine());
					IL.VisitedMark = bool.Parse(file.ReadLine());			
					IL.OpenedChestsHere.Load(file);
					IL.OpenedCagesHere.Load(file);
					IL.KilledEnemiesHere.Load(file);
				}

				file.Close();
			}
			else
			{
				Debug.Log("ZERO DLC MAP = " + (CurrDlcMap + 1).ToString());

				// Without a save file the reveal and visited flags keep their scene values; only
				// missing counters are created.
				for (int i = 0; i < all.Length; i++)
				{
					IslLocation IL = all[i];

					if (IL.OpenedChestsHere == null) IL.OpenedChestsHere = new int_z(0);
					if (IL.OpenedCagesHere == null) IL.OpenedCagesHere = new int_z(0);
					if (IL.KilledEnemiesHere == null) IL.KilledEnemiesHere = new int_z(0);
				}
			}

			det.RefreshMapLocations();
		}

        if (TownFromShip != null)
            TownFromShip.SetActive(false);

        PalmComplex.gameObject.SetActive(false);
        LandingComplex.gameObject.SetActive(false);


        ExitLandingComplex.gameObject.SetActive(true);

        if (NearestExitLanding == null)
        {
            GameObject obj = RecourcesFactoriesManager.GetDLCResourcesFactory().
                GetAsset(ExitLandingComplex.GetPointAssetID(previousClosestPoint));

            if (obj != null)
            {
                obj = Instantiate(obj, ExitLandingComplex.transform);
                obj.SetActive(true);
                NearestExitLanding = obj.transform;
            }
        }

        if (NearestExitLanding != null)
        {
            NearestExitLanding.transform.position = ExitLandingComplex.GetPointPosition(previousClosestPoint);
            NearestExitLanding.transform.rotation = ExitLandingComplex.GetPointRotation(previousClosestPoint);
        }


        // All four ship position fields get the same value so none keeps the old spot; this needs
        // NearestLanding, which Update sets while at sea.
        T_Core.MyShip.PrevMustBeHere = T_Core.MyShip.MustBeHereSmooth = T_Core.MyShip.MustBeHere = T_Core.MyShip.transform.position = NearestLanding.ShipPoint.position;
       
    }

    void OnDestroy()
    {
        // Only the scene is unloaded here; progress is saved only by ExitLandingAditionalSetup.
        if (InitedDetail != null)
        {
            InitedDetail = null;
            SceneManager.UnloadSceneAsync(IslDetailsPrefab);
        }
    }

    public void ExitLandingAditionalSetup()
	{
		if (InitedDetail != null)
		{
			Debug.Log("SAVE DLC MAP = " + (CurrDlcMap + 1).ToString());

			StreamWriter file = File.CreateText(SaveLoadUtils.GetPersistentFilePath("land" + (CurrDlcMap + 1).ToString() + ".save"));
			 
			IslLocation[] all = InitedDetail.GetComponent<TerrianIniterDet>().AllIslLocationComplex;

			foreach (IslLocation item in all)
			{
				file.WriteLine(item.RevealedOnMap);
				file.WriteLine(item.VisitedMark);
				item.OpenedChestsHere.Save(file);
				item.OpenedCagesHere.Save(file);
                item.KilledEnemiesHere.Save(file);
				item.TryToExitTown();
			}

            NewControlling.singletone.Set_spd_Icon(0);

            meshTerrain.SetActive(true);
			terrain.gameObject.SetActive(false);

			file.Close();

			InitedDetail.GetComponent<TerrianIniterDet>().UnloadAllLocations();
			DestroyImmediate(InitedDetail);
			InitedDetail = null;
            SceneManager.UnloadSceneAsync(IslDetailsPrefab);

        }

        // These steps run even at sea, which Start relies on to put the scene into its sea state.
        PrevNearestLanding = null;

        if (TownFromShip != null)
            TownFromShip.SetActive(true);


        PalmComplex.gameObject.SetActive(true);
        LandingComplex.gameObject.SetActive(true);


        ExitLandingComplex.gameObject.SetActive(false);
        if (NearestExitLanding != null) Destroy(NearestExitLanding.gameObject);
    }

    private void Start()
	{
		PlaneToHide.SetActive(false);
		Explore.AllChests = FindObjectsOfType(typeof(ChestOpening)) as ChestOpening[];


		ExitLandingAditionalSetup();

        for (var i = 0; i < resourcesList.Length; i++)
        {
            RecourcesFactoriesManager.GetDLCResourcesFactory().Preload(resourcesList[i]);
        }
    }
	
	private void Update()
	{
		if (!NewGlobalMap.MapShowed)
		{
			int ClosestPoint = LandingComplex.GetClosestPoint(T_Core.MyShip.transform.position);
            // The marker follows the ship only at sea; on foot it stays where the landing
            // happened.
            if (!Explore.ExploreMode)
			{
				if (previousClosestPoint != ClosestPoint || NearestLanding == null)
				{
					// The marker asset comes from the first nearest point and is afterwards only
					// moved, so later points with a different asset id still show this one.
					if (NearestLanding == null)
					{
						GameObject obj = RecourcesFactoriesManager.GetDLCResourcesFactory().
                            GetAsset(LandingComplex.GetPointAssetID(ClosestPoint));

						if (obj != null)
						{
							obj = Instantiate(obj, LandingComplex.transform);
							obj.SetActive(true);
							NearestLanding = obj.GetComponent<LandingPoint>();
						}
					}

					if (NearestLanding != null)
					{
                        NearestLanding.transform.position = LandingComplex.GetPointPosition(ClosestPoint);
                        NearestLanding.transform.rotation = LandingComplex.GetPointRotation(ClosestPoint);

                        NearestLanding.ShipPoint.localPosition = LandingComplex.GetClosestPointAdditionalData(ClosestPoint);
                    }

					previousClosestPoint = ClosestPoint;
				}
			}




			float DST = Explore.Singletone.FREE_EXPLORE ? LOD_Dst_inLand : LOD_Dst_inSea;

			for (int i = 0; i < ShoreComplex.childCount; i++)
			{
				float d = (ShoreComplex.GetChild(i).position - H_camera.CurCamera.transform.position).sqrMagnitude;
				ShoreComplex.GetChild(i).gameObject.SetActive(d < DST);
			}

			for (int i = 0; i < TowerComplex.childCount; i++)
			{
				float d = (TowerComplex.GetChild(i).position - H_camera.CurCamera.transform.position).sqrMagnitude;
				TowerComplex.GetChild(i).gameObject.SetActive(d < DST);
			}

			for (int i = 0; i < PalmComplex.childCount; i++)
			{
				float d = (PalmComplex.GetChild(i).position - H_camera.CurCamera.transform.position).sqrMagnitude;
				PalmComplex.GetChild(i).gameObject.SetActive(d < LOD_Dst_inSeaPalm);
			}


			for (int i = 0; i < RockComplex.childCount; i++)
			{
				// Each rock gets a slightly wider wrap window: with LOD_Dst_RockLoop 30, child 0
				// wraps past 30 units and jumps 60, while child 5 wraps past 30.5 and jumps 61.
				float DST_INHERE = LOD_Dst_RockLoop + i * 0.1f;

				float SIZE = DST_INHERE * 2;

				Vector3 v = RockComplex.GetChild(i).position;

				bool needs_recalc = false;

				if (v.x > H_camera.CurCamera.transform.position.x + DST_INHERE) { v.x -= SIZE; needs_recalc = true; }
				if (v.x < H_camera.CurCamera.transform.position.x - DST_INHERE) { v.x += SIZE; needs_recalc = true; }
				if (v.z > H_camera.CurCamera.transform.position.z + DST_INHERE) { v.z -= SIZE; needs_recalc = true; }
				if (v.z < H_camera.CurCamera.transform.position.z - DST_INHERE) { v.z += SIZE; needs_recalc = true; }

				if (needs_recalc)
				{
					// Height and visibility are recomputed only after a wrap; a rock shows only if
					// its terrain height lies between -0.012 and 1.08.
					v = Explore.Singletone.SetZcoordTerra(v, terrain, 0.0f);
                    RockComplex.GetChild(i).gameObject.SetActive(v.y >= -0.012f && v.y <= 1.08f);
					RockComplex.GetChild(i).position = v;
				}
			}



			if (NearestExitLanding != null && MapIndex == CurrDlcMap)
			{
				Vector3 temp_vec3 = Vector3.zero;
				float scale_Mul = 1;
				// These offsets and scales match TerrianIniterDet.RefreshMapLocations and must
				// change together; any other map value leaves a zero offset and a scale of 1.
				if (CurrDlcMap == 0)
				{
                    temp_vec3 = new Vector3(-99.9f, 0, -35.2f);
					scale_Mul = 3.38f;
				}
				else if (CurrDlcMap == 1)
				{
                    temp_vec3 = new Vector3(-45.5f, 0, -34.4f);
					scale_Mul = 4.6f;
				}
				else if (CurrDlcMap == 2)
				{
                    temp_vec3 = new Vector3(-48.1f, 0, -37.2f);
					scale_Mul = 3.45f;
				}

				// World x/z relative to the mesh terrain become minimap x/y. For example, an
				// offset of (100, 0, 40) on map 0 gives (0.1, 0, 4.8), then (0.1, 4.8, 0) times
				// 3.38 gives (0.338, 16.224, 0).
				Vector3 temp = Explore.Singletone.Personague.position - meshTerrain.transform.position + temp_vec3;
				temp.y = temp.z;
				temp.z = 0;
				Explore.Singletone.MMap_player.localPosition = temp * scale_Mul;
				Explore.Singletone.MMap_player.localRotation = Quaternion.Euler(0, 0, -Explore.Singletone.Pers.transform.rotation.eulerAngles.y);

				temp = NearestExitLanding.position - meshTerrain.transform.position + temp_vec3;
				temp.y = temp.z;
				temp.z = 0;
				Explore.Singletone.MMap_exit.localPosition = temp * scale_Mul;


				temp = T_Core.MyShip.transform.position - meshTerrain.transform.position + temp_vec3;
				temp.y = temp.z;
				temp.z = 0;
				Explore.Singletone.MMap_ship.localPosition = temp * scale_Mul;


			}
		}

        //billboards may not be generated inmediatly, so we can just start it after map finishes loading
    }

    public void InitBillboardTrees()
    {
        var islDetail = InitedDetail.GetComponent<TerrianIniterDet>();
        islDetail.forestRenderer.Init(Explore.Singletone.Personague);
        islDetail.forestIniter.Init(islDetail, Explore.Singletone.Personague.position);
    }
}
