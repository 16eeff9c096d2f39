/*
 * Ties one map location to content that is loaded as a separate scene root (a CampData) and keeps
 * its progress across loads and unloads. Start looks for a waiting quest event that is tied to
 * LandQwestID. OnLocationLoad binds the loaded root and places it. It then either resets the
 * content for that quest or restores saved enemies, and disables cages and chests that were
 * already opened. Show and Hide toggle the root and town state, and Unload snapshots living
 * enemies into savedEnemies for the next load. Update uses camera distance to mark the location
 * revealed or visited and to finish the quest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class IslLocation : MonoBehaviour{
	/// <summary>
	/// Set in Start to the first enabled event whose current command waits for a visit to this
	/// location; cleared in Update once all quest stages are met.
	/// </summary>
	public NewEvent ProcIt {get; private set;}
	public int LandQwestID = -1;
	public CageOpening[] AllCages;
	public ChestOpening[] AllChests;
	public GameObject[]  AllEnemies;
	public bool ShowOnMap = true;
	public Totem ThisTotem;
	/// <summary>
	/// These counters outlive a loaded root: on reload the first N cages and chests are disabled,
	/// and the killed count shrinks the number of enemies spawned.
	/// </summary>
	public int_z OpenedCagesHere;
	public int_z OpenedChestsHere;
	public int_z KilledEnemiesHere;
	public bool RevealedOnMap;
	public bool VisitedMark;

	public bool Town;
	[SerializeField]
	string TownEventLink;

	public float NoFoliageRadiusLarge;
	public float NoFoliageRadiusSmall;
	public float LodMeDistanceLarge;
	public float LodMeDistanceSmall;
	public Vector3 LargePosition;
	public Vector3 SmallPosition;
	public string locationID;
	public Vector2 chunckedPostion;
	
	/// <summary>
	/// Set in world units; UpdateChunkedValuesOnStart converts loadDistance and showDistance into
	/// chunk counts.
	/// </summary>
	public int loadDistance;
	public int unloadDistance;
	public int showDistance;
	bool showOnLoad;

	TerrianIniterDet initer;
	
	/// <summary>
	/// Non-null means the content is loaded; IsLoaded and most methods test this.
	/// </summary>
	public CampData loadedLocation;
	/// <summary>
	/// Snapshot written by Unload and used up by the next OnLocationLoad, which then sets it back
	/// to null.
	/// </summary>
	public List<EnemySave> savedEnemies;
	public List<Skeleton> enemies;
	


	public bool IsLoaded()
	{
		return loadedLocation != null;
	}

	public Scene GetLocationScene()
	{
		// Only valid while loaded, because it dereferences loadedLocation.
		return loadedLocation.gameObject.scene;
	}

	/// <summary>
	/// Example: position (250, _, -130) with chunkSize 100 gives (2, -1), since the int cast
	/// truncates toward zero, and loadDistance 300 becomes 3. Call once, because each call divides
	/// again.
	/// </summary>
	public void UpdateChunkedValuesOnStart(int chunkSize)
	{		
		chunckedPostion.x = (int)(this.transform.position.x / chunkSize);
		chunckedPostion.y = (int)(this.transform.position.z / chunkSize);

		loadDistance   /= Mathf.RoundToInt(chunkSize);
		showDistance   /= Mathf.RoundToInt(chunkSize);
	}

	void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(this.transform.position,loadDistance);
	}

	bool WasActiveLarge;
	bool WasActiveSmall;
		
	void Start(){

		// Expects a TerrianIniterDet on the grandparent transform.
		initer = transform.parent.parent.GetComponent<TerrianIniterDet>();
	
		if(LandQwestID>=0)
		{
			List<NewEvent> Evs = Events.Singletone.NewEventsList;
			
			for(int j = 0; j<Evs.Count; ++j)
			{
				if(Evs[j].ENABLE.Get()==1)
				{
					// EXE is the index of the event's current command in SCR, so it is
					// bounds-checked before use.
					int ptr = Evs[j].EXE.Get();
					if(ptr<Evs[j].SCR.Count)
						if(Evs[j].SCR[ptr].WAIT)
							if(Evs[j].SCR[ptr].type == CommandTypes.IfVisitLandLocation)
								if(Evs[j].SCR[ptr].param_int[0]==LandQwestID)
								{
									ProcIt = Evs[j];
									break;
								}
				}
			}

			// Map markers are refreshed after ProcIt is known.
			initer.RefreshMapLocations();
		}
	}
	/// <summary>
	/// Unloads only when the root is inactive, or when onlyOfDisabled is true. Enemies that are
	/// destroyed (null) or have HP at or below 0 are left out of the snapshot. Returns true when
	/// loadedLocation was cleared.
	/// </summary>
	public bool Unload(bool onlyOfDisabled = false) 
	{
		if(loadedLocation != null && (!loadedLocation.gameObject.activeSelf||onlyOfDisabled)){
			
			if(enemies!=null){
				
				savedEnemies = new List<EnemySave>();
				
				for(int j = 0; j<enemies.Count; ++j){
					if(enemies[j]!=null)
						if(enemies[j].HP>0)
							savedEnemies.Add(new EnemySave(enemies[j].transform.position, enemies[j].gameObject.name, enemies[j].HP));
				}

			}
			enemies.Clear();
			
			loadedLocation = null;

			return true;
		}
		return false;
	}
	
	public void Hide()
	{	
		if(loadedLocation!=null && loadedLocation.gameObject.activeSelf)
		{
			loadedLocation.gameObject.SetActive(false);
			
			UpdateSomething(false);
		}
	}

	/// <summary>
	/// If the content isn't loaded yet, showOnLoad makes OnLocationLoad show it once loading
	/// finishes.
	/// </summary>
	public void Show(ScenesFactory scenesFactory)
	{
		if(loadedLocation!=null && !loadedLocation.gameObject.activeSelf)
		{
			loadedLocation.gameObject.SetActive(true);

			UpdateSomething(true);
			return;
		}

		showOnLoad = true;
	}

	void OnChestOpen()
	{
		// Capped at the array length, so the counter never passes the number of chests.
		if(loadedLocation!=null)
			if(OpenedChestsHere.Get()<loadedLocation.AllChests.Length)
				OpenedChestsHere+=1;
	}
	void OnCageOpen()
	{
		if(loadedLocation!=null)
			if(OpenedCagesHere.Get()<loadedLocation.AllCages.Length)
				OpenedCagesHere+=1;
	}
	/// <summary>
	/// Every load notification is received here, and only a matching ID binds the root. The
	/// showOnLoad check still runs for any ID.
	/// </summary>
	public void OnLocationLoad(string ID, GameObject root)
	{
		if(ID==locationID){

			loadedLocation = root.GetComponent<CampData>();
			loadedLocation.transform.localRotation = transform.localRotation;
			loadedLocation.transform.position = transform.position;
			loadedLocation.smallPart.transform.localPosition = SmallPosition;
			loadedLocation.bigPart.transform.localPosition = LargePosition;

			for(int i=0; i<loadedLocation.AllChests.Length; ++i)
				loadedLocation.AllChests[i].SetOnChestOpen(OnChestOpen);

			for(int i=0; i<loadedLocation.AllCages.Length; ++i)
				loadedLocation.AllCages[i].SetOnCageOpen(OnCageOpen);

			// Quest branch: cages reset to closed, the chest count drops by up to two (3 becomes
			// 1, 1 becomes 0), kills reset, and saved enemies are discarded so the full roster
			// spawns.
			if(LandQwestID>=0 && ProcIt!=null){
				///QWEST SETTINGS
				
				Debug.Log("Qwest Restoring "+gameObject.name);

				OpenedCagesHere.Set(0);
				
				if(OpenedChestsHere.Get()>0) OpenedChestsHere -= 1;
				if(OpenedChestsHere.Get()>0) OpenedChestsHere-=1;
				
				KilledEnemiesHere.Set(0);
				
				savedEnemies = null;

				SpawnEnemies();

				UpdateChests();

				// Every cage is reactivated, and where a quest captive exists it replaces the
				// normal one.
				for(int i=0; i<loadedLocation.AllCages.Length; ++i)
				{
					loadedLocation.AllCages[i].SetActive(true);
					
					if(loadedLocation.AllCages[i].HumInCageQWEST!=null)
					{
						loadedLocation.AllCages[i].HumInCage.gameObject.SetActive(false);
						loadedLocation.AllCages[i].HumInCageQWEST.gameObject.SetActive(true);
					}
				}
			}
			else{
				///NORMAL USE
				
				if(savedEnemies!=null){
					
					enemies = new List<Skeleton>(savedEnemies.Count);
					
					// Instantiate creates objects in the active scene, so the location's scene is
					// made active for spawning and the previous one is restored afterwards.
					Scene scene    = SceneManager.GetActiveScene();
					SceneManager.SetActiveScene(root.scene);
					
					for(int i = 0; i<savedEnemies.Count; ++i){
						GameObject enemy = Instantiate(RecourcesFactoriesManager.GetEnemiesFactory().GetAsset(savedEnemies[i].id));
						enemy.name = savedEnemies[i].id;
						enemy.transform.position = savedEnemies[i].position;
						enemy.transform.SetParent(root.transform);
						
						enemy.SetActive(true);
						
						var komp = enemy.GetComponent<Skeleton>();
						
						enemies.Add(komp);
						
						komp.HP = savedEnemies[i].health;
					}
					
					SceneManager.SetActiveScene(scene);
					
					savedEnemies = null;
				}
				else{
					// Example: 5 spawn points and 2 killed spawns only points 0 to 2.
					SpawnEnemies(KilledEnemiesHere.Get());
				}

				UpdateChests();

				// Disables the first N cages; this relies on cages being opened in array order.
				int ActiveSz = OpenedCagesHere.Get();
				
				for(int i=0; i<ActiveSz; ++i)
					if(i<loadedLocation.AllCages.Length)
						loadedLocation.AllCages[i].SetActive(false);
			}
		}

		if(showOnLoad){
			Show(initer.GetScenesFactory());
		}
	}

	void UpdateChests()
	{
		int ActiveSz = OpenedChestsHere.Get();
		
		for(int i=0; i<ActiveSz; ++i)
			if(i<loadedLocation.AllChests.Length)
				loadedLocation.AllChests[i].SetActive(false);
	}
	/// <summary>
	/// Spawns from the first AllEnemies points, skipping killedCount from the end, in the
	/// location's scene.
	/// </summary>
	void SpawnEnemies(int killedCount = 0)
	{
		if(loadedLocation.AllEnemies!=null)
		{
			enemies = new List<Skeleton>(loadedLocation.AllEnemies.Count()-killedCount);

			Scene scene    = SceneManager.GetActiveScene();
			SceneManager.SetActiveScene(loadedLocation.gameObject.scene);

			for(int i = 0; i<loadedLocation.AllEnemies.Count()-killedCount; ++i){

				string  id      = loadedLocation.AllEnemies.GetPointAssetID(i);
				GameObject enemy   = Instantiate(RecourcesFactoriesManager.GetEnemiesFactory().GetAsset(id, false));
				enemy.name		   = id;
				// The object has no parent yet, so this sets its world position, and SetParent
				// keeps it.
				enemy.transform.localPosition = loadedLocation.AllEnemies.GetPointPosition(i);
				enemy.transform.rotation      = loadedLocation.AllEnemies.GetPointRotation(i);
				enemy.transform.SetParent(loadedLocation.transform);
				enemy.SetActive(true);
				
				var komp = enemy.GetComponent<Skeleton>();

				enemies.Add(komp);
			}

			SceneManager.SetActiveScene(scene);
		}
	}

	/// <summary>
	/// Entering a town plays track 7 and calls the town entry for each event whose ID matches
	/// TownEventLink. Leaving a town goes through TryToExitTown. Either way the global Skeleton
	/// list is rebuilt.
	/// </summary>
	void UpdateSomething(bool enable){

		if(Town)
		{
			if(enable)
			{
				H_Sound_Music.playTrack(7);

				foreach(NewEvent ev in Events.Singletone.NewEventsList)
				{
					if(ev.ID==TownEventLink)
					{
						TownDetector.SysEnterTown(ev, (int)ev.EXE);
					}
				}

				Events.InTown = true;
			}
			else{
				TryToExitTown();
			}
		}

		Explore.AllEnemOrAllay = FindObjectsOfType(typeof(Skeleton)) as Skeleton[];

	}

	void Update()
	{
		// Squared distance: 450 means about 21.2 units, and 1.5 about 1.22 units.
		float dist = (H_camera.CurCamera.transform.position - transform.position).sqrMagnitude;

		if(!RevealedOnMap && dist<450.0f)
		{
			RevealedOnMap = true;
			
			transform.parent.parent.GetComponent<TerrianIniterDet>().RefreshMapLocations();
		}
		if(!VisitedMark && dist<1.5f)
		{
			VisitedMark = true;
			
			transform.parent.parent.GetComponent<TerrianIniterDet>().RefreshMapLocations();
		}
		if(ProcIt!=null && dist<1.5f && !Explore.Singletone.Weapon && loadedLocation!=null)
		{
			// Stage1 is true while any cage has not reached Take1.
			bool Stage1 = false;
			foreach(var row in loadedLocation.AllCages)
				if(!row.Take1)
				{
					Stage1 = true;
					break;
				}

			// Stage2 is true while any active enemy still has HP.
			bool Stage2 = false;
			foreach(var row in enemies)
			{
				if(row!=null)
				if(row.gameObject.activeSelf)
				if(row.GetComponent<Skeleton>().HP>0)
				{
					Stage2 = true;
					break;
				}
			}

			// Stage3 needs a single chest's Take2, but a totem's EnabledByQwest overrides it.
			bool Stage3 = true;

			if(loadedLocation.AllChests.Length==1)
				if(!loadedLocation.AllChests[0].Take2)
					Stage3 = false;

			if(loadedLocation!=null)
				if(loadedLocation.totem!=null)
					Stage3 = loadedLocation.totem.EnabledByQwest;

			// When all stages are met, the event is advanced forward, and ProcIt is cleared so
			// this check stops.
			if(!Stage1 && !Stage2 && Stage3)
			{
				// yra jau pavyko nurasti visus encountery
				
				ProcIt.Answer_FORVARD = true;
				
				Events.Singletone.NEW_DisablingEnablingEventsPoint(ProcIt, true);
				
				ProcIt = null;

				transform.parent.parent.GetComponent<TerrianIniterDet>().RefreshMapLocations();
			}
		}
	}

	/// <summary>
	/// Does nothing outside towns. Otherwise it stops music, closes open UI, resets all static town
	/// service flags and saves.
	/// </summary>
	public void TryToExitTown()
	{
		//// EXIT TOWN //////
		if(!Town)
			return;
		
		H_Sound_Music.playTrack(-1);

		Events.InTown = false;
		if(ConfigPanel.Singleton.BackBtn.activeSelf)
			ConfigPanel.Singleton.Call_BACK();
		
		Events.Town_Event = null;
		Events.Town_EXE = -1;
		Events.InTown = false;
		Events.InTown_serv_repair = false;
		Events.InTown_serv_reconfig = false;
		Events.InTown_serv_storage = false;
		Events.InTown_serv_market = false;
		Events.InTown_serv_OFFER = 1.0f;
		Events.InTown_SAVEINDEX = -1;
		Events.InTown_serv_tabern = false;
		
		ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.ShipControllingHelpData;
		
		H_Core.GLOBAL_SAVE(true, true, true, true);
	}

}
