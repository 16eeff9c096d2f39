/*
 * Builds a location from a whitespace-separated text asset under Resources/Locations. A container
 * is instantiated at the origin, and one running index i reads spawn records, then object records,
 * strictly in order. Each object comes from prefabNames and is parented to the container. Only
 * after everything is parented is the container rotated and moved to its map position, so all
 * children, including the player spawn, are carried along. Some object numbers consume an extra
 * token, so the reader and the file must agree exactly or every later field shifts.
 */
using System;
using System.IO;
using UnityEngine;

public class Loot
{
    public string ID;
    /// <summary>
    /// The arrays start empty rather than null, so reading Length is valid before any data is
    /// assigned.
    /// </summary>
    public int[] TowarIndex = new int[0];
    public int[] TowarMin = new int[0];
    public int[] TowarMax = new int[0];
    public int[] TowarChance = new int[0];
};

public class Location_Load : SingletonMonoBehaviour<Location_Load>
{
    public Transform PlayerSpawn;
    public GameObject NPC_night = null;
    public GameObject Loca_Holder = null;
    public string[] prefabNames;
    /// <summary>
    /// Holds the extra token of the last object numbered 55, 87 or 88 that LOAD read; each such
    /// object overwrites it.
    /// </summary>
    public static string ReconfigCreatures = "";



    protected override void Awake()
    {
        base.Awake();
        LoadResources();
    }
    public void LoadResources()
    {
    }

    public void UnloadResources()
    {
        // Asks Unity to free loaded assets that nothing references any more, which runs
        // asynchronously.
        Resources.UnloadUnusedAssets();
    }

    public GameObject LoadPrefab(int index)
    {
        // The index is an object number from a location file, and the path resolves to
        // LocationsPrefabs/name inside a Resources folder; a missing asset is logged and null is
        // returned.
        GameObject prefab = Resources.Load<GameObject>(Path.Combine("LocationsPrefabs", prefabNames[index]));
        if (prefab == null)
        {
            Debug.LogError($"Not found location prefab: " + prefabNames[index]);
        }
        return prefab;
    }

