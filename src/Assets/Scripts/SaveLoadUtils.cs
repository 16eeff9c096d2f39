/*
 * Saves and loads game state in a per-user folder under the app's persistent data path, and
 * converts older line-based text saves into the profile, settings and event objects that
 * SavesManager holds. Save writes settings, the profile, one binary map file per map number and
 * quest events; it is gated by a cooldown value and by isDisabledSave. Load either migrates the
 * older files, then deletes them and re-saves in the current form, or loads current data; both
 * paths then apply the result through AfterLoadSetup. The converters share the static saveIndex
 * cursor with GetDataFromStringArr and the LoadOldSave calls, so each converter resets it before
 * reading its own line list.
 */
using static AWE_global;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using Path = System.IO.Path;
using Directory = System.IO.Directory;

/// <summary>
/// Holds only static members; its state is the cached folder path, the save-blocking flags and the
/// shared read cursor declared at the end of the class.
/// </summary>
public class SaveLoadUtils
{
    /// <summary>
    /// Storage/save folder path
    /// </summary>
    private static string SaveDirectory
    {
        get
        {
            // The folder is resolved once and cached, so the account state at first access decides
            // the folder for the rest of the session; signing in later does not move it.
            if (saveDirectory == null)
            {
                saveDirectory = Path.GetFullPath(Application.persistentDataPath);
                if(Assets.GameClients.GenericGameClient.IsInitialized() && Assets.GameClients.GenericGameClient.IsUserSigned())
                {
                    // The nested SaveDirectory read returns the value just assigned on the line
                    // above, because the field is no longer null. For example, a persistent path
                    // of /data/app with no signed-in user becomes /data/app/default.
                    saveDirectory = Path.Combine(SaveDirectory, Assets.GameClients.GenericGameClient.Uname());
                }
                else
                {
                    saveDirectory = Path.Combine(SaveDirectory, defPathForSaves);
                }

                if (!Directory.Exists(saveDirectory))
                {
                    // CreateDirectory also creates any missing parent folders, so the combined
                    // path exists before any file is opened in it.
                    Directory.CreateDirectory(saveDirectory);
                }
            }

            return saveDirectory;
        }
    }

    /// <summary>
    /// Returns the folder itself when fileName is null or empty. When a subfolder is given, it is
    /// created on every call; CreateDirectory does nothing if the folder already exists.
    /// </summary>
    public static string GetPersistentFilePath(string fileName, string folder = null)
    {
        var path = SaveDirectory;
        if (folder != null) 
        {
            path = Path.Combine(SaveDirectory, folder);
            Directory.CreateDirectory(path);
        }

        if (string.IsNullOrEmpty(fileName))
            return path;

        return Path.Combine(path, fileName);
    }

    /// <summary>
    /// Does nothing while the cooldown value is above zero or tournament mode is on. Otherwise it
    /// sets the cooldown to 1, so repeated calls are skipped until something outside this class
    /// lowers it again. Settings are saved even while isDisabledSave is set; the profile, map and
    /// quests are not.
    /// </summary>
    public static void Save(bool save_settings, bool save_base, bool save_map, bool save_quests)
    {
        if (H_Core.save_culldown_1sec <= 0 && !H_Network.TournamentMode)
        {
            H_Core.save_culldown_1sec = 1;

            H_InterfacePresetup.singletone.Loader.SetActive(true);

            if (save_settings)
            {
                SingletonMonoBehaviour<SavesManager>.Instance.SaveSettings();
            }

            // Load raises isDisabledSave while it loads the profile, map and events, so saves
            // requested in that window skip these sections instead of writing half-loaded state.
            if (save_base && !isDisabledSave)
            {
                // Copies the bought flag of each UI slot into the profile before saving. The
                // profile array must be at least as long as AllSlots_New.
                for (var i = 0; i < ConfigPanel.Singleton.AllSlots_New.Length; i++)
                {
                    SavesManager.Profile.buyedPerkSlots[i] = ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot;
                }
                SingletonMonoBehaviour<SavesManager>.Instance.SaveProfile();

            }

            if (save_map && !isDisabledSave)
            {
                // The map file is written only during main gameplay and only when the global map
                // and the fog-of-war system are both ready, because the ship point and fog data
                // come from them.
                if (NewGlobalMap.singletone != null && SimpleFogOfWar.FogOfWarSystem.initialized && H_Core.Main_Gameplay)
                {
                    try
                    {
                        // The file name is "nw_save1" followed by the current map number; map 2
                        // gives nw_save12.save, which matches one of the MAP_FILES entries for
                        // maps 0 to 3. FileMode.Create overwrites any earlier file.
                        var n_d1fileStreamN2 = new FileStream(GetPersistentFilePath("nw_save1" + SavesManager.Profile.map.currentMapNumber.ToString() + ".save"), FileMode.Create);
                        var n_d1dataN2 = new BinaryWriter(n_d1fileStreamN2);

                        // The layout is: int version 1, ship X, ship Z, int fog resolution, int
                        // data length, then the fog data. LoadMap reads it back in this order in
                        // its last branch, which handles versions from 1 to 99999.
                        n_d1dataN2.Write((int)1);
                        n_d1dataN2.Write(NewGlobalMap.singletone.ShipPointVirtual.x);
                        n_d1dataN2.Write(NewGlobalMap.singletone.ShipPointVirtual.z);
                        var fow_data = SimpleFogOfWar.FogOfWarSystem.Instance.GetPersistentData();
                        n_d1dataN2.Write((Int32)SimpleFogOfWar.FogOfWarSystem.Instance.Resolution);
                        // The length is written ahead of the data so that LoadMap knows how many
                        // bytes to read back.
                        n_d1dataN2.Write(fow_data.Length);
                        n_d1dataN2.Write(fow_data);

                        n_d1dataN2.Close();
                        n_d1fileStreamN2.Close();
                    }
                    catch (Exception e)
                    {
                        // A failure is only logged; the quest section below still runs.
                        Debug.LogError(e);
                    }
                }
            }

            if (save_quests && !isDisabledSave)
            {
                var eventsData = GetEventsSaveData();
                SingletonMonoBehaviour<SavesManager>.Instance.SaveEvents(eventsData);
            }
        }
    }

