/*
 * Switches the world map to a map number and rebuilds the static grid data held in NewGlobalMap.
 * LOAD_MAP swaps the per-map controller, side maps, fog, minimap material and background texture.
 * It then parses a whitespace-separated text asset into a 140×70 grid plus ship start coordinates,
 * and a binary asset into navigation-mesh polygons. One pass over the grid gives open cells far
 * from land and towns a location name, and gives land cells a prefab index, scale, rotation,
 * offset, collider and edge flags. A last pass clears water flags near land or locations.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

public class MapLoader : MonoBehaviour
{
    public Transform TovarList;
    /// <summary>
    /// Set in Awake; the last MapLoader to wake is the one reached through it.
    /// </summary>
    public static MapLoader singletone;
    public GameObject DLCMapController;
    public SpriteRenderer MapBG;
    /// <summary>
    /// Filled from the two tokens after the grid at the end of LOAD_MAP; they keep their old values
    /// if LOAD_MAP returns early.
    /// </summary>
    public static float Ship_StartX, Ship_StartY;
    /// <summary>
    /// LOAD_MAP indexes entries 0 to 3, so at least four are needed.
    /// </summary>
    public GameObject[] SideMaps;

    public void UnloadMapTexture()
    {
        // Destroys the Sprite built by LoadMapTexture; the Texture2D it wraps is not destroyed by
        // this call.
        DestroyImmediate(MapBG.sprite);
        MapBG.sprite = null;
    }
    public void LoadMapTexture()
    {
        // The map number comes from the saved profile, not a parameter, so currentMapNumber must
        // already be set. The rectangle covers 2048×1024 texture pixels, pivoted at the centre, at
        // 450 pixels per unit, giving a sprite about 4.55 by 2.28 world units.
        MapBG.sprite = Sprite.Create(Resources.Load<Texture2D>("Map-" + (SavesManager.Profile.map.currentMapNumber).ToString()),
            new Rect(0, 0, 2048, 1024),
            new Vector2(.5f, .5f), 450);
    }
    
    public void LOAD_MAP(int MapNumber)
    {
        // Map 3 adds a DLC controller at -OFFSET and keeps any existing MapController. Any other
        // number calls UnloadResources on the existing controller, destroys its object, then has
        // Unity unload assets no longer referenced.
        if (MapNumber == 3)
        {
            Instantiate(DLCMapController, -NewGlobalMap.OFFSET, Quaternion.identity);
        }
        else
        if (MapController.Instance != null)
        {
            MapController.Instance.UnloadResources();
            Destroy(MapController.Instance.gameObject);
            Resources.UnloadUnusedAssets();
        }

        // Visibility by map number: 0 shows entries 0 and 1, plus 3 with DLC_CHINE; 1 shows 3; 2
        // shows 2; 3 shows 1 only with DLC_CHINE.
        SideMaps[0].SetActive(MapNumber == 0);
        SideMaps[1].SetActive(MapNumber == 0 || (MapNumber == 3 && H_Core.DLC_CHINE));
        SideMaps[2].SetActive(MapNumber == 2);
        SideMaps[3].SetActive(MapNumber == 1 || (MapNumber == 0 && H_Core.DLC_CHINE));

        // Grid arrays are indexed [column j in 0..139, row i in 0..69]. Every cell starts flagged
        // as water, and later steps only clear flags.
        for (int i = 0; i < 70; i++)
        {
            for (int j = 0; j < 140; j++)
            {
                NewGlobalMap.waterIndex[j, i] = true;
            }
        }

        // Stored before LoadMapTexture runs, because that method reads it to pick the texture.
        SavesManager.Profile.map.currentMapNumber = MapNumber;
        SimpleFogOfWar.FogOfWarSystem.Instance.ClearPersistenFog();
        H_Core.GLOBAL_LOAD(false, false, true, false);

        if (T_Core.MyShip != null)
        {
            if (MapNumber == 0)
                T_Core.MyShip.MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall0;
            if (MapNumber == 1)
                T_Core.MyShip.MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall1;
            if (MapNumber == 2)
                T_Core.MyShip.MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall2;
            if (MapNumber == 3)
                T_Core.MyShip.MapFP.GetComponent<Renderer>().material = T_Core.MySelf.MapSmall3;
        }



        LoadMapTexture();


        //Read TextStrt file	
        TextAsset RSLT;
        RSLT = Resources.Load("Map_" + MapNumber.ToString() + "_ColisStrt") as TextAsset;
        // A missing grid file ends the load after the texture swap. The previous grid, mesh,
        // decoration arrays and ship start stay in place, while waterIndex has already been reset
        // to all true.
        if (RSLT == null)
        {
            Debug.Log("no such file");
            return; 
        }
        // Tokens are split on space, tab and newline. A space before a newline is removed first so
        // it leaves no empty token, but any other empty token, such as from two adjacent spaces,
        // makes the parse calls throw.
        string[] lines = RSLT.text.Replace(" \n", "\n").Split(new char[] { ' ', '\t', '\n' });
        // The first 9800 tokens (140×70) are grid values read row by row, column fastest. Tokens
        // 9800 and 9801 are the ship start X and Y, read after all passes below.
        int pos = 0;
        for (int i = 0; i < 70; i++)
        {
            for (int j = 0; j < 140; j++)
            {
                NewGlobalMap.grid[j, i] = int.Parse(lines[pos]);
                // Clears every decoration array so nothing from the previous map survives.
                // prefLocation is reset to an empty string because the passes below read its
                // Length.
                NewGlobalMap.prefLocation[j, i] = "";
                NewGlobalMap.prefGO[j, i] = null;
                NewGlobalMap.prefIndex[j, i] = 0;
                NewGlobalMap.prefRotate[j, i] = 0;
                NewGlobalMap.prefScale[j, i] = 0f;
                NewGlobalMap.prefOffsetX[j, i] = 0f;
                NewGlobalMap.prefOffsetY[j, i] = 0f;
                NewGlobalMap.prefCollider[j, i] = false;
                NewGlobalMap.prefQ_DOWN[j, i] = false;
                NewGlobalMap.prefQ_UP[j, i] = false;
                NewGlobalMap.prefQ_LEFT[j, i] = false;
                NewGlobalMap.prefQ_RGHT[j, i] = false;
                pos++;
            }
        }

        // Layout: an int32 polygon count; then, per polygon, an int32 vertex count and that many
        // x, y, z float triples; then four bounds floats. If the asset is missing, the cast yields
        // null and reading bytes throws.
        BinaryReader RSLTbinary = new BinaryReader(new MemoryStream((Resources.Load("Map_" + MapNumber.ToString()) as TextAsset).bytes));

        int verts = RSLTbinary.ReadInt32();

        var m1 = new List<List<Vector3>>();
        for (int i = 0; i < verts; i++)
        {
            int p = RSLTbinary.ReadInt32();
            var m2 = new List<Vector3>();
            for (int j = 0; j < p; j++)
            {
                Vector3 vertex;
                vertex.x = RSLTbinary.ReadSingle();
                vertex.y = RSLTbinary.ReadSingle();
                vertex.z = RSLTbinary.ReadSingle();
                m2.Add(vertex);
            }
            m1.Add(m2);
        }
        Rect bounds = new Rect();
        // Rect.Set takes x, y, width, height, and arguments are evaluated left to right, so the
        // floats are consumed in file order.
        bounds.Set(RSLTbinary.ReadSingle(), RSLTbinary.ReadSingle(), RSLTbinary.ReadSingle(), RSLTbinary.ReadSingle());
        RSLTbinary.Close();

        // A new mesh replaces the previous one; its domain is set from the bounds before the
        // polygons are added.
        NewGlobalMap.mesh = new LctNavMesh();
        NewGlobalMap.mesh.CleanUp();
        NewGlobalMap.mesh.createDomain(bounds);
        NewGlobalMap.mesh.CreateMesh(m1);
        m1 = null;


        // rot steps 90 degrees on every cell and once more at the start of each row, wrapping at
        // 360. A row has 140 cells, a multiple of 4, so each row starts 90 later: cell j=0 of rows
        // 0, 1 and 2 gets 180, 270 and 0. Some land cells also shift it by 45 for a while.
        int rot = 0;
        // Carried from one land cell to the next: each cell subtracts 0.2, multiplies by Scale_n,
        // picks prefIndex from the result, and adds 0.7 when the result is at most 0.5. Starting
        // at 1 with plain neighbours (Scale_n 0.95): 0.76 gives 73, 0.532 gives 52, and 0.315
        // gives 33 and becomes 1.015, after which 0.775 gives 44.
        float LandScale = 1;
        // Walks 1..18 on the first pass and then repeats 11..18, since reaching 19 resets it to 1
        // and then straight to 11. Values 1..10 name fight locations, and 11..18 name QBG
        // locations with suffix counter − 10.
        int GenericCounter = 1;

        for (int i = 0; i < 70; i++)
        {
            for (int j = 0; j < 140; j++)
            {
                if (j == 0)
                {
                    rot += 90; if (rot >= 360) { rot = 0; }
                }
                rot += 90; if (rot >= 360) { rot = 0; }

                // An open cell gets a location only if no placed location and no cell coded 1 or
                // more lies within 6 cells on both axes, a 13×13 window clipped at the grid edge.
                // Locations are placed in scan order, so any two end up at least 7 cells apart on
                // some axis.
                if (NewGlobalMap.grid[j, i] == 0)
                {
                    bool clean = false;
                    for (int g = j - 6; g <= j + 6; g++)
                    {
                        if (g >= 0 && g < 140)
                        {
                            for (int k = i - 6; k <= i + 6; k++)
                            {
                                if (k >= 0 && k < 70)
                                {
                                    if (NewGlobalMap.prefLocation[g, k].Length > 1 || NewGlobalMap.grid[g, k] >= 1)
                                    {
                                        clean = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (!clean)
                    {
                        foreach (NewEvent e in Events.Singletone.NewEventsList)
                        {
                            // Only town or fort events whose ENABLE is 1, with HAVE_QWEST false, a
                            // visual component and this map number, are considered. One within 2
                            // cells clears this cell's water flag, and one within 5 cells blocks
                            // the location. The loop stops at the first blocking event.
                            if (e.ENABLE.Get() == (byte)1 && !e.HAVE_QWEST && e.SCR[0].visualComponent != null && e.SCR[0].param_int[0] == MapNumber)
                            {
                                CommandTypes type = e.SCR[0].type;
                                if (type == CommandTypes.Town || type == CommandTypes.Fort)
                                {
                                    int checkX = NewGlobalMap.WrldToGridX(e.SCR[0].visualComponent.transform.position.x);
                                    int checkY = NewGlobalMap.WrldToGridY(e.SCR[0].visualComponent.transform.position.z);
                                    if (checkX <= j + 2 && checkX >= j - 2 && checkY <= i + 2 && checkY >= i - 2)
                                        NewGlobalMap.waterIndex[j, i] = false;
                                    if (checkX <= j + 5 && checkX >= j - 5 && checkY <= i + 5 && checkY >= i - 5)
                                    {
                                        clean = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (!clean)
                    {
                        // Locations store only the current rotation; prefIndex and scale keep
                        // their reset values.
                        NewGlobalMap.prefRotate[j, i] = rot;
                        if (GenericCounter <= 10)
                        {
                            if (MapNumber == 3)
                            {
                                if (GenericCounter <= 5)
                                    NewGlobalMap.prefLocation[j, i] = "loc_Fight_" + (MapNumber).ToString() + "0" + (GenericCounter).ToString();
                                else
                                    NewGlobalMap.prefLocation[j, i] = "loc_Fight_" + MapNumber + "0" + (GenericCounter - 5).ToString();
                            }
                            else
                            {
                                if (GenericCounter <= 5)
                                    NewGlobalMap.prefLocation[j, i] = "loc_Fight_" + (MapNumber + 1).ToString() + "0" + (GenericCounter).ToString();
                                else
                                    NewGlobalMap.prefLocation[j, i] = "loc_Fight_" + (MapNumber + 1).ToString() + "0" + (GenericCounter - 5).ToString();
                            }
                        }
                        else
                        {
                            // On maps 3 and 2, suffixes 1..4 use a map-specific prefix. Suffixes
                            // 5..8, and every suffix on maps 0 and 1, use loc_QBG_ plus the
                            // number.
                            if (MapNumber == 3 && GenericCounter - 10 <= 4)
                            {
                                NewGlobalMap.prefLocation[j, i] = "loc_QBG_unicorn" + (GenericCounter - 10).ToString();
                            }
                            else
                            {
                                if (MapNumber == 2 && GenericCounter - 10 <= 4)
                                {
                                    NewGlobalMap.prefLocation[j, i] = "loc_QBG_snow" + (GenericCounter - 10).ToString();
                                }
                                else
                                {
                                    NewGlobalMap.prefLocation[j, i] = "loc_QBG_" + (GenericCounter - 10).ToString();
                                }
                            }
                        }
                        GenericCounter++; if (GenericCounter == 19) { GenericCounter = 1; if (GenericCounter < 11) { GenericCounter = 11; } }
                    }
                }
                else if (NewGlobalMap.grid[j, i] == 1)
                {
                    // Each flag tests a pair of orthogonal land neighbours meeting at one corner.
                    // Only when exactly one pair is land is the prefab shifted 1.5 on each axis: X
                    // is plus when j+1 is in the pair and minus for j−1, and Y is plus for i+1 and
                    // minus for i−1.
                    bool cornered_ul = false, cornered_ur = false, cornered_dl = false, cornered_dr = false;

                    if (j < 139 && i < 69 && NewGlobalMap.grid[j, i + 1] == 1 && NewGlobalMap.grid[j + 1, i] == 1)
                        cornered_ul = true;

                    if (j < 139 && i > 0 && NewGlobalMap.grid[j, i - 1] == 1 && NewGlobalMap.grid[j + 1, i] == 1)
                        cornered_ur = true;

                    if (j > 0 && i > 0 && NewGlobalMap.grid[j, i - 1] == 1 && NewGlobalMap.grid[j - 1, i] == 1)
                        cornered_dr = true;

                    if (j > 0 && i < 69 && NewGlobalMap.grid[j, i + 1] == 1 && NewGlobalMap.grid[j - 1, i] == 1)
                        cornered_dl = true;

                    float OffsetX = 0f;
                    float OffsetY = 0f;

                    if (cornered_ul && !cornered_ur && !cornered_dr && !cornered_dl)
                    {
                        OffsetX = 1.5f;
                        OffsetY = 1.5f;
                    }

                    if (!cornered_ul && cornered_ur && !cornered_dr && !cornered_dl)
                    {
                        OffsetX = 1.5f;
                        OffsetY = -1.5f;
                    }

                    if (!cornered_ul && !cornered_ur && cornered_dr && !cornered_dl)
                    {
                        OffsetX = -1.5f;
                        OffsetY = -1.5f;
                    }

                    if (!cornered_ul && !cornered_ur && !cornered_dr && cornered_dl)
                    {
                        OffsetX = -1.5f;
                        OffsetY = 1.5f;
                    }



                    // CornerLeft means both horizontal neighbours are land and CornerRight both
                    // vertical ones; cornered needs all four.
                    bool CornerLeft = false, CornerRight = false;
                    if (j > 0 && NewGlobalMap.grid[j - 1, i] == 1 && j < 139 && NewGlobalMap.grid[j + 1, i] == 1)
                    {
                        CornerLeft = true;
                    }

                    if (i > 0 && NewGlobalMap.grid[j, i - 1] == 1 && i < 69 && NewGlobalMap.grid[j, i + 1] == 1)
                    {
                        CornerRight = true;
                    }

                    bool cornered = CornerLeft && CornerRight;

                    bool Point_lodrL = false,
                        Point_ldrrU = false,
                        Point_ldrrD = false,
                        Point_lodrR = false,
                        Point_rggU = false,
                        Point_rggN = false;

                    if (cornered)
                    {
                        // cornered already ensures 1 ≤ j ≤ 138 and 1 ≤ i ≤ 68, so these diagonal
                        // reads stay in range. Point_rggU means the whole 3×3 block is land.
                        Point_rggU = (NewGlobalMap.grid[j - 1, i - 1] == 1 && NewGlobalMap.grid[j + 1, i + 1] == 1)
                            && (NewGlobalMap.grid[j + 1, i - 1] == 1 && NewGlobalMap.grid[j - 1, i + 1] == 1);

                        if (Point_rggU)
                        {
                            // Point_rggN further needs land on the rest of the 5×5 block except
                            // its four corners, twelve cells, each check guarding its own bounds.
                            // Such cells get no decoration below.
                            bool point1 = j > 1 && NewGlobalMap.grid[j - 2, i] == 1 && j < 138 && NewGlobalMap.grid[j + 2, i] == 1;
                            bool point2 = i > 1 && NewGlobalMap.grid[j, i - 2] == 1 && i < 68 && NewGlobalMap.grid[j, i + 2] == 1;

                            bool point3 = i > 1 && j > 1 && NewGlobalMap.grid[j - 2, i - 1] == 1 && j < 138 && NewGlobalMap.grid[j + 2, i - 1] == 1;
                            bool point4 = i < 68 && j > 1 && NewGlobalMap.grid[j - 2, i + 1] == 1 && j < 138 && NewGlobalMap.grid[j + 2, i + 1] == 1;

                            bool point5 = j > 1 && i > 1 && NewGlobalMap.grid[j - 1, i - 2] == 1 && i < 68 && NewGlobalMap.grid[j - 1, i + 2] == 1;
                            bool point6 = j < 138 && i > 1 && NewGlobalMap.grid[j + 1, i - 2] == 1 && i < 68 && NewGlobalMap.grid[j + 1, i + 2] == 1;

                            if (point1 && point2 && point3 && point4 && point5 && point6)
                            {
                                Point_rggN = true;
                            }
                        }

                        // Each flag marks a diagonal neighbour coded 0. Any of them turns rot by
                        // 45 so the edge flags below use the diagonal cases, and the shift is
                        // removed after them.
                        if (j > 0 && i > 0 && NewGlobalMap.grid[j - 1, i - 1] == 0)
                        {
                            Point_lodrL = true;
                        }

                        if (j < 139 && i < 69 && NewGlobalMap.grid[j + 1, i + 1] == 0)
                        {
                            Point_ldrrU = true;
                        }

                        if (j > 0 && i < 69 && NewGlobalMap.grid[j - 1, i + 1] == 0)
                        {
                            Point_ldrrD = true;
                        }

                        if (j < 139 && i > 0 && NewGlobalMap.grid[j + 1, i - 1] == 0)
                        {
                            Point_lodrR = true;
                        }

                        if (Point_lodrL || Point_ldrrU || Point_ldrrD || Point_lodrR)
                        {
                            rot += 45;
                        }
                    }
                    // Cells with Point_rggN keep the reset values from the parse loop (no prefab
                    // index, scale, offset or collider), and LandScale does not advance.
                    if (!Point_rggN)
                    {
                        LandScale -= 0.2f;
                        float Scale_n = 0.95f;
                        float Scale_x = 1.1f;


                        // These cases exclude one another: a shift needs exactly one corner pair,
                        // which rules out both a full line on one axis and all four neighbours
                        // being land. With none of them the defaults 0.95 and 1.1 apply.
                        if ((CornerLeft || CornerRight) && !cornered)
                        {
                            Scale_x = 1.38f;
                            Scale_n = 0.75f;
                        }

                        if (OffsetX != 0 || OffsetY != 0)
                        {
                            Scale_n = 0.62f;
                        }

                        if (cornered)
                        {
                            Scale_n = 0.89f;
                            Scale_x = 1.6f;
                        }



                        LandScale *= Scale_n;
                        if (LandScale < 0.39)
                        {
                            NewGlobalMap.prefIndex[j, i] = 33;
                        }
                        else
                            if (LandScale < 0.48)
                        {
                            NewGlobalMap.prefIndex[j, i] = 44;
                        }
                        else
                            if (LandScale < 0.57)
                        {
                            NewGlobalMap.prefIndex[j, i] = 52;
                        }
                        else
                            if (LandScale < 0.68)
                        {
                            NewGlobalMap.prefIndex[j, i] = 63;
                        }
                        else
                            if (LandScale < 0.77)
                        {
                            NewGlobalMap.prefIndex[j, i] = 73;
                        }
                        else
                            if (LandScale < 0.86)
                        {
                            NewGlobalMap.prefIndex[j, i] = 44;
                        }
                        else
                            if (LandScale >= 0.86)
                        {
                            NewGlobalMap.prefIndex[j, i] = 95;
                        }

                        NewGlobalMap.prefRotate[j, i] = rot;

                        //initial Q_DRAW
                        NewGlobalMap.prefQ_DOWN[j, i] = false;
                        NewGlobalMap.prefQ_UP[j, i] = false;
                        NewGlobalMap.prefQ_LEFT[j, i] = false;
                        NewGlobalMap.prefQ_RGHT[j, i] = false;

                        // Edge flags mark the rotated sides that face a non-land neighbour inside
                        // the grid. At rot 0, i+1 sets UP, i−1 DOWN, j−1 RGHT and j+1 LEFT, and
                        // each further 90 degrees moves every side one step along UP, RGHT, DOWN,
                        // LEFT. Neighbours past the grid edge set nothing.
                        if (rot == 0)
                        {
                            if (i < 69 && NewGlobalMap.grid[j, i + 1] != 1)
                                NewGlobalMap.prefQ_UP[j, i] = true;
                            if (i > 0 && NewGlobalMap.grid[j, i - 1] != 1)
                                NewGlobalMap.prefQ_DOWN[j, i] = true;
                            if (j > 0 && NewGlobalMap.grid[j - 1, i] != 1)
                                NewGlobalMap.prefQ_RGHT[j, i] = true;
                            if (j < 139 && NewGlobalMap.grid[j + 1, i] != 1)
                                NewGlobalMap.prefQ_LEFT[j, i] = true;
                        }
                        else
                            if (rot == 90)
                        {
                            if (i < 69 && NewGlobalMap.grid[j, i + 1] != 1)
                                NewGlobalMap.prefQ_RGHT[j, i] = true;
                            if (i > 0 && NewGlobalMap.grid[j, i - 1] != 1)
                                NewGlobalMap.prefQ_LEFT[j, i] = true;
                            if (j > 0 && NewGlobalMap.grid[j - 1, i] != 1)
                                NewGlobalMap.prefQ_DOWN[j, i] = true;
                            if (j < 139 && NewGlobalMap.grid[j + 1, i] != 1)
                                NewGlobalMap.prefQ_UP[j, i] = true;
                        }
                        else
                            if (rot == 180)
                        {
                            if (i < 69 && NewGlobalMap.grid[j, i + 1] != 1)
                                NewGlobalMap.prefQ_DOWN[j, i] = true;
                            if (i > 0 && NewGlobalMap.grid[j, i - 1] != 1)
                                NewGlobalMap.prefQ_UP[j, i] = true;
                            if (j > 0 && NewGlobalMap.grid[j - 1, i] != 1)
                                NewGlobalMap.prefQ_LEFT[j, i] = true;
                            if (j < 139 && NewGlobalMap.grid[j + 1, i] != 1)
                                NewGlobalMap.prefQ_RGHT[j, i] = true;
                        }
                        else
                            if (rot == 270)
                        {
                            if (i < 69 && NewGlobalMap.grid[j, i + 1] != 1)
                                NewGlobalMap.prefQ_LEFT[j, i] = true;
                            if (i > 0 && NewGlobalMap.grid[j, i - 1] != 1)
                                NewGlobalMap.prefQ_RGHT[j, i] = true;
                            if (j > 0 && NewGlobalMap.grid[j - 1, i] != 1)
                                NewGlobalMap.prefQ_UP[j, i] = true;
                            if (j < 139 && NewGlobalMap.grid[j + 1, i] != 1)
                                NewGlobalMap.prefQ_DOWN[j, i] = true;
                        }
                        else
                            if (rot == 45)
                        {
                            // The 45-degree cases use the diagonal flags instead: at 45, water at
                            // (j+1,i+1) sets UP, (j−1,i−1) DOWN, (j−1,i+1) RGHT and (j+1,i−1)
                            // LEFT. The mapping rotates the same way for 135, 225 and 315.
                            if (Point_ldrrU)
                                NewGlobalMap.prefQ_UP[j, i] = true;
                            if (Point_lodrL)
                                NewGlobalMap.prefQ_DOWN[j, i] = true;
                            if (Point_ldrrD)
                                NewGlobalMap.prefQ_RGHT[j, i] = true;
                            if (Point_lodrR)
                                NewGlobalMap.prefQ_LEFT[j, i] = true;
                        }
                        else
                            if (rot == 135)
                        {
                            if (Point_ldrrU)
                                NewGlobalMap.prefQ_RGHT[j, i] = true;
                            if (Point_lodrL)
                                NewGlobalMap.prefQ_LEFT[j, i] = true;
                            if (Point_ldrrD)
                                NewGlobalMap.prefQ_DOWN[j, i] = true;
                            if (Point_lodrR)
                                NewGlobalMap.prefQ_UP[j, i] = true;
                        }
                        else
                            if (rot == 225)
                        {
                            if (Point_ldrrU)
                                NewGlobalMap.prefQ_DOWN[j, i] = true;
                            if (Point_lodrL)
                                NewGlobalMap.prefQ_UP[j, i] = true;
                            if (Point_ldrrD)
                                NewGlobalMap.prefQ_LEFT[j, i] = true;
                            if (Point_lodrR)
                                NewGlobalMap.prefQ_RGHT[j, i] = true;
                        }
                        else
                            if (rot == 315)
                        {
                            if (Point_ldrrU)
                                NewGlobalMap.prefQ_LEFT[j, i] = true;
                            if (Point_lodrL)
                                NewGlobalMap.prefQ_RGHT[j, i] = true;
                            if (Point_ldrrD)
                                NewGlobalMap.prefQ_UP[j, i] = true;
                            if (Point_lodrR)
                                NewGlobalMap.prefQ_DOWN[j, i] = true;
                        }


                        if (Point_lodrL || Point_ldrrU || Point_ldrrD || Point_lodrR)
                        {
                            // Removing the shift restores the 90-degree sequence for later cells,
                            // while prefRotate keeps the shifted value.
                            rot -= 45;
                        }

                        if (MapNumber == 2)
                        {
                            // Five fixed cells on map 2 get a prefab scale of 0.4.
                            if ((j == 23 && i == 24) || (j == 47 && i == 29) || (j == 70 && i == 29) || (j == 98 && i == 48) || (j == 121 && i == 21))
                            {
                                Scale_x = 0.4f;
                            }
                        }

                        NewGlobalMap.prefScale[j, i] = Scale_x;
                        // Stored as world positions: grid-to-world coordinate times SCALE_COORD,
                        // plus the corner shift.
                        NewGlobalMap.prefOffsetX[j, i] = NewGlobalMap.GridToWrldX(j) * NewGlobalMap.SCALE_COORD + OffsetX;
                        NewGlobalMap.prefOffsetY[j, i] = NewGlobalMap.GridToWrldY(i) * NewGlobalMap.SCALE_COORD + OffsetY;
                        // Only cells whose whole 3×3 block is land get no collider.
                        NewGlobalMap.prefCollider[j, i] = !Point_rggU;

                        // Adds 0.7 once the value falls to 0.5 or below, keeping the sequence
                        // cycling as in the trace above.
                        if (LandScale <= 0.5f)
                            LandScale += 0.7f;
                    }

                }
            }
        }

        //CLEAN 
        for (int i = 0; i < 70; i++)
        {
            for (int j = 0; j < 140; j++)
            {
                // A cell keeps its water flag only if no location and no code-1 cell lies within 3
                // columns and 2 rows.
                if (NewGlobalMap.waterIndex[j, i])
                {
                    bool clean = true;
                    for (int g = j - 3; g <= j + 3; g++)
                    {
                        if (g >= 0 && g < 140)
                        {
                            for (int k = i - 2; k <= i + 2; k++)
                            {
                                if (k >= 0 && k < 70)
                                {
                                    if (NewGlobalMap.prefLocation[g, k].Length > 1 || NewGlobalMap.grid[g, k] == 1)
                                    {
                                        clean = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (!clean)
                    {
                        NewGlobalMap.waterIndex[j, i] = false;
                    }
                }
            }
        }

        // Each token goes through H_Core's rep_it-to-rep_on replacement before float.Parse. A file
        // with too few tokens makes lines[pos] throw.
        Ship_StartX = float.Parse(lines[pos].Replace(H_Core.rep_it, H_Core.rep_on));
        pos++;
        Ship_StartY = float.Parse(lines[pos].Replace(H_Core.rep_it, H_Core.rep_on));
        pos++;    


        NewGlobalMap.FallowShip = true;
        NewGlobalMap.AnyMapMovement = true;


        for (int i = 0; i < NewGlobalMap.singletone.MapSignatures.Length; i++)
        {
            NewGlobalMap.singletone.MapSignatures[i].SetActive(i == MapNumber);
        }
    }

    void Awake()
    {
        singletone = this;
    }
}