    /// <summary>
    /// SETPLAYERSPOUN moves PlayerSpawn to the first spawn record, and INIT_AS_QUEST flags
    /// ship-type objects as quest ones; the placed container is returned.
    /// </summary>
    public GameObject LOAD(string filename, Vector3 CoordOnMap, float LocRotation, bool SETPLAYERSPOUN = false, bool INIT_AS_QUEST = false)
    {
        GameObject Loca = null; // Инстанс локации

        // Stays true for the whole build and is reset just before returning.
        T_Core.LocaLoad = true;
        string[] data = (Resources.Load("Locations/" + filename) as TextAsset).text.Split(new char[] { ' ', '\t', '\n' });

        if (0 != data.Length)
        {
            bool TimeForSpawnPirats = false; // Есть спаун пиратов
            Loca = UnityEngine.Object.Instantiate(Loca_Holder, Vector3.zero, H_math.ZeroAngle);
            int i = 0;
            // There are seven spawn records of six tokens each: x, y, z, an unused token, y
            // rotation, and another unused token. For example, record 0 spans data[0..5] and the
            // object count sits at data[42]. Only record 0 is applied, and only when
            // SETPLAYERSPOUN is set.
            for (int o = 0; o < 7; o++)
            {
                Vector3 GalleonCoord;
                GalleonCoord.x = float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)); i++;
                GalleonCoord.y = float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)); i++;
                GalleonCoord.z = float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)); i++; i++;
                if (SETPLAYERSPOUN && o == 0)
                    PlayerSpawn.rotation = Quaternion.Euler(0, float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)), 0);
                i++; i++;
                if (SETPLAYERSPOUN && o == 0) PlayerSpawn.position = GalleonCoord;
                if (SETPLAYERSPOUN && o == 0) PlayerSpawn.parent = Loca.transform;
            }; // PlayerSpawn

            // Each object record has ten tokens: number, position (3), Euler rotation (3) and
            // scale (3). Numbers 82, 55, 87, 88, 100 and 101 are followed by one extra token.
            int ObjectCount = int.Parse(data[i]); i++;
            for (int o = 0; o < ObjectCount; o++)
            {
                int number = int.Parse(data[i]); i++;

                Vector3 coord = new Vector3(float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)), float.Parse(data[i + 1].Replace(H_Core.rep_it, H_Core.rep_on)), float.Parse(data[i + 2].Replace(H_Core.rep_it, H_Core.rep_on)));
                i += 3;

                float rot_x = float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)); i++;
                float rot_y = float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)); i++;
                float rot_z = float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)); i++;
                Quaternion rotation = Quaternion.Euler(rot_x, rot_y, rot_z);
                // These numbers are pushed past the end of prefabNames, so the test below skips
                // them and no extra token is read. Outside tournament spectating there is a
                // one-in-four chance of setting ColossusAttack.AttackCount to 2, 3 or 4, since the
                // int Range excludes its upper bound.
                if (number == 78 || number == 79 || number == 80) // Спаун пиратов
                {
                    if (!H_Network.TournamentSpectator)
                    {
                        if (UnityEngine.Random.value > 0.75f) ColossusAttack.AttackCount = UnityEngine.Random.Range(2, 5);
                    };
                    number = prefabNames.Length + 100;
                };

                Vector3 scale = new Vector3(float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)), float.Parse(data[i + 1].Replace(H_Core.rep_it, H_Core.rep_on)), float.Parse(data[i + 2].Replace(H_Core.rep_it, H_Core.rep_on)));
                i += 3;

                // Numbers at or beyond prefabNames.Length produce nothing, and their ten tokens
                // are already consumed.
                if (number < prefabNames.Length)
                {
                    if (number == 82) // spun loot
                    {
                        // The loot spec is a single token that uses '^' as its separator; the '^'
                        // is turned back into spaces and the result is split into fields.
                        string _loot = data[i].Replace('^', ' ');
                        i++;

                        string[] Loot;
                        Loot = _loot.Split(new char[] { ' ', '\t' });

                        if (NewGlobalMap.AllowSpounLoot)
                        {
                            // Chest fields are [1] minimum, [2] maximum and [3] percent chance.
                            // Random.Range(0, 100) < chance passes, for chance 30, on the values
                            // 0..29. The amount runs from min up to max minus one. Item index -1
                            // or -2 marks the chest kind.
                            if (Loot[0] == "Сундук_Пиастры")
                            {
                                if (UnityEngine.Random.Range(0, 100) < int.Parse(Loot[3]))
                                    T_Core.MySelf.Put_PickUp(coord, -1, UnityEngine.Random.Range(int.Parse(Loot[1].Replace(H_Core.rep_it, H_Core.rep_on)), int.Parse(Loot[2].Replace(H_Core.rep_it, H_Core.rep_on))), false, Loca.transform);
                            }
                            else
                            if (Loot[0] == "Сундук_Золото")
                            {
                                if (UnityEngine.Random.Range(0, 100) < int.Parse(Loot[3]))
                                    T_Core.MySelf.Put_PickUp(coord, -2, UnityEngine.Random.Range(int.Parse(Loot[1].Replace(H_Core.rep_it, H_Core.rep_on)), int.Parse(Loot[2].Replace(H_Core.rep_it, H_Core.rep_on))), false, Loca.transform);
                            }
                            else
                            if (Loot[0] == "byID")
                            {
                                // Fields are [1] item ID, [2] min, [3] max and [4] percent chance.
                                // The first Tovars entry whose _ID matches supplies the item
                                // index, and if none matches, no pickup is placed.
                                for (int itt = 0; itt < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; itt++)
                                {
                                    if (ConfigPanel.Singleton.TowarListLoad.Tovars[itt]._ID == Loot[1])
                                    {
                                        if (UnityEngine.Random.Range(0, 100) < int.Parse(Loot[4]))
                                            T_Core.MySelf.Put_PickUp(coord, itt, UnityEngine.Random.Range(int.Parse(Loot[2]), int.Parse(Loot[3])), false, Loca.transform);
                                        break;
                                    }
                                };
                            };
                        };
                    }
                    else
                    {
                        if (number == 55 || number == 88 || number == 87)
                        {
                            ReconfigCreatures = data[i];
                            i++;
                        };

                        GameObject gameObject;
                        float time = SavesManager.Profile.map.time;
                        // Object 53 uses NPC_night instead of its prefab when map time is at most
                        // 6 or above 20.
                        if (number == 53 && (time <= 6f || time > 20f)) // night time
                        {
                            gameObject = UnityEngine.Object.Instantiate(NPC_night, coord, rotation);
                            gameObject.transform.localScale = scale;
                        }
                        else
                        {
                            gameObject = UnityEngine.Object.Instantiate(LoadPrefab(number), coord, rotation);
                            gameObject.transform.localScale = scale;
                        };
                        if (INIT_AS_QUEST)
                        {
                            if (number == 55 || number == 88 || number == 87 || (number >= 58 && number <= 65))
                            {
                                // For object 87 the Ship component sits on the fourth child rather
                                // than on the root.
                                if (number == 87) gameObject.transform.GetChild(3).GetComponent<Ship>().IsQwest = true;
                                else gameObject.GetComponent<Ship>().IsQwest = true;
                            };
                        };
                        // Object 53 is raised slightly and left inactive, and its presence
                        // triggers the spawn reset after the loop.
                        if (number == 53)
                        {
                            gameObject.transform.position += new Vector3(0f, 0.007f, 0f);
                            gameObject.SetActive(false);
                            TimeForSpawnPirats = true;
                        };
                        // Parenting happens while the container is still at the origin, so the
                        // local pose equals the file's coordinates.
                        gameObject.transform.parent = Loca.transform;


                        if (number == 100 || number == 101)
                        {
                            gameObject.GetComponent<ShipSpoun>().ShipID = data[i]; i++;
                        };
                    };
                };
            };


            // Re-reads all seven spawn records from the start and applies every one, so
            // PlayerSpawn ends at the seventh record whatever SETPLAYERSPOUN was.
            if (TimeForSpawnPirats)
            {// Установка бонусной точки выхода
                i = 0;
                for (int o = 0; o < 7; o++)
                {
                    Vector3 GalleonCoord;
                    GalleonCoord.x = float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)); i++;
                    GalleonCoord.y = float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)); i++;
                    GalleonCoord.z = float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)); i++; i++;
                    PlayerSpawn.rotation = Quaternion.Euler(0, float.Parse(data[i].Replace(H_Core.rep_it, H_Core.rep_on)), 0);
                    i++; i++;
                    PlayerSpawn.position = GalleonCoord;
                    PlayerSpawn.parent = Loca.transform;
                };
            };
        };
        Loca.transform.rotation = Quaternion.Euler(0, LocRotation, 0);
        // Map coordinates are flattened to y = 0, then scaled and offset into world space.
        CoordOnMap.y = 0;
        Loca.transform.position = CoordOnMap * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET;
        // Detaching only after the move lets a spawn that was parented above keep its transformed
        // world pose.
        PlayerSpawn.parent = null;
        T_Core.LocaLoad = false;
        return Loca;
    }
}