    /// <summary>
    /// Builds a snapshot of every event in NewEventsList, with one command record for each script
    /// step, in list order.
    /// </summary>
    public static SaveDataEvents GetEventsSaveData()
    {
        var data = new SaveDataEvents();
        SaveDataEvent eData;
        SaveDataCommand[] commandsData;
        var hasCreateQuestPrefab = false;
        foreach (var e in Events.Singletone.NewEventsList)
        {
            eData = new SaveDataEvent(e.ID,
                (int)e.ENABLE == 1,
                (int)e.EXE,
                (int)e.DaysTo_Block,
                (int)e.DaysTo_Unblock,
                e.NewQwestInJournal,
                e.ShowOnMap);
            // Reset for each event, because the flag collects results over that event's commands
            // only.
            hasCreateQuestPrefab = false;
            commandsData = new SaveDataCommand[e.SCR.Count];
            for (var j = 0; j < e.SCR.Count; j++)
            {
                commandsData[j] = new SaveDataCommand((int)e.SCR[j].param_int_save,
                    (int)e.SCR[j].param_journ_save,
                    e.SCR[j].param_bool);
                // |= keeps the flag true once any command of this event has the CreateQuestPrefab
                // type.
                hasCreateQuestPrefab |= e.SCR[j].type == CommandTypes.CreateQuestPrefab;
            }

            // An event that is enabled and has not started (EXE 0) and that creates a quest prefab
            // is stored as disabled with EXE 0. An event with EXE 3 is stored unchanged.
            if (hasCreateQuestPrefab && (int)e.ENABLE == 1 && (int)e.EXE == 0)
            {
                eData.EXE = 0;
                eData.enabled = false;
            }

            eData.commands = commandsData;
            data.events.Add(eData);
        }

        return data;
    }

