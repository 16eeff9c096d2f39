/*
 * Turns a scripted event's fight command into enemy ships, or settles such a fight at once without
 * spawning anything. SpawnEnemyShip reads the command at localEVE.SCR[localEx]. If the command
 * carries an explicit ship list, it places those ships. Otherwise it builds one or two faction
 * groups whose total hull points are sized from the player's hull and the command's strength
 * percent. Each ship either spawns at once beside the player when MapOpenedPass is set, or is
 * written into the parallel init_* arrays on Events.Singletone at index Events.init_count.
 * AutoFight uses the same budget and ship choice, but spends cannonballs, grants loot, reputation
 * and XP, bumps event counters, damages the player's ship and saves.
 */
using UnityEngine;

/// <summary>
/// Every member is static, so callers use the class without an instance or a scene object, even
/// though it derives from MonoBehaviour.
/// </summary>
public class EventShipSpawner : MonoBehaviour
{
    /// <summary>
    /// localEx indexes the fight command inside localEVE.SCR. MapOpenedPass chooses between
    /// spawning ships immediately around the player and queuing their spawn data in the
    /// Events.Singletone init_* arrays. Each early return below leaves game state untouched, except
    /// that the tournament return happens only after the fight event and ship speed have already
    /// been set.
    /// </summary>
    public static void SpawnEnemyShip(NewEvent localEVE, int localEx, bool MapOpenedPass)
    {
        // Checked first, so a town visit never changes FightBarEventCurrent, the player's speed or
        // RequestEscape.
        if (Events.InTown)
        {
            return;
        }

        // Every later step reads the player's position, hull or faction, so a missing ship would
        // fail on the first access; the log names the event so the bad data can be found.
        if (T_Core.MyShip == null)
        {
            Debug.LogError("T_Core.MyShip == null; localEVE.name: " + localEVE.NAME);
            return;
        }

        // localEx must be a valid index into SCR; with 3 commands, localEx 3 is rejected here
        // instead of throwing.
        if (localEVE.SCR.Count <= localEx)
        {
            Debug.LogError("localEVE.SCR.Count <= localEx; localEVE.name: " + localEVE.NAME);
            return;
        }

        // Indices 2, 3 and 4 of param_int are read below (strength percent, first faction, second
        // faction), so fewer than 5 entries are rejected.
        if (localEVE.SCR[localEx].param_int.Count < 5)
        {
            Debug.LogError("localEVE.SCR[localEx].param_int.Count < 5; localEVE.name: " + localEVE.NAME);
            return;
        }

        // param_int_extra1, param_ship and param_loot are parallel lists indexed by the same ship
        // index j. Only ship and loot are required to be at least as long as the flag list; the
        // reward lists are checked separately at each use.
        int count = localEVE.SCR[localEx].param_int_extra1.Count;
        if (localEVE.SCR[localEx].param_ship.Count < count || localEVE.SCR[localEx].param_loot.Count < count)
        {
            Debug.LogError(
                $"localEVE.SCR[localEx].param_ship.Count: {localEVE.SCR[localEx].param_ship.Count}\nlocalEVE.SCR[localEx].param_loot.Count: {localEVE.SCR[localEx].param_loot.Count}\nlocalEVE.SCR[localEx].param_int_extra1.Count: {count}\nlocalEVE.name: {localEVE.NAME}");
            return;
        }

        // Budget base weighted three parts current hull to one part maximum hull. Example: case_HP
        // 400 and Max_HP_case 800 give (1200 + 800) * 0.25 = 500.
        float enemyTotalHp = (T_Core.MyShip.case_HP.Get() * 3 + T_Core.MyShip.Max_HP_case.Get()) * 0.25f;
        int enemyFrac1 = -1;
        int enemyFrac2 = -1;
        int initialEnemyFrac1 = -1;
        int initialEnemyFrac2 = -1;
        // Recorded before the tournament return, so the event is marked as the current fight even
        // when no ships are spawned.
        Events.FightBarEventCurrent = localEVE;
        // The first faction is stored as its raw index plus 100 and the second as raw index plus
        // 200; -1 in param_int[4] means there is no second faction. The initial* copies keep these
        // codes before the offset removal below.
        initialEnemyFrac1 = enemyFrac1 = localEVE.SCR[localEx].param_int[3] + 100;
        if (localEVE.SCR[localEx].param_int[4] != -1)
        {
            initialEnemyFrac2 = enemyFrac2 = localEVE.SCR[localEx].param_int[4] + 200;
        }

        // Removes the offset when the player belongs to that faction, so the ship spawns with the
        // bare faction index. With one faction this happens only when MapOpenedPass is false. With
        // two factions, only the first match is adjusted, and the first faction is tested first.
        if (enemyFrac2 == -1)
        {
            if (enemyFrac1 - 100 == T_Core.MyShip.FracIndex && !MapOpenedPass)
            {
                enemyFrac1 -= 100;
            }
        }
        else if (enemyFrac1 - 100 == T_Core.MyShip.FracIndex)
        {
            enemyFrac1 -= 100;
        }
        else if (enemyFrac2 - 200 == T_Core.MyShip.FracIndex)
        {
            enemyFrac2 -= 200;
        }

        // Strength percent becomes a multiplier: param_int[2] = 100 gives 1.0. Two factions raise
        // it by 1.35, a random 0.3 to 0.4 factor scales it down, and difficulty scales the result.
        // Example: 1.0 * 1.35 * 0.35 * 1 = 0.4725.
        float valueModifierCoef = localEVE.SCR[localEx].param_int[2] * 0.01f;
        if (enemyFrac2 != -1)
        {
            valueModifierCoef *= 1.35f;
        }

        // The float overload of Random.Range is used, so any fraction between 0.3 and 0.4 can come
        // out.
        valueModifierCoef *= Random.Range(0.3f, 0.4f);
        valueModifierCoef *= SavesManager.Instance.Settings.difficulty;

        // For a map-triggered fight, the player's ship is set moving: the speed icon goes to 100,
        // current speed to 0.6 and target speed to 1.
        if (MapOpenedPass)
        {
            if (Events.InTown)
            {
                NewControlling.singletone.Set_spd_Icon(0);
                T_Core.MyShip.Ship_CurrentSpeed = 0;
                T_Core.MyShip.Ship_TargetSpeed = 0;
            }
            else
            {
                NewControlling.singletone.Set_spd_Icon(100);
                T_Core.MyShip.Ship_CurrentSpeed = 0.6f;
                T_Core.MyShip.Ship_TargetSpeed = 1f;
            }
        }

        // In tournament mode, ship creation and RequestEscape are skipped entirely.
        if (H_Network.TournamentMode)
        {
            return;
        }

        // Set only when the method is about to create or queue ships.
        Events.RequestEscape = 1;
        // Explicit list path: each entry of param_int_extra1 is one ship. Flag 0 places it on the
        // left-turning side with no faction offset. Any other flag places it on the right-turning
        // side, with 1 adding 100 and 2 adding 200 to its faction. This path returns at its end,
        // so the generated path below never runs for the same command.
        if (localEVE.SCR[localEx].param_int_extra1.Count > 0)
        {
            float spw_pos_x = T_Core.MyShip.transform.position.x;
            float spw_pos_y = T_Core.MyShip.transform.position.z;
            // spw_pos_y holds the world z coordinate. The base heading is the player's heading
            // turned by 180 degrees.
            float spw_rot = T_Core.MyShip.Ship_RotationCurr360 + 180f;
            if (MapOpenedPass)
            {
                // On the map, the heading comes from the map ship marker's z rotation, negated and
                // turned by 90 degrees.
                var localEulerAngles = NewGlobalMap.singletone.ShipPoint.localRotation;
                spw_rot = -localEulerAngles.eulerAngles.z + 90f;
            }

            int spw_index_minus = 0;
            int spw_index_plus = 0;
            // Spawn distance from the player is 20 + spw_start: 23 units on the map and 32 units
            // otherwise.
            float spw_start = 3f;
            if (!MapOpenedPass)
            {
                spw_start += 9f;
            }

            // These use the integer overload of Random.Range, so the angle offset is a whole
            // number from 10 to 89 and the skew a whole number from -30 to 69. Both are shared by
            // all ships of this call.
            float rotationOffsetGlobal = Random.Range(10, 90);
            float skewingOffsetGlobal = Random.Range(-30, 70);
            // spw_rot is not reset between ships, so each ship's angle builds on the previous one.
            // Ships on the same side fan out 5 degrees wider each time, and any shift made by the
            // free-spot search carries over to the next ship.
            for (int j = 0; j < localEVE.SCR[localEx].param_int_extra1.Count; j++)
            {
                int frac = -1;
                if (localEVE.SCR[localEx].param_int_extra1[j] == 0)
                {
                    // Example: base heading 90 and offset 30. The first flag-0 ship gets 90 - 30 =
                    // 60, and the second gets 60 - (30 + 5) = 25.
                    spw_rot -= rotationOffsetGlobal + spw_index_minus * 5;
                    spw_index_minus++;
                }
                else
                {
                    spw_rot += rotationOffsetGlobal + spw_index_plus * 5;
                    spw_index_plus++;
                }

                // Searches for open water: each round tests three points and, if any is blocked,
                // turns 7 degrees further on the ship's side.
                int spw_count = 0;
                while (true)
                {
                    spw_count++;
                    // Three probe points at the spawn radius: the chosen angle and 8 degrees
                    // either side of it. They sit at height 10, so the 12-unit downward ray
                    // reaches 2 units below the zero plane.
                    Vector3 pos_total = new Vector3(spw_pos_x + H_math.GRADsin(spw_rot - 8f) * (20f + spw_start), 10f,
                        spw_pos_y + H_math.GRADcos(spw_rot - 8f) * (20f + spw_start));
                    Vector3 pos1 = new Vector3(spw_pos_x + H_math.GRADsin(spw_rot) * (20f + spw_start), 10f,
                        spw_pos_y + H_math.GRADcos(spw_rot) * (20f + spw_start));
                    Vector3 pos2 = new Vector3(spw_pos_x + H_math.GRADsin(spw_rot + 8f) * (20f + spw_start), 10f,
                        spw_pos_y + H_math.GRADcos(spw_rot + 8f) * (20f + spw_start));
                    // The spot counts as free only when none of the three downward rays hits a
                    // collider.
                    if (!Physics.Raycast(pos1, Vector3.down, 12f) && !Physics.Raycast(pos_total, Vector3.down, 12f) && !Physics.Raycast(pos2, Vector3.down, 12f))
                    {
                        break;
                    }

                    if (localEVE.SCR[localEx].param_int_extra1[j] == 0)
                    {
                        spw_rot -= 7f;
                    }
                    else
                    {
                        spw_rot += 7f;
                    }

                    // The count is checked after the 7-degree turn. After 21 failed tests the loop
                    // ends, and the ship spawns at the last turned angle, 147 degrees from the
                    // starting one, without testing it.
                    if (spw_count > 20)
                    {
                        break;
                    }
                }

                // Immediate spawn. InitEventThis is cleared, and the new ship becomes both the
                // aggro and the vision target. The journal is closed if it is open, and the ship
                // is tagged with the event that created it.
                if (MapOpenedPass)
                {
                    Events.Singletone.InitEventThis = null;
                    bool as_quest = false;
                    if (localEVE != null)
                    {
                        as_quest = localEVE.HAVE_QWEST || localEVE.IS_LEGEND;
                    }

                    // Faction from the ship's own parameters plus the side offset from its flag.
                    // Example: Fraction 3 with flag 2 gives 203, and flag 0 leaves 3.
                    int ForceFrac = localEVE.SCR[localEx].param_ship[j].Fraction;
                    if (localEVE.SCR[localEx].param_int_extra1[j] == 1)
                    {
                        ForceFrac += 100;
                    }

                    if (localEVE.SCR[localEx].param_int_extra1[j] == 2)
                    {
                        ForceFrac += 200;
                    }

                    frac = ForceFrac;
                    // The spawn point repeats the probe formula at the final angle. The facing
                    // adds the shared random skew to that angle. The entry's own loot is passed
                    // with it.
                    T_Core.MySelf.InitShipAsPlayer(localEVE.SCR[localEx].param_ship[j], 0, ForceFrac,
                        spw_pos_x + H_math.GRADsin(spw_rot) * (20f + spw_start),
                        spw_pos_y + H_math.GRADcos(spw_rot) * (20f + spw_start), spw_rot + skewingOffsetGlobal,
                        false, true, 0.7f, as_quest, false, frac, localEVE.SCR[localEx].param_loot[j]);
                    // Boarding restrictions are copied only when both reward lists reach index j;
                    // otherwise the new ship keeps whatever InitShipAsPlayer gave it.
                    if (localEVE.SCR[localEx].param_reward_recruitment.Count > j && localEVE.SCR[localEx].param_reward_repair.Count > j)
                    {
                        T_Core.LastSpounedShip.isDisabledRepair = localEVE.SCR[localEx].param_reward_repair[j];
                        T_Core.LastSpounedShip.isDisabledRecruitment =
                            localEVE.SCR[localEx].param_reward_recruitment[j];
                    }

                    // LastSpounedShip is read right after InitShipAsPlayer, so no other spawn may
                    // happen between the two.
                    NewControlling.EnemyInAGR = T_Core.LastSpounedShip;
                    NewControlling.EnemyInVISION = T_Core.LastSpounedShip;
                    // Closes the journal if it is open, so the fight is not hidden behind it.
                    if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
                    {
                        Journal.singletone.Close_Journal();
                    }

                    // Tags the spawned ship with the event that created it.
                    T_Core.LastSpounedShip.InitedFromHere = localEVE;
                }
                else
                {
                    // Queued spawn. The event is recorded, and init_count is advanced first, so
                    // the slot written is the new count; from 0 the first ship lands in slot 1.
                    Events.Singletone.InitEventThis = localEVE;
                    Events.init_count++;
                    int ForceFrac = localEVE.SCR[localEx].param_ship[j].Fraction;
                    if (localEVE.SCR[localEx].param_int_extra1[j] == 1)
                    {
                        ForceFrac += 100;
                    }

                    if (localEVE.SCR[localEx].param_int_extra1[j] == 2)
                    {
                        ForceFrac += 200;
                    }

                    frac = ForceFrac;
                    // When the advanced count reaches the last index of init_as_quest, the
                    // increment is undone and this ship is not queued. With a length of 10, count
                    // 9 is rolled back to 8. The next check logs, without writing anything, if any
                    // other init_* array is too short for the count.
                    if (Events.init_count >= Events.Singletone.init_as_quest.Length - 1)
                    {
                        Events.init_count--;
                    }
                    else if 
                    (
                        Events.Singletone.init_as_quest.Length              <= Events.init_count ||
                        Events.Singletone.init_as_questChangeTeam.Length    <= Events.init_count ||
                        Events.Singletone.init_frac.Length                  <= Events.init_count ||
                        Events.Singletone.init_angle.Length                 <= Events.init_count ||
                        Events.Singletone.init_coord.Length                 <= Events.init_count ||
                        Events.Singletone.init_param.Length                 <= Events.init_count ||
                        Events.Singletone.init_initial_frac.Length          <= Events.init_count ||
                        Events.Singletone.init_loot.Length                  <= Events.init_count ||
                        Events.Singletone.init_boarding_reward_recruitment.Length <= Events.init_count ||
                        Events.Singletone.init_boarding_reward_repair.Length <= Events.init_count
                        )
                    {
                        // Lists every queue array length so a mismatch between the parallel arrays
                        // can be spotted in the log.
                        Debug.LogError(
                            "..init_as_quest: " + Events.Singletone.init_as_quest.Length +
                            "\n..init_as_questChangeTeam: " + Events.Singletone.init_as_questChangeTeam.Length +
                            "\n..init_frac: " + Events.Singletone.init_frac.Length +
                            "\n..init_angle: " + Events.Singletone.init_angle.Length +
                            "\n..init_coord: " + Events.Singletone.init_coord.Length +
                            "\n..init_param: " + Events.Singletone.init_param.Length +
                            "\n..init_initial_frac: " + Events.Singletone.init_initial_frac.Length +
                            "\n..init_loot: " + Events.Singletone.init_loot.Length +
                            "\n..init_boarding_reward_recruitment: " + Events.Singletone.init_boarding_reward_recruitment.Length +
                            "\n..init_boarding_reward_repair: " + Events.Singletone.init_boarding_reward_repair.Length +
                            "\nlocalEVE.name: " + localEVE.NAME);
                    }
                    else
                    {
                        // The quest flag comes from initEventThis: true when that event has a
                        // quest or is a legend, false when no event is set.
                        if (Events.Singletone.initEventThis == null)
                        {
                            Events.Singletone.init_as_quest[Events.init_count] = false;
                        }
                        else
                        {
                            Events.Singletone.init_as_quest[Events.init_count] =
                                Events.Singletone.initEventThis.HAVE_QWEST || Events.Singletone.initEventThis.IS_LEGEND;
                        }

                        // Ships from an explicit list are queued with the change-team flag off.
                        // Generated ships set it on.
                        Events.Singletone.init_as_questChangeTeam[Events.init_count] = false;
                        Events.Singletone.init_frac[Events.init_count] = frac;
                        // Queued ships face their angle plus 20 degrees, unlike immediate spawns,
                        // which add the random skew.
                        Events.Singletone.init_angle[Events.init_count] = spw_rot + 20f;
                        // Same spawn point as the immediate path, stored as x and world z in a
                        // Vector2.
                        Events.Singletone.init_coord[Events.init_count] =
                            new Vector2(spw_pos_x + H_math.GRADsin(spw_rot) * (20f + spw_start),
                                spw_pos_y + H_math.GRADcos(spw_rot) * (20f + spw_start));
                        Events.Singletone.init_param[Events.init_count] = localEVE.SCR[localEx].param_ship[j];
                        Events.Singletone.init_initial_frac[Events.init_count] = frac;
                        Events.Singletone.init_loot[Events.init_count] = localEVE.SCR[localEx].param_loot[j];
                        // Boarding flags are stored only when both reward lists reach index j;
                        // otherwise the slot keeps its previous contents.
                        if (localEVE.SCR[localEx].param_reward_recruitment.Count > j && localEVE.SCR[localEx].param_reward_repair.Count > j)
                        {
                            Events.Singletone.init_boarding_reward_recruitment[Events.init_count] =
                                localEVE.SCR[localEx].param_reward_recruitment[j];
                            Events.Singletone.init_boarding_reward_repair[Events.init_count] =
                                localEVE.SCR[localEx].param_reward_repair[j];
                        }
                    }
                }
            }

            // Ends the explicit-list path before any generated ships are built.
            return;
        }

        // Regular candidates are enemy list entries before the one with ID "Titanic"; junk
        // candidates run from "Junk1" to the end. When "Titanic" is absent, FindIndex returns -1
        // and the regular loops do not run.
        int minIndex = ShipListLoader.SingletoneEnemy.ShipParams.FindIndex(x => x.ID == "Titanic");
        int junkIndex = ShipListLoader.SingletoneEnemy.ShipParams.FindIndex(x => x.ID == "Junk1");
        // One group per faction. Group 0 uses the first faction and turns left; group 1 uses the
        // second and turns right.
        int cicle = 1;
        if (enemyFrac2 != -1)
        {
            cicle++;
        }

        for (int k = 0; k < cicle; k++)
        {
            // Budget in hull points for this group. Example: 500 * 0.4725 rounds to 236.
            int value = Mathf.RoundToInt(enemyTotalHp * valueModifierCoef);
            if (enemyFrac2 != -1)
            {
                // When the player belongs to one of two factions, the opposing group gets 0.11
                // added to its multiplier. Example: 500 * (0.4725 + 0.11) rounds to 291 for that
                // group.
                if (T_Core.MyShip.FracIndex == enemyFrac1 || T_Core.MyShip.FracIndex == enemyFrac1 - 100)
                {
                    if (k == 1)
                    {
                        value = Mathf.RoundToInt(enemyTotalHp * (valueModifierCoef + 0.11f));
                    }
                }

                if (T_Core.MyShip.FracIndex == enemyFrac2 || T_Core.MyShip.FracIndex == enemyFrac2 - 200)
                {
                    if (k == 0)
                    {
                        value = Mathf.RoundToInt(enemyTotalHp * (valueModifierCoef + 0.11f));
                    }
                }
            }

            // The first pick must fit within 0.9 of this value, so the first ship is held to about
            // 0.81 of the budget. Example: 236 → 212 → limit 190.8.
            int spawnValue = Mathf.RoundToInt(value * 0.9f);
            int heaviestHp = 0;
            // True until this group picks its first ship. The fallback searches run only while it
            // is true, so only the first ship of a group may ignore the budget.
            bool escape = true;
            // New random offsets for each group, drawn from the same integer ranges as the
            // explicit path.
            float rotationOffsetGlobal = Random.Range(10, 90);
            float skewingOffsetGlobal = Random.Range(-30, 70);
            // Up to four ships per group. The first two are always tried. Slots 2 and 3 each pass
            // only when Random.Range(0, 100) returns 71–99, a 29% chance.
            for (int l = 0; l < 4; l++)
            {
                if (l != 2 && l != 3 || Random.Range(0, 100) > 70)
                {
                    // Group 1 uses the second faction code and its unadjusted initial code; group
                    // 0 uses the first.
                    int frac = enemyFrac1;
                    int initialFrac = initialEnemyFrac1;
                    if (k != 0)
                    {
                        frac = enemyFrac2;
                        initialFrac = initialEnemyFrac2;
                    }

                    float spw_pos_x = T_Core.MyShip.transform.position.x;
                    float spw_pos_y = T_Core.MyShip.transform.position.z;
                    // Unlike the explicit path, the angle restarts from the player's heading for
                    // every ship, so blocked-spot turns do not carry over.
                    float spw_rot = T_Core.MyShip.Ship_RotationCurr360 + 180f;
                    if (MapOpenedPass)
                    {
                        var localEulerAngles = NewGlobalMap.singletone.ShipPoint.localRotation;
                        spw_rot = -localEulerAngles.eulerAngles.z + 90f;
                    }

                    // Each slot adds 5 more degrees. With offset 30, slot 0 sits 30 degrees off
                    // the heading and slot 1 sits 35 degrees off it.
                    if (k == 0)
                    {
                        spw_rot -= rotationOffsetGlobal + l * 5;
                    }
                    else
                    {
                        spw_rot += rotationOffsetGlobal + l * 5;
                    }

                    ShipParams shipParams = null;
                    // On map number 3 the regular list is used only when Random.value exceeds
                    // 0.85, about 15% of the time; otherwise only junk ships are chosen.
                    if (SavesManager.Profile.map.currentMapNumber != 3 || Random.value > 0.85f)
                    {
                        // The bounds check also ends the loop if "Titanic" lies past the list's
                        // end.
                        for (int i = 0; i < minIndex; i++)
                        {
                            if (i >= ShipListLoader.SingletoneEnemy.ShipParams.Count)
                            {
                                break;
                            }

                            ShipParams shipParams2 = ShipListLoader.SingletoneEnemy.ShipParams[i];
                            // Faction match strips either offset, so code 203 accepts ship
                            // factions 203, 103 and 3.
                            if (shipParams2.Fraction == frac ||
                                shipParams2.Fraction == frac - 100 ||
                                shipParams2.Fraction == frac - 200)
                            {
                                // Keeps the heaviest matching ship under the limit. With limit
                                // 190.8, hulls 120, 180 and 200 give 180; ties keep the first one
                                // found.
                                if (shipParams2.Base_MaxHP_Case > heaviestHp &&
                                    shipParams2.Base_MaxHP_Case <= spawnValue * 0.9f)
                                {
                                    heaviestHp = shipParams2.Base_MaxHP_Case;
                                    shipParams = shipParams2;
                                    escape = false;
                                }
                            }
                        }

                        // Nothing fits and this group has no ship yet: take the first regular ship
                        // of the faction regardless of its hull.
                        if ((shipParams == null) & escape)
                        {
                            for (int i = 0; i < minIndex; i++)
                            {
                                if (i >= ShipListLoader.SingletoneEnemy.ShipParams.Count)
                                {
                                    break;
                                }

                                ShipParams shipParams2 = ShipListLoader.SingletoneEnemy.ShipParams[i];
                                if (shipParams2.Fraction == frac ||
                                    shipParams2.Fraction == frac - 100 ||
                                    shipParams2.Fraction == frac - 200)
                                {
                                    shipParams = shipParams2;
                                    escape = false;
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {   
                        // only junk ships
                        for (int i = junkIndex; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
                        {
                            // Junk search uses the same heaviest-that-fits rule over the range
                            // from "Junk1" to the end of the list.
                            ShipParams shipParams2 = ShipListLoader.SingletoneEnemy.ShipParams[i];
                            if (shipParams2.Fraction == frac ||
                                shipParams2.Fraction == frac - 100 ||
                                shipParams2.Fraction == frac - 200)
                            {
                                if (shipParams2.Base_MaxHP_Case > heaviestHp &&
                                    shipParams2.Base_MaxHP_Case <= spawnValue * 0.9f)
                                {
                                    heaviestHp = shipParams2.Base_MaxHP_Case;
                                    shipParams = shipParams2;
                                    escape = false;
                                }
                            }
                        }
                    }

                    // Reached also when the regular search found nothing. In that case the group's
                    // first ship falls back to the first junk ship of the faction.
                    if ((shipParams == null) & escape)
                    {
                        for (int i = junkIndex; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
                        {
                            ShipParams shipParams2 = ShipListLoader.SingletoneEnemy.ShipParams[i];
                            if (shipParams2.Fraction == frac ||
                                shipParams2.Fraction == frac - 100 ||
                                shipParams2.Fraction == frac - 200)
                            {
                                shipParams = shipParams2;
                                escape = false;
                                break;
                            }
                        }
                    }

                    // Nothing fits the remaining budget, so the rest of this group's slots are
                    // skipped.
                    if (shipParams == null)
                    {
                        break;
                    }

                    // Budget shrinks by each chosen hull, and later picks use a 0.9 limit on what
                    // remains. Example: 236 - 180 = 56, so the next ship must be at most 50.4.
                    value -= shipParams.Base_MaxHP_Case;
                    spawnValue = value;
                    heaviestHp = 0;
                    // Same radius rule as the explicit path: 23 units on the map and 32 otherwise.
                    float spw_start = 3f;
                    if (!MapOpenedPass)
                    {
                        spw_start += 9f;
                    }

                    // Same open-water search as the explicit path, but the outer probes sit 13
                    // degrees to either side and the turn direction comes from the group.
                    int spw_count = 0;
                    while (true)
                    {
                        spw_count++;
                        Vector3 pos_total = new Vector3(spw_pos_x + H_math.GRADsin(spw_rot - 13f) * (20f + spw_start), 10f,
                            spw_pos_y + H_math.GRADcos(spw_rot - 13f) * (20f + spw_start));
                        Vector3 pos1 = new Vector3(spw_pos_x + H_math.GRADsin(spw_rot) * (20f + spw_start), 10f,
                            spw_pos_y + H_math.GRADcos(spw_rot) * (20f + spw_start));
                        Vector3 pos2 = new Vector3(spw_pos_x + H_math.GRADsin(spw_rot + 13f) * (20f + spw_start), 10f,
                            spw_pos_y + H_math.GRADcos(spw_rot + 13f) * (20f + spw_start));
                        if (!Physics.Raycast(pos1, Vector3.down, 12f) && !Physics.Raycast(pos_total, Vector3.down, 12f) && !Physics.Raycast(pos2, Vector3.down, 12f))
                        {
                            break;
                        }

                        if (k == 0)
                        {
                            spw_rot -= 7f;
                        }
                        else
                        {
                            spw_rot += 7f;
                        }

                        // After 21 failed tests the last turned angle is used untested.
                        if (spw_count > 20)
                        {
                            break;
                        }
                    }

                    // Generated ships spawn with no loot list. The unadjusted faction code goes in
                    // the argument where the explicit path passes the adjusted one.
                    if (MapOpenedPass)
                    {
                        bool as_quest = false;
                        if (localEVE != null)
                        {
                            as_quest = localEVE.HAVE_QWEST || localEVE.IS_LEGEND;
                        }

                        // Facing is the final angle plus the group's shared random skew.
                        T_Core.MySelf.InitShipAsPlayer(shipParams, 0, frac, spw_pos_x + H_math.GRADsin(spw_rot) * (20f + spw_start),
                            spw_pos_y + H_math.GRADcos(spw_rot) * (20f + spw_start), spw_rot + skewingOffsetGlobal, false, true, 0.7f,
                            as_quest, false, initialFrac, null);
                        // Like the explicit path, the newest ship becomes the aggro and vision
                        // target.
                        NewControlling.EnemyInAGR = T_Core.LastSpounedShip;
                        NewControlling.EnemyInVISION = T_Core.LastSpounedShip;
                        if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
                        {
                            Journal.singletone.Close_Journal();
                        }

                        T_Core.LastSpounedShip.InitedFromHere = localEVE;
                    }
                    else
                    {
                        // init_count is advanced before any slot is written.
                        Events.Singletone.InitEventThis = localEVE;
                        Events.init_count++;
                        // Set before the bounds check below, so the flag can be written even when
                        // the increment is then rolled back.
                        if (Events.Singletone.init_as_questChangeTeam.Length > Events.init_count)
                        {
                            Events.Singletone.init_as_questChangeTeam[Events.init_count] = true;
                        }

                        // Unlike the explicit path, the limit here is the full length, so the last
                        // slot can be used. Loot and boarding-reward slots are not written for
                        // generated ships.
                        if (Events.init_count >= Events.Singletone.init_as_quest.Length)
                        {
                            Events.init_count--;
                        }
                        else
                        {
                            if (Events.Singletone.initEventThis == null)
                            {
                                Events.Singletone.init_as_quest[Events.init_count] = false;
                            }
                            else
                            {
                                Events.Singletone.init_as_quest[Events.init_count] =
                                    Events.Singletone.initEventThis.HAVE_QWEST ||
                                    Events.Singletone.initEventThis.IS_LEGEND;
                            }

                            // Stores the adjusted faction, while the initial-faction slot keeps
                            // the unadjusted code.
                            Events.Singletone.init_frac[Events.init_count] = frac;
                            Events.Singletone.init_angle[Events.init_count] = spw_rot + 20f;
                            Events.Singletone.init_coord[Events.init_count] =
                                new Vector2(spw_pos_x + H_math.GRADsin(spw_rot) * (20f + spw_start),
                                    spw_pos_y + H_math.GRADcos(spw_rot) * (20f + spw_start));
                            // The chosen ShipParams reference itself is stored, not a scaled copy.
                            Events.Singletone.init_param[Events.init_count] = shipParams;
                            Events.Singletone.init_initial_frac[Events.init_count] = initialFrac;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves the fight command without spawning. Each enemy counts as beaten only if the player
    /// holds enough heavy cannonballs. A win grants loot, reputation changes, event progress and
    /// XP, while every enemy, won or lost, damages the player's ship. Unlike SpawnEnemyShip, it
    /// does not check MyShip, localEx or param_int length first.
    /// </summary>
    public static void AutoFight(NewEvent localEVE, int localEx)
    {
        int exp = 0;
        // Same hull budget base as SpawnEnemyShip.
        float enemyTotalHp = (T_Core.MyShip.case_HP.Get() * 3 + T_Core.MyShip.Max_HP_case.Get()) * 0.25f;
        int enemyFrac1 = -1;
        int enemyFrac2 = -1;
        // Same faction encoding: raw index plus 100 for the first faction and plus 200 for the
        // second.
        enemyFrac1 = localEVE.SCR[localEx].param_int[3] + 100;
        if (localEVE.SCR[localEx].param_int[4] != -1)
        {
            enemyFrac2 = localEVE.SCR[localEx].param_int[4] + 200;
        }

        // With two factions, a faction whose base index equals the player's is replaced by the
        // player's bare index. Both the 100 and the 200 offset are tested for each.
        if (enemyFrac2 != -1)
        {
            if (enemyFrac1 - 100 == T_Core.MyShip.FracIndex || enemyFrac1 - 200 == T_Core.MyShip.FracIndex)
            {
                enemyFrac1 = T_Core.MyShip.FracIndex;
            }

            if (enemyFrac2 - 100 == T_Core.MyShip.FracIndex || enemyFrac2 - 200 == T_Core.MyShip.FracIndex)
            {
                enemyFrac2 = T_Core.MyShip.FracIndex;
            }
        }

        // Same strength multiplier as SpawnEnemyShip, including the 1.35 factor for two factions
        // and the difficulty scale.
        float valueModifierCoef = localEVE.SCR[localEx].param_int[2] * 0.01f;
        if (enemyFrac2 != -1)
        {
            valueModifierCoef *= 1.35f;
        }

        valueModifierCoef *= Random.Range(0.3f, 0.4f);
        valueModifierCoef *= SavesManager.Instance.Settings.difficulty;
        // Screen shake and three hit sounds at the origin, with random volumes and the delays
        // passed as last argument.
        H_camera.ShakeOnce(30f);
        H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[0], Vector3.zero, Random.Range(0.1f, 0.5f), 20.2f, 20f);
        H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[1], Vector3.zero, Random.Range(0.1f, 0.5f), 20.2f, 30f);
        H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[Random.Range(2, 3)], Vector3.zero, Random.Range(0.1f, 0.5f), 20.2f, 40f);
        // Explicit list path: fights exactly the listed ships. Otherwise ships are picked from the
        // budget as in SpawnEnemyShip.
        if (localEVE.SCR[localEx].param_int_extra1.Count > 0)
        {
            for (int j = 0; j < localEVE.SCR[localEx].param_int_extra1.Count; j++)
            {
                // Only entries with a flag of 1 or more are fought; flag 0 entries are skipped
                // with no damage.
                if (localEVE.SCR[localEx].param_int_extra1[j] < 1)
                {
                    continue;
                }

                // One heavy cannonball is needed per 7 hull points, with integer division.
                // Example: hull 180 needs 25.
                int shootsNeedOnShipCount = localEVE.SCR[localEx].param_ship[j].Base_MaxHP_Case / 7;
                int shootsCount = 0;
                // Counts stock only in slots where itemWhere is 0 with a valid product and a
                // positive count, and only cannonballs with case damage above 3.
                for (int k = 0; k < SavesManager.Profile.itemCount.Length; k++)
                {
                    if (SavesManager.Profile.itemWhere[k] != 0 || SavesManager.Profile.itemProduct[k] < 0)
                    {
                        continue;
                    }

                    int itemCount = SavesManager.Profile.itemCount[k];
                    if (itemCount <= 0)
                    {
                        continue;
                    }

                    Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[k]];
                    if (tovar._damage_case > 3 && tovar._Type == AWE_global.SlotType.Canonballs)
                    {
                        shootsCount += itemCount;
                    }
                }

                // Win branch. Otherwise the lose branch below only damages the player.
                if (shootsCount >= shootsNeedOnShipCount)
                {
                    // Each loot line rolls separately.
                    if (localEVE.SCR[localEx].param_loot[j] != null)
                    {
                        for (int l = 0; l < localEVE.SCR[localEx].param_loot[j].TowarIndex.Length; l++)
                        {
                            // Drop chance is 60% of the listed chance. Example: 50 becomes 30, and
                            // Random.Range(0, 100) passes for 30 of its 100 values.
                            if (Random.Range(0, 100) < localEVE.SCR[localEx].param_loot[j].TowarChance[l] * 0.6f)
                            {
                                int profit = Mathf.RoundToInt(
                                    Random.Range(localEVE.SCR[localEx].param_loot[j].TowarMin[l],
                                        localEVE.SCR[localEx].param_loot[j].TowarMax[l]));
                                // Index -2 pays 13 piastres per unit and -1 pays one per unit. Any
                                // other index is an item added to the inventory with a
                                // notification.
                                if (localEVE.SCR[localEx].param_loot[j].TowarIndex[l] == -2)
                                {
                                    SavesManager.Profile.ChangePiastres(profit * 13);
                                    Analytics.singletone.EventPiastrIn("AutoFight", (profit * 13).ToString());
                                }
                                else if (localEVE.SCR[localEx].param_loot[j].TowarIndex[l] == -1)
                                {
                                    SavesManager.Profile.ChangePiastres(profit);
                                    Analytics.singletone.EventPiastrIn("AutoFight", profit.ToString());
                                }
                                else
                                {
                                    // The notification's flag argument is true only for flags and
                                    // faction items.
                                    Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[
                                        localEVE.SCR[localEx].param_loot[j].TowarIndex[l]];
                                    SavesManager.Profile.AddTovarUNIVERSAL(
                                        localEVE.SCR[localEx].param_loot[j].TowarIndex[l], profit);
                                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "+" + profit + " ",
                                        tovar._Type == AWE_global.SlotType.Flag ||
                                        tovar._Type == AWE_global.SlotType.Fraction, false, true);
                                }
                            }
                        }
                    }

                    // Spends the needed cannonballs stack by stack in slot order with the same
                    // filter. Example: a need of 25 over stacks of 10 and 30 takes 10, then 15.
                    for (int k = 0; k < SavesManager.Profile.itemCount.Length; k++)
                    {
                        if (SavesManager.Profile.itemWhere[k] != 0 || SavesManager.Profile.itemProduct[k] < 0)
                        {
                            continue;
                        }

                        int itemCount = SavesManager.Profile.itemCount[k];
                        if (itemCount <= 0)
                        {
                            continue;
                        }

                        Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[k]];
                        if (tovar._damage_case <= 3 || tovar._Type != AWE_global.SlotType.Canonballs)
                        {
                            continue;
                        }

                        if (itemCount < shootsNeedOnShipCount)
                        {
                            // Statistics grow only when removal succeeds, but the notification is
                            // shown and the need reduced either way.
                            if (SavesManager.Profile.DecTowarUNIVERSAL(tovar._SysIndex, itemCount))
                            {
                                SavesManager.Statictics.canonballsShoot += itemCount;
                            }

                            H_Notify.AddNotify(
                                ConfigPanel.GetIconTovar(tovar), 5f, false, "-" + itemCount + " ", false, true);
                            shootsNeedOnShipCount -= itemCount;
                        }
                        else
                        {
                            if (SavesManager.Profile.DecTowarUNIVERSAL(tovar._SysIndex, shootsNeedOnShipCount))
                            {
                                SavesManager.Statictics.canonballsShoot += shootsNeedOnShipCount;
                            }

                            H_Notify.AddNotify(
                                ConfigPanel.GetIconTovar(tovar), 5f, false,
                                "-" + shootsNeedOnShipCount + " ", false, true);
                            shootsNeedOnShipCount = 0;
                        }

                        if (shootsNeedOnShipCount == 0)
                        {
                            break;
                        }
                    }

                    // Each win adds a kill and a morale change.
                    SavesManager.Statictics.kills++;
                    NewControlling.singletone.ChangeMorale(10, 8, 6);
                    // Beating your own faction costs both point amounts with it. Beating another
                    // costs frac_points with that faction and, unless it is faction 1, gives
                    // frac_points_allay to the player's faction.
                    if (T_Core.MyShip.FracIndex == localEVE.SCR[localEx].param_ship[j].Fraction)
                    {
                        SavesManager.Fractions.ChangeFrac2Player(localEVE.SCR[localEx].param_ship[j].Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
                    }
                    else
                    {
                        SavesManager.Fractions.ChangeFrac2Player(localEVE.SCR[localEx].param_ship[j].Fraction, -AdvCnfg.frac_points);
                        if (localEVE.SCR[localEx].param_ship[j].Fraction != 1)
                        {
                            SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
                        }
                    }

                    // Advances "destroyed enemies" counters in every enabled event, scanning from
                    // its current line until the first line with DO or WAIT set.
                    foreach (NewEvent iterationEVE in Events.Singletone.NewEventsList)
                    {
                        if (iterationEVE.ENABLE.Get() != 1)
                        {
                            continue;
                        }

                        int execline = iterationEVE.EXE.Get();
                        for (int k = execline; k < iterationEVE.SCR.Count; k++)
                        {
                            // A line is examined when it is the event's current, non-waiting line,
                            // or on every line whenever localEx differs from that event's current
                            // line.
                            if (k == execline && !iterationEVE.SCR[k].WAIT || localEx != execline)
                            {
                                if (iterationEVE.SCR[k].DO || iterationEVE.SCR[k].WAIT)
                                {
                                    break;
                                }

                                // Counts only when the condition names no faction (-1) or the
                                // beaten ship's faction. It counts once per event.
                                if (iterationEVE.SCR[k].type == CommandTypes.IfDoneEnemyDestructions)
                                {
                                    if (iterationEVE.SCR[k].param_int[0] == -1 ||
                                        localEVE.SCR[localEx].param_ship[j].Fraction ==
                                        iterationEVE.SCR[k].param_int[0])
                                    {
                                        iterationEVE.SCR[k].param_int_save++;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    // For the triggering event, scanning from its current line stops at the first
                    // DO or WAIT line. Before that it either counts an
                    // IfEnemyDestroyedInPreviousFight line or bumps the matching conditions in a
                    // MultiChice found on the next line.
                    if (localEVE.ENABLE.Get() == 1)
                    {
                        int execline = localEVE.EXE.Get();
                        for (int k = execline; k < localEVE.SCR.Count; k++)
                        {
                            if (k == execline && !localEVE.SCR[k].WAIT || k != execline)
                            {
                                if (localEVE.SCR[k].DO || localEVE.SCR[k].WAIT)
                                {
                                    break;
                                }

                                if (localEVE.SCR[k].type == CommandTypes.IfEnemyDestroyedInPreviousFight)
                                {
                                    localEVE.SCR[k].param_int_save++;
                                    break;
                                }

                                // The MultiChice test looks at execline + 1 rather than k, so it
                                // can fire while k is still on the current line.
                                if (execline + 1 < localEVE.SCR.Count &&
                                    localEVE.SCR[execline + 1].type == CommandTypes.MultiChice)
                                {
                                    foreach (OptionsForTask option in localEVE.SCR[execline + 1].multiChoice)
                                    {
                                        foreach (TaskCondition condition in option.conditions)
                                        {
                                            if (condition.type == TaskTypes.IfDestroyedInPreviousFight)
                                            {
                                                condition.counterForTask++;
                                            }
                                        }
                                    }

                                    break;
                                }
                            }
                        }
                    }

                    // XP from the beaten ship is gathered here and granted once at the end.
                    exp += localEVE.SCR[localEx].param_ship[j].XP_and_POP;
                    // Win damage is 30% of max hull and 22% of max sails.
                    int HealthCutCase = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * .3f);
                    int HealthCutParus = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * .22f);
                    // Limits the cut so the part keeps 12% of its maximum. Example: max 1000 and
                    // hull 350: the 300 cut would leave 50, below 120, so the cut becomes 230.
                    if (T_Core.MyShip.case_HP.Get() - HealthCutCase <= T_Core.MyShip.Max_HP_case.Get() * .12f)
                    {
                        HealthCutCase = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - T_Core.MyShip.Max_HP_case.Get() * .12f);
                    }

                    if (T_Core.MyShip.parus_HP.Get() - HealthCutParus <= T_Core.MyShip.Max_HP_parus.Get() * .12f)
                    {
                        HealthCutParus = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - T_Core.MyShip.Max_HP_parus.Get() * .12f);
                    }

                    // The third argument is half the hull cut.
                    T_Core.MyShip.DamageShip(HealthCutCase, HealthCutParus, HealthCutCase / 2, 0, true, false);
                }
                else
                {
                    // A lost fight costs more: 40% of max hull and 30% of max sails, with the same
                    // 12% limit.
                    int HealthCutCase = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * .4f);
                    int HealthCutParus = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * .3f);
                    if (T_Core.MyShip.case_HP.Get() - HealthCutCase <= T_Core.MyShip.Max_HP_case.Get() * .12f)
                    {
                        HealthCutCase = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - T_Core.MyShip.Max_HP_case.Get() * .12f);
                    }

                    if (T_Core.MyShip.parus_HP.Get() - HealthCutParus <= T_Core.MyShip.Max_HP_parus.Get() * .12f)
                    {
                        HealthCutParus = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - T_Core.MyShip.Max_HP_parus.Get() * .12f);
                    }

                    T_Core.MyShip.DamageShip(HealthCutCase, HealthCutParus, HealthCutCase / 2, 0, true, false);
                }
            }
        }
        else
        {
            // Generated path: builds the same one or two groups as SpawnEnemyShip and fights each
            // chosen ship.
            int cicle = 1;
            if (enemyFrac2 != -1)
            {
                cicle++;
            }

            for (int k = 0; k < cicle; k++)
            {
                // Group budget as in SpawnEnemyShip. Here a group facing a faction whose code is
                // below 100 gets half the multiplier instead of a bonus.
                int value = Mathf.RoundToInt(enemyTotalHp * valueModifierCoef);
                if (enemyFrac2 != -1)
                {
                    if (enemyFrac1 < 100 && k == 1)
                    {
                        value = Mathf.RoundToInt(enemyTotalHp * (valueModifierCoef * 0.5f));
                    }

                    if (enemyFrac2 < 100 && k == 0)
                    {
                        value = Mathf.RoundToInt(enemyTotalHp * (valueModifierCoef * 0.5f));
                    }
                }

                int spawnValue = Mathf.RoundToInt(value * .9f);
                int heaviestHp = 0;
                bool escape = true;
                // Same slot rule: two ships always, the third and fourth at 29% each.
                for (int l = 0; l < 4; l++)
                {
                    if (l != 2 && l != 3 || Random.Range(0, 100) > 70)
                    {
                        int frac = enemyFrac1;
                        if (k != 0)
                        {
                            frac = enemyFrac2;
                        }

                        ShipParams shipParams = null;
                        // Here the whole enemy list is searched, with no Titanic, junk or map-3
                        // split.
                        for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
                        {
                            ShipParams shipParams2 = ShipListLoader.SingletoneEnemy.ShipParams[i];
                            if (shipParams2.Fraction == frac ||
                                shipParams2.Fraction == frac - 100 ||
                                shipParams2.Fraction == frac - 200)
                            {
                                if (shipParams2.Base_MaxHP_Case > heaviestHp &&
                                    shipParams2.Base_MaxHP_Case <= spawnValue * 0.9f)
                                {
                                    heaviestHp = shipParams2.Base_MaxHP_Case;
                                    shipParams = shipParams2;
                                    escape = false;
                                }
                            }
                        }

                        // The first ship of a group falls back to the first ship of that faction
                        // when nothing fits the budget.
                        if ((shipParams == null) & escape)
                        {
                            for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
                            {
                                ShipParams shipParams2 = ShipListLoader.SingletoneEnemy.ShipParams[i];
                                if (shipParams2.Fraction == frac ||
                                    shipParams2.Fraction == frac - 100 ||
                                    shipParams2.Fraction == frac - 200)
                                {
                                    shipParams = shipParams2;
                                    escape = false;
                                    break;
                                }
                            }
                        }

                        if (shipParams == null)
                        {
                            break;
                        }

                        // Budget shrinks by each chosen hull, as in SpawnEnemyShip.
                        value -= shipParams.Base_MaxHP_Case;
                        spawnValue = value;
                        heaviestHp = 0;
                        // Only codes of 100 or more are fought. A ship chosen for a bare faction
                        // index uses up budget but brings no ammo use, loot, damage or counters.
                        if (frac >= 100)
                        {
                            // Same one cannonball per 7 hull points as the explicit path, counted
                            // with the same filter.
                            int shootsNeedOnShip = shipParams.Base_MaxHP_Case / 7;
                            int shootsCount = 0;
                            for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
                            {
                                if (SavesManager.Profile.itemWhere[i] != 0 || SavesManager.Profile.itemProduct[i] < 0)
                                {
                                    continue;
                                }

                                int itemCount = SavesManager.Profile.itemCount[i];
                                if (itemCount <= 0)
                                {
                                    continue;
                                }

                                Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[i]];
                                if (tovar._damage_case > 3 && tovar._Type == AWE_global.SlotType.Canonballs)
                                {
                                    shootsCount += itemCount;
                                }
                            }

                            if (shootsCount >= shootsNeedOnShip)
                            {
                                // Loot comes from the ship definition's own ShipLoot, at the same
                                // 60% chance.
                                if (shipParams.ShipLoot != null)
                                {
                                    for (int i = 0; i < shipParams.ShipLoot.TowarIndex.Length; i++)
                                    {
                                        if (Random.Range(0, 100) < shipParams.ShipLoot.TowarChance[i] * 0.6f)
                                        {
                                            int profit = Mathf.RoundToInt(Random.Range(
                                                shipParams.ShipLoot.TowarMin[i],
                                                shipParams.ShipLoot.TowarMax[i]));
                                            if (shipParams.ShipLoot.TowarIndex[i] == -2)
                                            {
                                                SavesManager.Profile.ChangePiastres(profit * 13);
                                                Analytics.singletone.EventPiastrIn("AutoFight", (profit * 13).ToString());
                                            }
                                            else if (shipParams.ShipLoot.TowarIndex[i] == -1)
                                            {
                                                SavesManager.Profile.ChangePiastres(profit);
                                                Analytics.singletone.EventPiastrIn("AutoFight", profit.ToString());
                                            }
                                            else
                                            {
                                                Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[shipParams.ShipLoot.TowarIndex[i]];
                                                SavesManager.Profile.AddTovarUNIVERSAL(shipParams.ShipLoot.TowarIndex[i], profit);
                                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "+" + profit + " ", tovar._Type == AWE_global.SlotType.Flag ||
                                                    tovar._Type == AWE_global.SlotType.Fraction, false, true);
                                            }
                                        }
                                    }
                                }

                                // Same stack-by-stack spending as the explicit path.
                                for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
                                {
                                    if (SavesManager.Profile.itemWhere[i] != 0 ||
                                        SavesManager.Profile.itemProduct[i] < 0)
                                    {
                                        continue;
                                    }

                                    int itemCount = SavesManager.Profile.itemCount[i];
                                    if (itemCount <= 0)
                                    {
                                        continue;
                                    }

                                    Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[i]];
                                    if (tovar._damage_case <= 3 || tovar._Type != AWE_global.SlotType.Canonballs)
                                    {
                                        continue;
                                    }

                                    if (itemCount < shootsNeedOnShip)
                                    {
                                        if (SavesManager.Profile.DecTowarUNIVERSAL(tovar._SysIndex, itemCount))
                                        {
                                            SavesManager.Statictics.canonballsShoot += itemCount;
                                        }

                                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "-" + itemCount + " ", false, true);
                                        shootsNeedOnShip -= itemCount;
                                    }
                                    else
                                    {
                                        if (SavesManager.Profile.DecTowarUNIVERSAL(tovar._SysIndex, shootsNeedOnShip))
                                        {
                                            SavesManager.Statictics.canonballsShoot += shootsNeedOnShip;
                                        }

                                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "-" + shootsNeedOnShip + " ", false, true);
                                        shootsNeedOnShip = 0;
                                    }

                                    if (shootsNeedOnShip == 0)
                                    {
                                        break;
                                    }
                                }

                                // Kills, morale and reputation follow the same rules as the
                                // explicit path.
                                SavesManager.Statictics.kills++;
                                NewControlling.singletone.ChangeMorale(10, 8, 6);
                                if (T_Core.MyShip.FracIndex == shipParams.Fraction)
                                {
                                    SavesManager.Fractions.ChangeFrac2Player(shipParams.Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
                                }
                                else
                                {
                                    SavesManager.Fractions.ChangeFrac2Player(shipParams.Fraction, -AdvCnfg.frac_points);
                                    if (shipParams.Fraction != 1)
                                    {
                                        SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
                                    }
                                }

                                // Same scan as the explicit path for IfDoneEnemyDestructions
                                // counters in other events.
                                foreach (NewEvent iterationEVE in Events.Singletone.NewEventsList)
                                {
                                    if (iterationEVE.ENABLE.Get() != 1)
                                    {
                                        continue;
                                    }

                                    int execline = iterationEVE.EXE.Get();
                                    for (int l2 = execline; l2 < iterationEVE.SCR.Count; l2++)
                                    {
                                        if (l2 == execline && !iterationEVE.SCR[l2].WAIT || localEx != execline)
                                        {
                                            if (iterationEVE.SCR[l2].DO || iterationEVE.SCR[l2].WAIT)
                                            {
                                                break;
                                            }

                                            if (iterationEVE.SCR[l2].type == CommandTypes.IfDoneEnemyDestructions)
                                            {
                                                if (iterationEVE.SCR[l2].param_int[0] == -1 ||
                                                    shipParams.Fraction == iterationEVE.SCR[l2].param_int[0])
                                                {
                                                    iterationEVE.SCR[l2].param_int_save++;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                // For the triggering event, only the line right after its current
                                // one is checked. It can be an IfEnemyDestroyedInPreviousFight
                                // line or a MultiChice whose matching conditions are bumped.
                                if (localEVE != null && localEVE.ENABLE.Get() == 1)
                                {
                                    int l2 = localEVE.EXE.Get();
                                    if (l2 + 1 < localEVE.SCR.Count && localEVE.SCR[l2 + 1].type == CommandTypes.IfEnemyDestroyedInPreviousFight)
                                    {
                                        localEVE.SCR[l2 + 1].param_int_save++;
                                    }

                                    if (l2 + 1 < localEVE.SCR.Count &&
                                        localEVE.SCR[l2 + 1].type == CommandTypes.MultiChice)
                                    {
                                        foreach (OptionsForTask option in localEVE.SCR[l2 + 1].multiChoice)
                                        {
                                            foreach (TaskCondition condition in option.conditions)
                                            {
                                                if (condition.type == TaskTypes.IfDestroyedInPreviousFight)
                                                {
                                                    condition.counterForTask++;
                                                }
                                            }
                                        }
                                    }
                                }

                                // Random.Range(0, 100) below 7 gives a 7% chance per win of also
                                // counting as a boarding.
                                if (Random.Range(0, 100) < 7)
                                {
                                    if (localEVE != null && localEVE.ENABLE.Get() == 1)
                                    {
                                        int l2 = localEVE.EXE.Get();
                                        if (l2 + 1 < localEVE.SCR.Count &&
                                            localEVE.SCR[l2 + 1].type == CommandTypes.IfBoardedInPreviousFight)
                                        {
                                            localEVE.SCR[l2 + 1].param_int_save++;                                        
                                        }

                                        if (l2 + 1 < localEVE.SCR.Count &&
                                            localEVE.SCR[l2 + 1].type == CommandTypes.MultiChice)
                                        {
                                            foreach (OptionsForTask option in localEVE.SCR[l2 + 1].multiChoice)
                                            {
                                                foreach (TaskCondition condition in option.conditions)
                                                {
                                                    if (condition.type == TaskTypes.IfBoardedInPreviousFight)
                                                    {
                                                        condition.counterForTask++;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Boarding counters in other events use the same scan as the
                                    // destruction counters.
                                    foreach (NewEvent iterationEVE in Events.Singletone.NewEventsList)
                                    {
                                        if (iterationEVE.ENABLE.Get() != 1)
                                        {
                                            continue;
                                        }

                                        int execline = iterationEVE.EXE.Get();
                                        for (int l2 = execline; l2 < iterationEVE.SCR.Count; l2++)
                                        {
                                            if (l2 == execline && !iterationEVE.SCR[l2].WAIT || localEx != execline)
                                            {
                                                if (iterationEVE.SCR[l2].DO || iterationEVE.SCR[l2].WAIT)
                                                {
                                                    break;
                                                }

                                                if (iterationEVE.SCR[l2].type == CommandTypes.IfDoneBoardings)
                                                {
                                                    if (iterationEVE.SCR[l2].param_int[0] == -1 ||
                                                        shipParams.Fraction == iterationEVE.SCR[l2].param_int[0])
                                                    {
                                                        iterationEVE.SCR[l2].param_int_save++;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // XP is gathered for the final grant.
                                exp += shipParams.XP_and_POP;
                                {
                                    // Generated wins cost less: 10% of max hull and 7% of max
                                    // sails, with the same 12% limit.
                                    int HealthCutCase = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * .1f);
                                    int HealthCutParus =
                                        Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * .07f);
                                    if (T_Core.MyShip.case_HP.Get() - HealthCutCase <=
                                        T_Core.MyShip.Max_HP_case.Get() * .12f)
                                    {
                                        HealthCutCase = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() -
                                                                         T_Core.MyShip.Max_HP_case.Get() * .12f);
                                    }

                                    if (T_Core.MyShip.parus_HP.Get() - HealthCutParus <=
                                        T_Core.MyShip.Max_HP_parus.Get() * .12f)
                                    {
                                        HealthCutParus = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() -
                                                                          T_Core.MyShip.Max_HP_parus.Get() * .12f);
                                    }

                                    T_Core.MyShip.DamageShip(HealthCutCase, HealthCutParus, HealthCutCase / 2, 0,
                                        true, false);
                                }
                            }
                            else
                            {
                                // A generated loss costs 35% of max hull and 20% of max sails.
                                int HealthCutCase = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * .35f);
                                int HealthCutParus = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * .2f);
                                if (T_Core.MyShip.case_HP.Get() - HealthCutCase <=
                                    T_Core.MyShip.Max_HP_case.Get() * .12f)
                                {
                                    HealthCutCase = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() -
                                                                     T_Core.MyShip.Max_HP_case.Get() * .12f);
                                }

                                if (T_Core.MyShip.parus_HP.Get() - HealthCutParus <=
                                    T_Core.MyShip.Max_HP_parus.Get() * .12f)
                                {
                                    HealthCutParus = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() -
                                                                      T_Core.MyShip.Max_HP_parus.Get() * .12f);
                                }

                                T_Core.MyShip.DamageShip(HealthCutCase, HealthCutParus, HealthCutCase / 2, 0, true,
                                    false);
                            }
                        }
                    }
                }
            }
        }

        // Accumulated damage totals are zeroed once all cuts are applied.
        ConfigPanel.DamageAccumC = 0;
        ConfigPanel.DamageAccumP = 0;
        // XP is granted only on a roll of 51–99 (49%), and then halved with a minimum of 1.
        // Example: 3 becomes 1.
        if (exp > 0 && Random.Range(0, 100) > 50)
        {
            exp /= 2;
            if (exp == 0)
            {
                exp = 1;
            }

            SavesManager.Profile.ChangeXpPoints(exp);
        }

        // Marks the event's answer as passed forward before saving.
        localEVE.Answer_FORVARD = true;
        // One save after every inventory, reputation, XP and event-counter change of this fight.
        H_Core.GLOBAL_SAVE(true, true, true, true);
    }

    /// <summary>
    /// Builds a weaker ShipParams from original.Copy(), scaling six stats by 0.7 and rounding down.
    /// Example: hull 125 becomes 87.
    /// </summary>
    private static ShipParams DecreaseShipParams(ShipParams original)
    {
        ShipParams shipParams = original.Copy();
        shipParams._PrecissionOnUs = Mathf.FloorToInt(shipParams._PrecissionOnUs * 0.7f);
        shipParams.Base_Speed = Mathf.FloorToInt(shipParams.Base_Speed * 0.7f);
        shipParams.Base_Shoot_count = Mathf.FloorToInt(shipParams.Base_Shoot_count * 0.7f);
        shipParams.Base_Precission = Mathf.FloorToInt(shipParams.Base_Precission * 0.7f);
        shipParams.Base_MaxHP_Case = Mathf.FloorToInt(shipParams.Base_MaxHP_Case * 0.7f);
        shipParams.Base_MaxHP_Team = Mathf.FloorToInt(shipParams.Base_MaxHP_Team * 0.7f);
        return shipParams;
    }
}