    /// <summary>
    /// Takes the migration path if any of the three older files exists; otherwise it loads current
    /// data, honouring each flag. On the migration path, only load_map is honoured; the other flags
    /// are ignored and everything is applied.
    /// </summary>
    public static void Load(bool load_settings, bool load_base, bool load_map, bool load_quests)
    {
        Log.Out("GLOBAL LOAD from NW! " + load_settings.ToString() + ", " + load_base.ToString() + ", " + load_map.ToString() + ", " + load_quests.ToString());

        float LoadCrdX = 0;
        float LoadCrdZ = 0;
        // nw_p1.save is not part of this check, so ConvertOldProfile reads it only when one of
        // these three files is present.
        if (File.Exists(GetPersistentFilePath("nw_save2.save")) || File.Exists(GetPersistentFilePath("nw_settings.save")) || File.Exists(GetPersistentFilePath("nw_save0.save")))
        {
            // New objects are filled by the converters, so fields that no older file supplies keep
            // the values these factory methods give.
            var profile = SingletonMonoBehaviour<SavesManager>.Instance.CreateProfile();
            var settings = SingletonMonoBehaviour<SavesManager>.Instance.CreateSettings();
            var events = new SaveDataEvents();
            LoadOldSaves(profile, settings, events);
            // Runs on all three objects even when a converter failed partway, because LoadOldSaves
            // catches each failure.
            profile.CheckValues();
            settings.CheckValues();
            events.CheckValues();
            // The profile must be installed before LoadMap, which reads the map number from
            // SavesManager.Profile; ConvertOldProfile filled that number from nw_save0.save.
            SingletonMonoBehaviour<SavesManager>.Instance.SetProfile(profile);
            SingletonMonoBehaviour<SavesManager>.Instance.SetSettings(settings);
            if (T_Core.MyShip == null)
            {
                // Random.Range with int arguments excludes the upper bound, so the second argument
                // falls between -49999998 and -1.
                T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0f, 0f, 180, true, false);
            }
            if (load_map)
            {
                LoadMap(ref LoadCrdX, ref LoadCrdZ);
            }
            AfterLoadSetup(true, true, true, true, LoadCrdX, LoadCrdZ);
            // File.Delete does not throw for a missing file, so all three names are deleted
            // whichever ones existed. After this, later Load calls take the else branch.
            File.Delete(GetPersistentFilePath("nw_save2.save"));
            File.Delete(GetPersistentFilePath("nw_settings.save"));
            File.Delete(GetPersistentFilePath("nw_save0.save"));
            // Writes the converted data in the current format directly through SavesManager,
            // bypassing Save's cooldown and its isDisabledSave checks.
            SingletonMonoBehaviour<SavesManager>.Instance.SaveSettings();
            SingletonMonoBehaviour<SavesManager>.Instance.SaveProfile();
            SingletonMonoBehaviour<SavesManager>.Instance.SaveEvents(events);
        }
        else
        {
            if (load_settings)
            {
                SingletonMonoBehaviour<SavesManager>.Instance.LoadSettings();
            }
            // Stays set until after the events load, so any Save triggered by the loads below
            // skips the profile, map and quest sections.
            isDisabledSave = true;
            if (load_base)
            {
                SingletonMonoBehaviour<SavesManager>.Instance.LoadProfile();
            }
            if (T_Core.MyShip == null)
            {
                T_Core.MySelf.InitShipAsPlayer(0, -UnityEngine.Random.Range(1, 49999999), ConfigPanel.FlagIndex, ConfigPanel.FracIndex, 0.1f, 0.1f, 180, true, false);
            }
            if (load_map)
            {
                LoadMap(ref LoadCrdX, ref LoadCrdZ);
            }
            if (load_quests)
            {
                SingletonMonoBehaviour<SavesManager>.Instance.LoadEvents();
            }
            isDisabledSave = false;
            // Argument order matches AfterLoadSetup's parameters (base, settings, quests, map),
            // which differs from this method's own order.
            AfterLoadSetup(load_base, load_settings, load_quests, load_map, LoadCrdX, LoadCrdZ);
            SavesManager.Profile.analitics.SetFullVerActionStartTime();
        }
    }

    /// <summary>
    /// The array index equals the map number that Save puts into the file name; SaveMaps reports
    /// these indices as map IDs.
    /// </summary>
    private static readonly string[] MAP_FILES = new string[]
    {
        "nw_save10.save",
        "nw_save11.save",
        "nw_save12.save",
        "nw_save13.save"
    };


    /// <summary>
    /// Missing files are ignored, because File.Delete does not throw for them.
    /// </summary>
    internal static void DeleteMapFiles()
    {
        foreach (var mapFile in MAP_FILES)
        {
            File.Delete(GetPersistentFilePath(mapFile));
        }
    }

    /// <summary>
    /// Picks the map file by the profile's current map number and chooses the format from the first
    /// int32. Above 99999 means the older text layout. Below 1 is handed to the fog-of-war system.
    /// Anything from 1 to 99999 is the layout Save writes. A missing file, or any exception while
    /// reading, leaves the ship at the default position for that map.
    /// </summary>
    public static void LoadMap(ref float LoadCrdX, ref float LoadCrdZ)
    {
        string text = "";

        text = GetPersistentFilePath("nw_save1" + SavesManager.Profile.map.currentMapNumber.ToString() + ".save");
      
        if (File.Exists(text))
        {
           
            // FileShare.None blocks any second open of this file while this handle is open.
            var n_d1fileStreamN2 = new FileStream(text, FileMode.Open, FileAccess.Read, FileShare.None);
            var n_d1dataN2 = new BinaryReader(n_d1fileStreamN2);

            int binver = 0;
            try
            {
                binver = n_d1dataN2.ReadInt32();
                if (binver > 99999)
                {
                    // The binary handle must be closed before OpenText, because the FileShare.None
                    // handle would make that second open fail.
                    n_d1dataN2.Close();
                    n_d1fileStreamN2.Close();

                    StreamReader streamReader = File.OpenText(text);



                    // The first two text lines are the X and Z coordinates; H_Core.rep_it is
                    // replaced with H_Core.rep_on in each line before it is parsed.
                    LoadCrdX = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
                    LoadCrdZ = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));

                    // Reads 16 rows of 32 values into a flat array of 16 × 32 = 512 floats; row i,
                    // column j lands at index i*32 + j, so row 1, column 0 is index 32.
                    float[] fogOfWarData = new float[512];
                    int fl_num = 0;

                    string loadedParam;
                    float prs;

                    for (int i = 0; i < 16; i++)
                    {
                        for (int j = 0; j < 32; j++)
                        {
                            prs = 1f;
                            loadedParam = streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on);
                            prs = float.Parse(loadedParam);
                            fogOfWarData[fl_num] = prs;

                            fl_num++;
                        }
                    }
                    streamReader.Close();

                    SimpleFogOfWar.FogOfWarSystem.Instance.LoadFromOldData(fogOfWarData);
                }


                else if (binver < 1)
                {

                    // The reader is passed on positioned just after the version int, together with
                    // the coordinate refs, so the fog system reads the rest of that layout itself.
                    SimpleFogOfWar.FogOfWarSystem.Instance.LoadFromSaveVersion(binver, n_d1dataN2, ref LoadCrdX, ref LoadCrdZ);
                    n_d1dataN2.Close();
                    n_d1fileStreamN2.Close();
                }
                else
                {
                    // The read order must mirror the writes in Save: X, Z, resolution, length,
                    // data. The resolution is set before the data is loaded.
                    LoadCrdX = n_d1dataN2.ReadSingle();
                    LoadCrdZ = n_d1dataN2.ReadSingle();
                    int fow_resolution = n_d1dataN2.ReadInt32();
                    int fow_length = n_d1dataN2.ReadInt32();
                    SimpleFogOfWar.FogOfWarSystem.Instance.SetResolution(fow_resolution);
                    SimpleFogOfWar.FogOfWarSystem.Instance.LoadPersistentData(ReadBytesFromBinaryReader(n_d1dataN2, fow_length));
                    n_d1dataN2.Close();
                    n_d1fileStreamN2.Close();

                }
            }
            catch (Exception)
            {
                // Any parse or read failure falls back to the map's default start. The Vector2's y
                // component is used as the world Z coordinate.
                Vector2 st_crd = H_Core.GetDefaultShipPosition(SavesManager.Profile.map.currentMapNumber);
                LoadCrdX = st_crd.x;
                LoadCrdZ = st_crd.y;
                n_d1dataN2.Close();
                n_d1fileStreamN2.Close();
            }
        }

        else
        {
            Vector2 st_crd = H_Core.GetDefaultShipPosition(SavesManager.Profile.map.currentMapNumber);
            LoadCrdX = st_crd.x;
            LoadCrdZ = st_crd.y;
        }
    }

    /// <summary>
    /// Keeps calling ReadBytes until count bytes arrive or a call returns none at the end of the
    /// stream. The buffer is always count long; for example, a count of 100 with 60 bytes left
    /// gives 60 real bytes and 40 trailing zero bytes. A negative count throws at the allocation,
    /// and LoadMap's catch handles that.
    /// </summary>
    private static byte[] ReadBytesFromBinaryReader(BinaryReader binary, int count)
    {
        byte[] buffer = new byte[count];
        int bytesRead = 0;
        while (bytesRead < count)
        {
            var read = binary.ReadBytes(count - bytesRead);
            if (read.Length == 0)
                break;
            Array.Copy(read, 0, buffer, bytesRead, read.Length);
            bytesRead += read.Length;
        }
        return buffer;
    }

    /// <summary>
    /// Packs each existing map file as a Base64 string for cloud data. The two lists stay parallel
    /// because both entries are added only after a read succeeds. If only nw_save10 and nw_save12
    /// exist, maps holds two strings and mapsIDs is [0, 2].
    /// </summary>
    public static void SaveMaps(CloudDataContainer data)
    {
        var mapsData = new List<string>(4);
        var mapIDs = new List<int>(4);

        for (int i = 0; i < MAP_FILES.Length; i++)
        {
            var filePath = GetPersistentFilePath(MAP_FILES[i]);
            string data64 = string.Empty;
            if (File.Exists(filePath))
            {
                try
                {
                    using (System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open))
                    {
                        using (BinaryReader br = new BinaryReader(fs))
                        {
                            // Reads the whole file in one call; Convert.ToInt32 throws for files
                            // over int range, and the catch below logs that and skips the file.
                            var datab = br.ReadBytes(Convert.ToInt32(fs.Length));
                            mapsData.Add(Convert.ToBase64String(datab));
                            mapIDs.Add(i);
                        }
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }

        data.maps = mapsData.ToArray();
        data.mapsIDs = mapIDs.ToArray();
    }


    /// <summary>
    /// OnAfterLoad runs only when settings, base or quests were loaded. The map section then places
    /// the ship, and the XP reduction runs regardless of the flags.
    /// </summary>
    public static void AfterLoadSetup(bool load_base, bool load_settings, bool load_quests, bool load_map, float LoadCrdX, float LoadCrdZ)
    {
        if (load_settings || load_base || load_quests)
        {
            OnAfterLoad(load_base, load_settings, load_quests);
        }

        if (load_map)
        {
            // With decreaseXPonStart set, the loaded coordinates are replaced by fixed values
            // before the ship is placed.
            if (H_Core.decreaseXPonStart)
            {
                LoadCrdX = 0.13f;
                LoadCrdZ = 0.13f;
            }

            var vector = new Vector3(LoadCrdX, 0.0f, LoadCrdZ);
            
            // The same position goes to the ship marker's transform, to the virtual ship point
            // that Save writes out, and to the selection marker.
            NewGlobalMap.singletone.ShipPoint.position = vector;
            NewGlobalMap.singletone.ShipPointVirtual = vector = vector;
            NewGlobalMap.singletone.MySelection.position = vector;
        }

        if (H_Core.decreaseXPonStart)
        {
            // Removes as many XP points as the profile holds of the XP item; a count of 250 gives
            // ChangeXpPoints(-250, false). The flag is then cleared so that this happens once.
            var xp_redcucer = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex);
            SavesManager.Profile.ChangeXpPoints(-xp_redcucer, false);
            H_Core.decreaseXPonStart = false;
        }
    }

    /// <summary>
    /// Applies the loaded data to UI, audio, camera and quest state. The ship HP and name steps at
    /// the end run on every call; they need T_Core.MyShip, which Load creates beforehand when it is
    /// missing.
    /// </summary>
    private static void OnAfterLoad(bool load_base, bool load_settings, bool load_quests)
    {
        if (load_base)
        {
            NewControlling.singletone.UpdateMoraleUI();
            NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();
            Journal.singletone.Recalc_Reputation();
            NewControlling.singletone.ChangeMorale(0, 0, 0);
            Explore.Singletone.ExitBoarding(false, true);
        }

        if (load_settings)
        {
            QualitySettings.antiAliasing = SingletonMonoBehaviour<SavesManager>.Instance.Settings.antiAliasing;
            H_Localization.LoadLanguages();
            H_Localization.SetLang(SingletonMonoBehaviour<SavesManager>.Instance.Settings.language);
            H_camera.Stereo3D = SingletonMonoBehaviour<SavesManager>.Instance.Settings.TV3DRender;
            H_camera.Stereo3D_eyeDst = SingletonMonoBehaviour<SavesManager>.Instance.Settings.eyeDistance;
            H_camera.Stereo3D_depth = SingletonMonoBehaviour<SavesManager>.Instance.Settings.addDepth;
            H_camera.Stereo3D_splitVertical = SingletonMonoBehaviour<SavesManager>.Instance.Settings.TV3DRender;
            if (H_camera.CurCamera != null)
            {
                H_camera.CurCamera.ResetStereo3D();
            }
            H_Settings.singletone.SetGlobalVolumeGame(SingletonMonoBehaviour<SavesManager>.Instance.Settings.soundVolume);
            H_Settings.singletone.SetGlobalVolumeMusic(SingletonMonoBehaviour<SavesManager>.Instance.Settings.musicVolume);
        }

        if (load_quests)
        {
            SaveDataProfile profile = SavesManager.Profile;
            // Each DLC flag is ORed between the profile and H_Core and written back to both, so a
            // true on either side survives: profile false with core true makes both true. The
            // quest activation check runs after all three are merged.
            bool flag = SavesManager.Profile.dlcLanding || H_Core.DLC_LANDING;
            H_Core.DLC_LANDING = flag;
            profile.dlcLanding = flag;
            SaveDataProfile profile1 = SavesManager.Profile;
            bool dlcChine = SavesManager.Profile.dlcChine || H_Core.DLC_CHINE;
            H_Core.DLC_CHINE = dlcChine;
            profile1.dlcChine = dlcChine;
            SaveDataProfile profile2 = SavesManager.Profile;
            bool dlcTown = SavesManager.Profile.dlcTown || H_Core.DLC_TOWN;
            H_Core.DLC_TOWN = dlcTown;
            profile2.dlcTown = dlcTown;
            H_Core.CheckQuestsActivation();
        }

        // The recount runs once per profile, because RecountAllCompletedLegends sets
        // isLegendsFixed.
        if (!SavesManager.Profile.isLegendsFixed)
            RecountAllCompletedLegends();

        // CaseIndex is one-based against the HP arrays: CaseIndex 1 reads element 0.
        T_Core.MyShip.case_HP = SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1];
        T_Core.MyShip.parus_HP = SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1];
        ConfigPanel.CalculateShipParametrs(true, true);
        // A player name shorter than 3 characters, outside main gameplay, swaps the menu for the
        // profile screen with an empty name field.
        if (SavesManager.Profile.playerName.Length < 3 && !H_Core.Main_Gameplay)
        {
            H_Menu.singletone.Menu.SetActive(false);
            H_Menu.singletone.Profile.SetActive(true);
            H_profile.singletone.PlayerName.text = "";
        }
        H_profile.SENDPlayerName = H_Localization.AntiBlackword(SavesManager.Profile.playerName);
        H_UI_Resizer.singletone.CallFixedUpdate();
        SavesManager.Profile.RefreshPiastresView();
        ConfigPanel.Singleton.RefreshXpPointsView();
        // The cast truncates the map time, so 13.7 is shown as "13:00".
        int num = (int)SavesManager.Profile.map.time;
        NewGlobalMap.singletone.Timer.text = num.ToString("0") + ":00";
    }

    /// <summary>
    /// Each converter runs in its own try block, so a failure in one is logged and the others still
    /// run. Values read before the failure stay in the objects.
    /// </summary>
    public static void LoadOldSaves(SaveDataProfile profile, SaveDataSettings settings, SaveDataEvents events)
    {
        try
        {
            ConvertOldSettings(profile, settings);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }

        try
        {
            ConvertOldProfile(profile);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }

        try
        {
            ConvertOldEvents(events);
        }
        catch (System.Exception e)
        {
            Debug.LogError(e);
        }

    }
    /// <summary>
    /// Reads nw_save2.save line by line and walks NewEventsList in order, assuming the file lists
    /// events in that same order. It writes the values into the live events and also builds
    /// SaveDataEvent records for them.
    /// </summary>
    private static void ConvertOldEvents(SaveDataEvents events)
    {
        //Ивенты
        if (!File.Exists(GetPersistentFilePath("nw_save2.save")))
        {
            return;
        }
        //FOR OLD SAVES
        var StringsARR = new List<string>(3000);
        var reader = System.IO.File.OpenText(GetPersistentFilePath("nw_save2.save"));
        while (!reader.EndOfStream)
        {
            StringsARR.Add(reader.ReadLine());
        }
        reader.Close();


        // Resets the shared cursor, because the settings conversion advanced it through its own
        // list.
        saveIndex = 0;


        // Tracks whether the file contains a ShowOnMap line after each NewQwestInJournal line. It
        // is detected from the first event and switched off for good when that line does not parse
        // as a bool.
        bool converted = true;
        int_z save = (int_z)0;

        SaveDataEvent eData;
        SaveDataCommand[] commandsData;

        foreach (var E in Events.Singletone.NewEventsList)
        {
            E.EXE = (int_z)save.LoadOldSave(StringsARR, ref saveIndex);
            // The check comes after EXE is read, so when the data runs out the current event keeps
            // that EXE but gets no record, and later events are left untouched.
            if (saveIndex >= StringsARR.Count)
            {
                Debug.Log("NO DATA FOR THIS QWEST YET!");
                break;
            }
            E.debug_EXE = E.EXE.Get();
            E.ENABLE = (int_z)save.LoadOldSave(StringsARR, ref saveIndex);
            E.DaysTo_Block = (int_z)save.LoadOldSave(StringsARR, ref saveIndex);
            E.DaysTo_Unblock = (int_z)save.LoadOldSave(StringsARR, ref saveIndex);
            E.NewQwestInJournal = System.Convert.ToBoolean(GetDataFromStringArr(StringsARR));
            
            //If new parameter showOnQuestsMap was added
            if (converted)
            {
                bool newParameter = false;
                if (bool.TryParse(GetDataFromStringArr(StringsARR), out newParameter))
                {
                    E.ShowOnMap = newParameter;
                }
                //just backward compatiable to old saves
                else
                {
                    converted = false;
                    // Steps back one line so that the value that failed the bool parse is read
                    // again as the next field. If that line holds 3, it is consumed as the command
                    // value that follows.
                    saveIndex--;
                }
            }

            eData = new SaveDataEvent(E.ID,
                (int)E.ENABLE == 1,
                (int)E.EXE,
                (int)E.DaysTo_Block,
                (int)E.DaysTo_Unblock,
                E.NewQwestInJournal,
                E.ShowOnMap);
            commandsData = new SaveDataCommand[E.SCR.Count];
            for (var i = 0; i < E.SCR.Count; i++)
            {
                if (E.SCR[i].visualComponent != null)
                {
                    // Commands past the current step lose their visual: with EXE 2, the components
                    // of commands 3 and later are deactivated.
                    if (i > E.EXE.Get())
                    {
                        E.SCR[i].visualComponent.SetActive(false);
                    }
                }

                // A field that currently holds -1 consumes no line and stays -1; the file is
                // expected to have a line only for fields that are not -1.
                if ((int)E.SCR[i].param_int_save != -1)
                {
                    E.SCR[i].param_int_save = (int_z)save.LoadOldSave(StringsARR, ref saveIndex);
                }
                if ((int)E.SCR[i].param_journ_save != -1)
                {
                    E.SCR[i].param_journ_save = (int_z)save.LoadOldSave(StringsARR, ref saveIndex);
                }
                if (E.SCR[i].param_bool.Count > 0)
                {
                    // Each bool entry of the command consumes one line, in list order.
                    for (int j = 0; j < E.SCR[i].param_bool.Count; j++)
                    {
                        E.SCR[i].param_bool[j] = System.Convert.ToBoolean(GetDataFromStringArr(StringsARR));
                    }
                }

                commandsData[i] = new SaveDataCommand((int)E.SCR[i].param_int_save,
                    (int)E.SCR[i].param_journ_save,
                    E.SCR[i].param_bool);
            }
            eData.commands = commandsData;

            events.events.Add(eData);
        }
    }

    /// <summary>
    /// Reads nw_settings.save in a fixed line order; any parse error throws to LoadOldSaves,
    /// leaving later fields at their defaults. The lines that follow the fixed block are classified
    /// by their count, which decides the sections that are read.
    /// </summary>
    private static void ConvertOldSettings(SaveDataProfile profile, SaveDataSettings settings)
    {
        //SETTINGS
        if (!File.Exists(GetPersistentFilePath("nw_settings.save")))
        {
            return;
        }
        StreamReader streamReader;
        streamReader = System.IO.File.OpenText(GetPersistentFilePath("nw_settings.save"));
        profile.playerName = streamReader.ReadLine();
        settings.language = (GameLanguage)int.Parse(streamReader.ReadLine());
        settings.mainCameraSensitivity = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.cinematicCameraDuration = int.Parse(streamReader.ReadLine());
        settings.lockCursorInWindow = bool.Parse(streamReader.ReadLine());
        settings.mapTimeSpeed = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.musicVolume = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.soundVolume = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.autoshoot = bool.Parse(streamReader.ReadLine());
        settings.cameraFollow = bool.Parse(streamReader.ReadLine());
        settings.clickToSwim = bool.Parse(streamReader.ReadLine());
        settings.difficulty = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.invertedX = bool.Parse(streamReader.ReadLine());
        settings.invertedY = bool.Parse(streamReader.ReadLine());
        settings.invertedZoom = bool.Parse(streamReader.ReadLine());
        settings.touchControls = bool.Parse(streamReader.ReadLine());
        // Parsed and discarded to keep the following lines aligned; a line that is not a bool
        // still throws.
        bool.Parse(streamReader.ReadLine());
        settings.GraphicsQuality = int.Parse(streamReader.ReadLine());
        settings.UISize = int.Parse(streamReader.ReadLine());
        settings.wheelEnabled = bool.Parse(streamReader.ReadLine());
        profile.tutorialAsked = bool.Parse(streamReader.ReadLine());
        bool.Parse(streamReader.ReadLine());
        for (int i = 0; i < 40; i++)
        {
            settings.keys[i] = (KeyCode)int.Parse(streamReader.ReadLine());
        }
        settings.TV3DRender = bool.Parse(streamReader.ReadLine());
        settings.eyeDistance = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.addDepth = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        settings.antiAliasing = int.Parse(streamReader.ReadLine());
        // Antialiasing is applied to Unity's quality settings right away as well as stored.
        QualitySettings.antiAliasing = settings.antiAliasing;
        settings.networkAutofind = bool.Parse(streamReader.ReadLine());
        settings.networkOpenGame = bool.Parse(streamReader.ReadLine());
        settings.networkAllAlly = bool.Parse(streamReader.ReadLine());
        settings.networkRegion = int.Parse(streamReader.ReadLine());
        var QuestinableData = new List<string>();
        while (!streamReader.EndOfStream)
        {
            QuestinableData.Add(streamReader.ReadLine());
        }
        streamReader.Close();
        if (QuestinableData.Count == 0)
        {
            return;
        }
        bool ShipAndParts = false;
        bool NotTutorial = false;
        bool NewData = true;
        bool Huge = false;

        Debug.Log("questinableData.Count=" + QuestinableData.Count);
        // Counts are checked in order: 31 means Huge; 73 means NotTutorial plus ShipAndParts; any
        // other count above 30, or exactly 10, means ShipAndParts; every other count leaves
        // NewData. For example, 26 lines read as NewData.
        if (QuestinableData.Count == 31)
        {
            Huge = true;
        }
        else if (QuestinableData.Count == 73)
        {
            NotTutorial = true;
            ShipAndParts = true;
            NewData = false;
        }
        else if (QuestinableData.Count > 30 || QuestinableData.Count == 10)
        {
            ShipAndParts = true;
            NewData = false;
        }
        //FOR OLD SAVES
        saveIndex = 0;

        // Any ShipAndParts layout marks the tutorial as finished.
        if (ShipAndParts)
        {
            profile.tutorialFinished = true;
        }

        if (NewData)
        {
            // Each NewData value is read only if lines remain: lightnings, 24 gamepad entries,
            // then shadowsOnLand.
            if (saveIndex < QuestinableData.Count)
            {
                settings.lightnings = bool.Parse(GetDataFromStringArr(QuestinableData));
            }


            for (int j = 0; j < 24; j++)
            {
                if (saveIndex < QuestinableData.Count)
                {
                    settings.gamepadMap[j] = int.Parse(GetDataFromStringArr(QuestinableData));
                }

            }
            if (saveIndex < QuestinableData.Count)
            {
                settings.shadowsOnLand = bool.Parse(GetDataFromStringArr(QuestinableData));
            }
        }
        if (ShipAndParts || Huge)
        {
            // When no line is left, GetDataFromStringArr returns an empty string, TryParse fails
            // and the time resets to zero.
            if (!TimeSpan.TryParse(GetDataFromStringArr(QuestinableData), out settings.timeInGame))
            {
                settings.timeInGame = TimeSpan.Zero;
            }
        }

        //ALL UPGRADES
        int_z save = (int_z)0;
        // Reads purchases, analytics and ad counters in a fixed order, each only while lines
        // remain. The two float lines in the middle are parsed and discarded to keep alignment.
        if (NotTutorial)
        {
            if (saveIndex < QuestinableData.Count)
            {
                profile.purchases.mapsPurchased = (int_z)save.LoadOldSave(QuestinableData, ref saveIndex);
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.purchases.shipsPurchased = (int_z)save.LoadOldSave(QuestinableData, ref saveIndex);
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.purchases.legendsPurchased = (int_z)save.LoadOldSave(QuestinableData, ref saveIndex);
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.purchases.fullVersionPurchased = (int_z)save.LoadOldSave(QuestinableData, ref saveIndex);
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.purchases.noAdsPurchased = (int_z)save.LoadOldSave(QuestinableData, ref saveIndex);
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.purchases.wasGoldPurchased = 1 == save.LoadOldSave(QuestinableData, ref saveIndex);
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.analitics.battlesLost = int.Parse(GetDataFromStringArr(QuestinableData));
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.analitics.battlesStarted = int.Parse(GetDataFromStringArr(QuestinableData));
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.analitics.artefactsCount = int.Parse(GetDataFromStringArr(QuestinableData));
            }
            if (saveIndex < QuestinableData.Count)
            {
                float.Parse(GetDataFromStringArr(QuestinableData));
            }
            if (saveIndex < QuestinableData.Count)
            {
                float.Parse(GetDataFromStringArr(QuestinableData));
            }
            float pSum = 0;
            // There is no cursor check here: an empty result fails TryParse and purchaseSum keeps
            // its earlier value.
            if (float.TryParse(GetDataFromStringArr(QuestinableData), out pSum))
            {
                profile.analitics.purchaseSum = pSum;
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.analitics.resetsMade = int.Parse(GetDataFromStringArr(QuestinableData));
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.analitics.sessionNumber = int.Parse(GetDataFromStringArr(QuestinableData));
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.analitics.timesPurchased = int.Parse(GetDataFromStringArr(QuestinableData));
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.advertisements.wasInShop = bool.Parse(GetDataFromStringArr(QuestinableData));
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.advertisements.messagesHealLeft = int.Parse(GetDataFromStringArr(QuestinableData));
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.advertisements.messagesPercLeft = int.Parse(GetDataFromStringArr(QuestinableData));
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.advertisements.messagesSpeedUpLeft = int.Parse(GetDataFromStringArr(QuestinableData));
            }
        }
        if (NewData)
        {
            // Key bindings 40 to 43 follow the first 40 read from the fixed block.
            for (int j = 40; j < 44; j++)
            {
                if (saveIndex < QuestinableData.Count)
                {
                    settings.keys[j] = (KeyCode)int.Parse(GetDataFromStringArr(QuestinableData));
                }
            }
        }
    }
    /// <summary>
    /// Returns the line at the shared cursor and advances it. Past the end it returns an empty
    /// string without advancing, which int.Parse and bool.Parse reject, so most callers check the
    /// cursor first.
    /// </summary>
    static string GetDataFromStringArr(List<string> stringArr)
    {
        if (saveIndex >= stringArr.Count) return "";

        string resulted_string = stringArr[saveIndex];
        saveIndex++;
        return resulted_string;
    }

    /// <summary>
    /// First scans nw_p1.save for a line equal to the literal marker; each match unlocks the DLC
    /// purchase, sets both DLC flags and re-checks quest activation. Then it reads nw_save0.save in
    /// a fixed line order, where any parse error throws to LoadOldSaves.
    /// </summary>
    private static void ConvertOldProfile(SaveDataProfile profile)
    {
        //LANDING and CHINA
        string path = GetPersistentFilePath("nw_p1.save");
        if (File.Exists(path))
        {
            using (StreamReader streamReader0 = new StreamReader(path))
            {
                while (streamReader0.Peek() != -1)
                {
                    var str = streamReader0.ReadLine();
                    if (str == "chptd1")
                    {
                        profile.purchases.dlc_unlock = (int_z)1;
                        H_Core.DLC_LANDING = (H_Core.DLC_CHINE = true);
                        H_Core.CheckQuestsActivation();
                    }
                }
            }
        }

        if (!File.Exists(GetPersistentFilePath("nw_save0.save")))
        {
            return;
        }
        StreamReader streamReader = System.IO.File.OpenText(GetPersistentFilePath("nw_save0.save"));
        int_z save = (int_z)0;

        // Set for any existing nw_save0.save, before anything is parsed.
        profile.tutorialFinished = true;
        profile.respawnPosX = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        profile.respawnPosY = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        profile.respawnMap = int.Parse(streamReader.ReadLine());
        profile.skills.repairValue = (int_z)save.LoadOldSave(streamReader);
        profile.skills.repairLimit = (int_z)save.LoadOldSave(streamReader);
        profile.skills.healChance = (int_z)save.LoadOldSave(streamReader);
        profile.skills.healAuto = (int_z)save.LoadOldSave(streamReader);
        profile.skills.shootDistance = (int_z)save.LoadOldSave(streamReader);
        profile.skills.shootPrecision = (int_z)save.LoadOldSave(streamReader);
        profile.skills.artefactEnergy = (int_z)save.LoadOldSave(streamReader);
        profile.skills.artefactPower = (int_z)save.LoadOldSave(streamReader);
        profile.skills.sailsManeurity = (int_z)save.LoadOldSave(streamReader);
        profile.skills.sailsSpeed = (int_z)save.LoadOldSave(streamReader);
        profile.skills.abordageDefence = (int_z)save.LoadOldSave(streamReader);
        profile.skills.abordageDamage = (int_z)save.LoadOldSave(streamReader);
        profile.currentArtefactPower = int.Parse(streamReader.ReadLine());
        profile.lastVisitedTown = streamReader.ReadLine();
        for (int i = 0; i < 10; i++)
        {
            profile.trophyCounter[i] = (int_z)save.LoadOldSave(streamReader);
        }
        profile.map.year = (int_z)save.LoadOldSave(streamReader);
        profile.map.month = (int_z)save.LoadOldSave(streamReader);
        profile.map.day = (int_z)save.LoadOldSave(streamReader);
        profile.depositAmount = (int_z)save.LoadOldSave(streamReader);
        profile.map.time = float.Parse(streamReader.ReadLine().Replace(H_Core.rep_it, H_Core.rep_on));
        profile.map.currentMapNumber = int.Parse(streamReader.ReadLine());
        // Read and discarded to keep the following lines aligned.
        save.LoadOldSave(streamReader);
        profile.piastresAmount = (int_z)save.LoadOldSave(streamReader);
        // Case HP and sails HP alternate per ship for ships 0 to 9; ships 10 to 19 come later in
        // the NewData section.
        for (int i = 0; i < 10; i++)
        {
            profile.shipCaseHP[i] = (int_z)save.LoadOldSave(streamReader);
            profile.shipSailsHP[i] = (int_z)save.LoadOldSave(streamReader);
        }
        profile.statistics.HAWK_far_shoot = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.RAM_hits = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.SPIDER_knipp_canonb = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.SNAKE_pois_canonb = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.distancePassed = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.questsDone = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.legendsDone = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.totalGold = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.totalTrade = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.canonballsShoot = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.canonballsMiss = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.kills = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.lose = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.abordagesTotal = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.abordagesFailed = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.timesEscaped = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.towersDestroyed = (int_z)save.LoadOldSave(streamReader);
        profile.statistics.monstersKilled = (int_z)save.LoadOldSave(streamReader);
        for (int i = 0; i < 30; i++)
        {
            profile.achievements.achievementValues[i] = (int_z)save.LoadOldSave(streamReader);
            if (i == 28)
            {
                // Morale is derived from achievement value 28: a value of 30 gives morale 70.
                profile.morale = 100 - (int)profile.achievements.achievementValues[i];
            }
        }
        for (int i = 0; i < 9; i++)
        {
            profile.fractions.fractionToPlayer[i] = (int_z)save.LoadOldSave(streamReader);
        }
        // Every slot is marked as bought first. An extra bool line exists only for slots whose
        // perk link equals their own index and that are not officer slots, so the expected file
        // layout depends on the current ConfigPanel slot setup.
        for (int i = 0; i < 64; i++)
        {
            profile.allSlotsEqIndx[i] = (int_z)save.LoadOldSave(streamReader);
            ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = true;
            if (ConfigPanel.Singleton.AllSlots_New[i].MyPerkLink_1 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber || ConfigPanel.Singleton.AllSlots_New[i].MyPerkLink_2 == ConfigPanel.Singleton.AllSlots_New[i].Auto_InedxNumber)
            {
                if (ConfigPanel.Singleton.AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Abordage && ConfigPanel.Singleton.AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Canon && ConfigPanel.Singleton.AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Parus)
                {
                    ConfigPanel.Singleton.AllSlots_New[i].BuyedPerkSlot = bool.Parse(streamReader.ReadLine());
                }
            }
        }
        // Three lines per item over 1200 items, 3600 lines in total.
        for (int i = 0; i < 1200; i++)
        {
            profile.itemCount[i] = (int_z)save.LoadOldSave(streamReader);
            profile.itemProduct[i] = (int_z)save.LoadOldSave(streamReader);
            profile.itemWhere[i] = (int_z)save.LoadOldSave(streamReader);
        }
        var QuestinableData = new List<string>(321);
        while (!streamReader.EndOfStream)
        {
            QuestinableData.Add(streamReader.ReadLine());
        }
        streamReader.Close();
        if (QuestinableData.Count == 0)
        {
            return;
        }
        bool Huge = false;
        bool NotTutorial = false;
        bool NewData = true;
        // 321 lines mean NewData, 3 mean NotTutorial, and any other count of at least 10 means
        // Huge. Counts from 1 to 9 other than 3 keep the default NewData, so 5 lines read as
        // NewData.
        if (QuestinableData.Count == 321)
        {
            NewData = true;
        }
        else if (QuestinableData.Count == 3)
        {
            NotTutorial = true;
            NewData = false;
        }

        else if (QuestinableData.Count >= 10)
        {
            Huge = true;
            NewData = false;
        }
        //FOR OLD SAVES
        saveIndex = 0;

        // teamPay is the first line in every layout.
        if (saveIndex < QuestinableData.Count)
        {
            profile.teamPay = int.Parse(GetDataFromStringArr(QuestinableData));
        }
        if (Huge || NotTutorial)
        {
            if (saveIndex < QuestinableData.Count)
            {
                profile.analitics.mainGameplayTime = float.Parse(GetDataFromStringArr(QuestinableData));
            }

            // When the PlayerPrefs key exists it is read and deleted and no file line is consumed;
            // otherwise one file line is parsed and discarded in its place.
            if (PlayerPrefs.HasKey("RateMeDialog.TimeToShow"))
            {
                PlayerPrefs.GetFloat("RateMeDialog.TimeToShow", 1800);
                PlayerPrefs.DeleteKey("RateMeDialog.TimeToShow");
            }
            else
            {

                if (saveIndex < QuestinableData.Count)
                {
                    float.Parse(GetDataFromStringArr(QuestinableData));
                }
            }
        }
        if (NewData)
        {
            for (int i = 0; i < 20; i++)
            {
                if (saveIndex < QuestinableData.Count)
                {
                    profile.totemBuffs[i] = (int_z)save.LoadOldSave(QuestinableData, ref saveIndex);
                }
            }
            if (saveIndex < QuestinableData.Count)
            {
                profile.shipCaseHP[10] = (int_z)save.LoadOldSave(QuestinableData, ref saveIndex);
            }

            // A zero here, whether read or left unread, becomes 10000.
            if ((int)profile.shipCaseHP[10] == 0)
            {
                profile.shipCaseHP[10] = (int_z)10000;
            }

            // Ships 11 to 19 follow as case/sails pairs, continuing the per-ship HP arrays.
            for (int i = 11; i < 20; i++)
            {
                if (saveIndex < QuestinableData.Count)
                {
                    profile.shipCaseHP[i] = (int_z)save.LoadOldSave(QuestinableData, ref saveIndex);
                }
                if (saveIndex < QuestinableData.Count)
                {
                    profile.shipSailsHP[i] = (int_z)save.LoadOldSave(QuestinableData, ref saveIndex);
                }
            }
        }
    }

    /// <summary>
    /// Recounts legendsDone from scratch: a legend event counts when it is disabled and its EXE has
    /// reached the last command. A legend with 5 commands, EXE 4 and ENABLE 0 counts; with EXE 3 it
    /// does not.
    /// </summary>
    private static void RecountAllCompletedLegends()
    {
        SavesManager.Statictics.legendsDone = (int_z)0;
        foreach (var ev in Events.Singletone.NewEventsList)
        {
            if (ev.IS_LEGEND)
            {
                if (ev.EXE.Get() >= ev.SCR.Count - 1 && (int)ev.ENABLE == 0)
                {
                    SavesManager.Statictics.legendsDone += 1;
                }
            }
        }
        SavesManager.Profile.isLegendsFixed = true;
    }

    /// <summary>
    /// Raised by Load while it loads the profile, map and events; Save checks it before writing
    /// those sections.
    /// </summary>
    public static bool isDisabledSave = false;
    public static bool isDisabledSavePreviewQuest = false;
    public static bool HaveSaves = false;
    public static bool HaveGogSaves;

    public static void PROCREATE_FILES(bool ResetSaves = false)
    {
    }

    /// <summary>
    /// Null until SaveDirectory is first read; it then holds the full folder path for the rest of
    /// the session.
    /// </summary>
    static string saveDirectory = null;
    /// <summary>
    /// Subfolder name used when no user is signed in.
    /// </summary>
    static string defPathForSaves = "default";

    /// <summary>
    /// Read cursor shared by GetDataFromStringArr and the LoadOldSave calls that take it by ref;
    /// each converter resets it before reading a new line list.
    /// </summary>
    static int saveIndex = 0; 
}
