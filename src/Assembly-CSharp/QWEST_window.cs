/*
 * Drives a town quest window: CallWindow opens or closes it, and Run_QWEST starts the chosen
 * quest. Opening reads the fort's faction from Events.InTownFortFraction, stores it in `fraction`,
 * and either fills faction reputation and ten quest slots or hands off to LoadSpecialTown for the
 * player's own DLC town (when DLC_TOWN is on) or the academy town (`fraction` == -2). A quest
 * counts as taken when its event, or a matching cooldown event, is enabled in
 * Events.NewEventsList, and Run_QWEST enables that same event by rebuilding the ID from
 * `fraction`. CALL_SPEC runs the per-faction perks selected by a numeric code. OnLanguageChanged
 * redoes the text while subscribed between OnEnable and OnDisable, and OnDisable undoes the layout
 * changes LoadSpecialTown makes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QWEST_window : MonoBehaviour
{
public static QWEST_window singletone;

public GameObject MyWindow;

public Text Frac_describe;

public Text Frac_specialization;

public Image FlagOnTop;

public Text ReputatoionText;

public Text ReputatoionPoints;

public Slider ReputatoionBar;

public Text[] qwests_titles;

public Button[] qwests_buttons;

public Text[] qwests_available;

public RectTransform Fraction_spec_panel;

public GameObject[] Fraction_spec_button;

public GameObject OrdenDLC;

[SerializeField]
private GameObject FRAC_reputation_FLAG;

[SerializeField]
private GameObject FRAC_reputation_Shadow;

[SerializeField]
private Sprite fraction_spec_button_mobile_img;

[SerializeField]
private HelpContentData HelpData;

[SerializeField]
private HelpContentData HelpDataSpecial;

[SerializeField]
private AdvertisingTimer adTimerPrefab;

private Vector3 fracSpecializationPos;

/// <summary>
/// Set to true to skip the academy rule that each quest needs the one before it; only
/// LoadSpecialTown reads it.
/// </summary>
[HideInInspector]
public static bool cheatUnlockAcademyQuests;

/// <summary>
/// Width and height LoadSpecialTown gives Frac_specialization in the player's own town; OnDisable
/// restores fracTextSmallSize.
/// </summary>
private static readonly Vector2 fracTextBigSize = new Vector2(1600f, 270f);

private static readonly Vector2 fracTextSmallSize = new Vector2(700f, 270f);

private static Vector3 fracTextStartPos = new Vector3(-243.4f, 67.4f, 0f);

public Slider Artef_energy;

public Text Bank_output;

/// <summary>
/// Faction of the fort the window was last opened in, taken from Events.InTownFortFraction; -2
/// marks the academy town and -1 means the window has not been opened yet. Run_QWEST and
/// OnLanguageChanged build quest IDs and text keys from it.
/// </summary>
private int fraction = -1;

public void InitForFreeVersion()
{
}

/// <summary>
/// Number is the zero-based slot, so the ID uses Number + 1. For example, fraction 4 and slot 0
/// give "Frac_4_1", which becomes "DLCFrac_4_1" on map 3. The map-3 test wins over the own-town
/// test, and both win over the academy test.
/// </summary>
public void Run_QWEST(int Number)
{
string questId = "Frac_" + fraction + "_" + (Number + 1);
if (SavesManager.Profile.map.currentMapNumber == 3)
{
questId = "DLC" + questId;
}
else if (OurTownScript.Singleton.InOurTown())
{
questId = "DLC_Town_Quest_" + (Number + 1);
}
else if (fraction == -2)
{
questId = "t_quest_" + (Number + 1);
}
bool found = false;
Events events = Events.Singletone;
for (int i = 0; i < events.NewEventsList.Count; i++)
{
// Only the first event with a matching ID is started.
if (events.NewEventsList[i].ID == questId)
{
MyWindow.SetActive(value: false);
if (PirateAnimation.singletone != null)
{
PirateAnimation.singletone.gameObject.SetActive(value: true);
H_camera.ChangeCamera("CameraNPC");
}
// ENABLE 1 with EXE 0 marks the quest as taken but not yet done; CallWindow reads ENABLE to mark
// the slot "Taken".
events.NewEventsList[i].ENABLE.Set(1);
events.NewEventsList[i].EXE.Set(0);
events.NewEventsList[i].debug_EXE = 0;
SaveLoadUtils.isDisabledSavePreviewQuest = true;
events.NEW_DisablingEnablingEventsPoint(events.NewEventsList[i]);
found = true;
break;
}
}
// The slot is locked right away, so it does not need a full CallWindow rebuild.
if (found)
{
qwests_buttons[Number].interactable = false;
qwests_available[Number].text = H_Localization.GetTextLang("Taken");
ConfigPanel.Singleton.CountAvailableQwests();
}
else
{
H_Message.ShowMessage("No such qwest in events list:\n" + questId, "ok", (System.Action)null, null);
}
}

/// <summary>
/// func picks the perk. 0 repairs and refills pirate ammo, 1 trades veteran crew for an artefact
/// chance, 2 refills artefact power, 3 raises low-rank crew to rank 3, 5 and 55 deposit and
/// withdraw, 6 refills dominion ammo, 7 buys reputation and 8 heals wounded crew. Any other value
/// does nothing.
/// </summary>
public void CALL_SPEC(int func)
{
SaveDataProfile profile = SavesManager.Profile;
if (func == 0)
{
// Hull and sails are raised to 70% of their maximum only when below it; higher HP is left as it
// is. For example, max 500 and HP 200 give 350.
if (T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() * 0.7f)
{
T_Core.MyShip.case_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.7f));
}
if (T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get() * 0.7f)
{
T_Core.MyShip.parus_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.7f));
}
// The fixed HP is also written into the profile arrays, at the slot for the current hull
// (CaseIndex - 1).
profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP;
profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
ConfigPanel.CalculateShipParametrs();
Services_Repair.singletone.ProgerssbarChanging();
// The target of 200 counts pirate free ammo held both in the profile and under the town event's
// save index.
int missingAmmo = 200 - (profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex) + profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, Events.Town_Event.SaveIndex));
if (missingAmmo != 0)
{
H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Free_ammo_pirates), 5f, false, "+" + missingAmmo + " ");
profile.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, missingAmmo);
}
InGameEventManager.SendEvent(InGameEvents.OnFracPiratePerkClicked);
return;
}
if (func == 1)
{
int countA2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex);
int countA3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex);
int countA4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex);
int countA5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex);
int countC2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex);
int countC3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex);
int countC4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex);
int countC5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex);
int countP2 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex);
int countP3 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex);
int countP4 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex);
int countP5 = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex);
// The perk needs at least 12 crew of ranks 2 to 5, counting the A, C and P lines together, and it
// takes 9 of them.
if (countA2 + countA3 + countA4 + countA5 + countC2 + countC3 + countC4 + countC5 + countP2 + countP3 + countP4 + countP5 < 12)
{
H_Message.ShowMessage("no_xp_team");
return;
}
int removedRank2 = 0;
int removedRank3 = 0;
int removedRank4 = 0;
int removedRank5 = 0;
// Crew are removed from the highest rank down, and within a rank in A, C, P order, until 9 are
// gone. For example, A5 = 4, C5 = 2 and P4 = 10 remove 4 A5, 2 C5 and 3 P4, which is 6 at rank 5
// and 3 at rank 4.
int toRemove = 9;
if (countA5 != 0 && toRemove != 0)
{
if (countA5 > toRemove)
{
countA5 = toRemove;
}
removedRank5 += countA5;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, countA5);
toRemove -= countA5;
}
if (countC5 != 0 && toRemove != 0)
{
if (countC5 > toRemove)
{
countC5 = toRemove;
}
removedRank5 += countC5;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, countC5);
toRemove -= countC5;
}
if (countP5 != 0 && toRemove != 0)
{
if (countP5 > toRemove)
{
countP5 = toRemove;
}
removedRank5 += countP5;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, countP5);
toRemove -= countP5;
}
if (countA4 != 0 && toRemove != 0)
{
if (countA4 > toRemove)
{
countA4 = toRemove;
}
removedRank4 += countA4;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, countA4);
toRemove -= countA4;
}
if (countC4 != 0 && toRemove != 0)
{
if (countC4 > toRemove)
{
countC4 = toRemove;
}
removedRank4 += countC4;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, countC4);
toRemove -= countC4;
}
if (countP4 != 0 && toRemove != 0)
{
if (countP4 > toRemove)
{
countP4 = toRemove;
}
removedRank4 += countP4;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, countP4);
toRemove -= countP4;
}
if (countA3 != 0 && toRemove != 0)
{
if (countA3 > toRemove)
{
countA3 = toRemove;
}
removedRank3 += countA3;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, countA3);
toRemove -= countA3;
}
if (countC3 != 0 && toRemove != 0)
{
if (countC3 > toRemove)
{
countC3 = toRemove;
}
removedRank3 += countC3;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, countC3);
toRemove -= countC3;
}
if (countP3 != 0 && toRemove != 0)
{
if (countP3 > toRemove)
{
countP3 = toRemove;
}
removedRank3 += countP3;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, countP3);
toRemove -= countP3;
}
if (countA2 != 0 && toRemove != 0)
{
if (countA2 > toRemove)
{
countA2 = toRemove;
}
removedRank2 += countA2;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, countA2);
toRemove -= countA2;
}
if (countC2 != 0 && toRemove != 0)
{
if (countC2 > toRemove)
{
countC2 = toRemove;
}
removedRank2 += countC2;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, countC2);
toRemove -= countC2;
}
if (countP2 != 0 && toRemove != 0)
{
if (countP2 > toRemove)
{
countP2 = toRemove;
}
removedRank2 += countP2;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, countP2);
toRemove -= countP2;
}
// There is one notice per rank, each using the A-line icon for that rank.
if (removedRank2 > 0)
{
H_Notify.AddNotify(TowarListLoad.TEAM_rank_A2.spriteIcon, 3.7f, false, "-" + removedRank2, false, true, false, -1, false);
}
if (removedRank3 > 0)
{
H_Notify.AddNotify(TowarListLoad.TEAM_rank_A3.spriteIcon, 3.7f, false, "-" + removedRank3, false, true, false, -1, false);
}
if (removedRank4 > 0)
{
H_Notify.AddNotify(TowarListLoad.TEAM_rank_A4.spriteIcon, 3.7f, false, "-" + removedRank4, false, true, false, -1, false);
}
if (removedRank5 > 0)
{
H_Notify.AddNotify(TowarListLoad.TEAM_rank_A5.spriteIcon, 3.7f, false, "-" + removedRank5, false, true, false, -1, false);
}
// Range(1, 100) gives 1 to 99, so this succeeds on 10 of 99 values.
if (UnityEngine.Random.Range(1, 100) <= 10)
{
H_Message.ShowMessage("found_something");
Tovar artefact = null;
// Tovars entries are drawn at random until one of type Artefact comes up.
while (true)
{
int index = UnityEngine.Random.Range(0, ConfigPanel.Singleton.TowarListLoad.Tovars.Count - 1);
Tovar candidate = ConfigPanel.Singleton.TowarListLoad.Tovars[index];
if (candidate._Type == AWE_global.SlotType.Artefact)
{
artefact = candidate;
break;
}
}
if (artefact != null)
{
profile.AddTovarUNIVERSAL(artefact._SysIndex, 1);
H_Notify.AddNotify(artefact.spriteIcon, 7f, false, "+1");
}
}
else
{
H_Message.ShowMessage("nothing_found");
}
}
else
{
if (func == 2)
{
// Refills the artefact to __ArtefMagicMax, so the slider shows full (1).
profile.currentArtefactPower = ConfigPanel.__ArtefMagicMax;
Artef_energy.value = 1f;
NewControlling.singletone.CheckArtefactEnabing();
return;
}
if (func == 3)
{
// Each rank-1 and rank-2 crew member becomes rank 3 of the same line (A, C or P), and upgraded
// counts them for the notice.
int upgraded = 0;
int count = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex);
if (count > 0)
{
upgraded += count;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, count);
profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, count, 0, need_recount: true);
}
count = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex);
if (count > 0)
{
upgraded += count;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, count);
profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, count, 0, need_recount: true);
}
count = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex);
if (count > 0)
{
upgraded += count;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, count);
profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, count, 0, need_recount: true);
}
count = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex);
if (count > 0)
{
upgraded += count;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, count);
profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, count, 0, need_recount: true);
}
count = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex);
if (count > 0)
{
upgraded += count;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, count);
profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, count, 0, need_recount: true);
}
count = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex);
if (count > 0)
{
upgraded += count;
profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, count);
profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, count, 0, need_recount: true);
}
if (upgraded == 0)
{
H_Message.ShowMessage("no_slabak");
}
else
{
H_Notify.AddNotify(Team_managment_new.singletone.team_case[2].sprite, 3f, false, "+" + upgraded);
Team_managment_new.singletone.Refresh();
}
return;
}
if (func == 5)
{
// Deposits at most 1000 at a time, and never past a deposit total of 15000. For example, 2500
// piastres with 14600 already deposited gives 1000, which is cut to 400.
int amount = (int)SavesManager.Profile.piastresAmount;
if (amount > 1000)
{
amount = 1000;
}
if (SavesManager.Profile.depositAmount + amount > 15000)
{
amount = 15000 - (int)SavesManager.Profile.depositAmount;
}
if (amount != 0)
{
profile.ChangePiastres(-amount);
Analytics.singletone.EventPiastrOut("OnDeposit", amount.ToString());
profile.depositAmount += amount;
Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();
}
return;
}
if (func == 55)
{
// Withdraws up to 1000 of the deposit per click.
int amount = (int)SavesManager.Profile.depositAmount;
if (amount > 1000)
{
amount = 1000;
}
profile.ChangePiastres(amount);
Analytics.singletone.EventPiastrIn("FromDeposit", amount.ToString());
profile.depositAmount -= amount;
Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();
return;
}
if (func == 6)
{
// Brings dominion free ammo, counted in the profile and in town storage, up to 30. Nothing is done
// when there is already enough.
int missingAmmo = 30 - (profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex) + profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, Events.Town_Event.SaveIndex));
if (missingAmmo > 0)
{
H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Free_ammo_dominion), 5f, false, "+" + missingAmmo + " ");
profile.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, missingAmmo);
}
return;
}
if (func == 7)
{
// Picks a random faction, other than 1, 7 and 9, whose rating is below 950. After each failed draw
// it checks whether any such faction is left, so the loop ends with allMaxed when all are at 950
// or more.
int target = -1;
bool allMaxed = false;
while (!allMaxed)
{
target = UnityEngine.Random.Range(0, SavesManager.Fractions.count);
if (target != 1 && target != 7 && target != 9 && SavesManager.Fractions.fractionToPlayer[target].Get() < 950)
{
break;
}
allMaxed = true;
for (int k = 0; k < SavesManager.Fractions.count; k++)
{
if (k == 1 || k == 7 || k == 9)
{
continue;
}
if (SavesManager.Fractions.fractionToPlayer[k].Get() < 950)
{
allMaxed = false;
break;
}
}
}
if (allMaxed)
{
target = -1;
}
// Pays 500 piastres to raise the chosen faction by 15 to 74 (the int Range excludes 75) and lowers
// faction 7 by 5.
if (target != -1 && profile.IsEnoughPiastres(500, true))
{
profile.fractions.ChangeFrac2Player(target, UnityEngine.Random.Range(15, 75));
profile.fractions.ChangeFrac2Player(7, -5);
profile.ChangePiastres(-500, true, false);
Analytics.singletone.EventPiastrOut("OnRateFaction", 500.ToString());
}
// With the window open, the first call takes the Call_BACK branch. The second call runs CallWindow
// again so the shown ratings pick up the change.
CallWindow();
CallWindow();
return;
}
if (func == 8)
{
int healedGroups = 0;
// Heals each wounded rank 1 to 5 as one group, turning it into healthy crew of the same rank in
// the line chosen below.
for (int rank = 1; rank <= 5; rank++)
{
int woundedCount = 0;
int woundedIndex = -1;
if (rank == 1)
{
woundedIndex = TowarListLoad.TEAM_rank_Wund1._SysIndex;
}
else if (rank == 2)
{
woundedIndex = TowarListLoad.TEAM_rank_Wund2._SysIndex;
}
else if (rank == 3)
{
woundedIndex = TowarListLoad.TEAM_rank_Wund3._SysIndex;
}
else if (rank == 4)
{
woundedIndex = TowarListLoad.TEAM_rank_Wund4._SysIndex;
}
else if (rank == 5)
{
woundedIndex = TowarListLoad.TEAM_rank_Wund5._SysIndex;
}
if (woundedIndex != -1)
{
woundedCount = profile.GetTowarCountUNIVERSAL(woundedIndex);
}
if (woundedCount == 0)
{
continue;
}
Tovar healed = null;
bool toAbordage = false;
bool toCase = true;
bool toParus = false;
// The lowest of sail and hull efficiency is chosen, skipping values below 0.01. Holding 1 to 4
// boarding crew forces the value to 70, which sends healed crew to boarding unless one efficiency
// is exactly 70. If nothing sets it, lowest stays 1000 and the hull line (toCase) is used.
float lowest = 1000f;
int abordageCount = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
if (ConfigPanel.Efective_Parus < lowest && ConfigPanel.Efective_Parus >= 0.01f)
{
lowest = ConfigPanel.Efective_Parus;
}
if (ConfigPanel.Efective_Case < lowest && ConfigPanel.Efective_Case >= 0.01f)
{
lowest = ConfigPanel.Efective_Case;
}
if (abordageCount < 5 && abordageCount >= 1)
{
lowest = 70f;
}
if (ConfigPanel.Efective_Parus == lowest)
{
toParus = true;
toCase = false;
toAbordage = false;
}
else if (ConfigPanel.Efective_Case == lowest)
{
toParus = false;
toCase = true;
toAbordage = false;
}
else if (70f == lowest)
{
toParus = false;
toCase = false;
toAbordage = true;
}
if (toAbordage)
{
if (rank == 1)
{
healed = TowarListLoad.TEAM_rank_A1;
}
if (rank == 2)
{
healed = TowarListLoad.TEAM_rank_A2;
}
if (rank == 3)
{
healed = TowarListLoad.TEAM_rank_A3;
}
if (rank == 4)
{
healed = TowarListLoad.TEAM_rank_A4;
}
if (rank == 5)
{
healed = TowarListLoad.TEAM_rank_A5;
}
}
else if (toParus)
{
if (rank == 1)
{
healed = TowarListLoad.TEAM_rank_P1;
}
if (rank == 2)
{
healed = TowarListLoad.TEAM_rank_P2;
}
if (rank == 3)
{
healed = TowarListLoad.TEAM_rank_P3;
}
if (rank == 4)
{
healed = TowarListLoad.TEAM_rank_P4;
}
if (rank == 5)
{
healed = TowarListLoad.TEAM_rank_P5;
}
}
else if (toCase)
{
if (rank == 1)
{
healed = TowarListLoad.TEAM_rank_C1;
}
if (rank == 2)
{
healed = TowarListLoad.TEAM_rank_C2;
}
if (rank == 3)
{
healed = TowarListLoad.TEAM_rank_C3;
}
if (rank == 4)
{
healed = TowarListLoad.TEAM_rank_C4;
}
if (rank == 5)
{
healed = TowarListLoad.TEAM_rank_C5;
}
}
if (healed != null)
{
healedGroups++;
profile.AddTovarUNIVERSAL(healed._SysIndex, woundedCount);
profile.DecTowarUNIVERSAL(woundedIndex, woundedCount);
H_Notify.AddNotify(healed.spriteIcon, 3.7f, false, "+" + woundedCount);
}
}
// healedGroups counts ranks healed, not crew healed.
if (healedGroups != 0)
{
Team_managment_new.singletone.Refresh();
}
else
{
H_Message.ShowMessage("no_wunded");
}
}
}
}

/// <summary>
/// Acts as a toggle. It needs the town UI to be shown, calls Call_BACK when the window is already
/// open, and otherwise builds and shows it. Toggle_Speed_Stop runs first on every call, even when a
/// message blocks opening.
/// </summary>
public void CallWindow()
{
NewControlling.singletone.Toggle_Speed_Stop();
ConfigPanel config = ConfigPanel.Singleton;
SaveDataProfile profile = SavesManager.Profile;
Journal journal = Journal.singletone;
if (H_Network.TournamentMode)
{
H_Message.ShowMessage("Exit_tournament_to_qwest");
}
else
{
if (!(Events.Town_Event != null) || !NEW_UI_aditional.singletne.UI_town.activeSelf)
{
H_Message.ShowMessage("InTownElseJourn");
return;
}
if (MyWindow.activeSelf)
{
config.Call_BACK();
return;
}
config.EnterSubWindow();
config.SelectorCONFIG.SetActive(value: true);
config.SelectorCONFIG.transform.position = config.buttonsCONFIG[2].transform.position;
Artef_energy.value = (float)profile.currentArtefactPower / (float)ConfigPanel.__ArtefMagicMax;
Bank_output.text = profile.depositAmount.Get().ToString();
// Stores the faction for Run_QWEST and OnLanguageChanged.
fraction = Events.InTownFortFraction;
for (int i = 0; i < SavesManager.Fractions.count; i++)
{
if (Fraction_spec_button[i] != null)
{
// Only the perk button of this fort's faction is shown, and none on map 3. The academy (-2) reuses
// button 0.
Fraction_spec_button[i].SetActive(i == fraction && SavesManager.Profile.map.currentMapNumber != 3);
}
}
if (fraction == -2)
{
Fraction_spec_button[0].SetActive(value: true);
}
OrdenDLC.SetActive(SavesManager.Profile.map.currentMapNumber == 3);
journal.Status_Refresh();
// Saves the start position so OnDisable can undo LoadSpecialTown's move.
fracSpecializationPos = Frac_specialization.gameObject.transform.localPosition;
if (H_Core.DLC_TOWN && OurTownScript.Singleton.InOurTown())
{
LoadSpecialTown(isOurTown: true);
return;
}
if (fraction == -2)
{
LoadSpecialTown(isOurTown: false);
return;
}
FRAC_reputation_FLAG.SetActive(value: true);
FRAC_reputation_Shadow.SetActive(value: true);
Color color = Color.white;
// The check comes after the special-town returns, because -2 is valid there but is no index.
if (fraction < 0 || fraction >= SavesManager.Fractions.fractionToPlayer.Length)
{
Debug.LogError("Faction is out of range: fraction=" + fraction + ", array.length=" + SavesManager.Fractions.fractionToPlayer.Length);
return;
}
int rating = SavesManager.Fractions.fractionToPlayer[fraction].Get();
color = ColorFromRating(rating);
if (SavesManager.Profile.map.currentMapNumber == 3)
{
Frac_describe.text = H_Localization.GetTextLang("frac_descDLC");
Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC");
}
else
{
Frac_describe.text = H_Localization.GetTextLang("frac_desc" + fraction);
Frac_specialization.text = H_Localization.GetTextLang("frac_spec" + fraction);
}
FlagOnTop.sprite = journal.Status_Flags[fraction].sprite;
// Ratings fall into eight text bands 250 wide, from below -750 up to 750 and over. ColorFromRating
// uses coarser bands; for example, 300 gives frac_rate6 but Col_FRND.
if (rating < -750)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate1");
}
else if (rating < -500)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate2");
}
else if (rating < -250)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate3");
}
else if (rating < 0)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate4");
}
else if (rating < 250)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate5");
}
else if (rating < 500)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate6");
}
else if (rating < 750)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate7");
}
else
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate8");
}
for (int j = 0; j < qwests_buttons.Length; j++)
{
// Quest buttons are hidden for faction 1.
qwests_buttons[j].gameObject.SetActive(fraction != 1);
}
if (rating > 0)
{
ReputatoionPoints.text = "+" + rating;
}
else
{
ReputatoionPoints.text = rating.ToString();
}
ReputatoionBar.value = rating;
// The tint goes on the image at child 0 of the bar's fourth child.
ReputatoionBar.transform.GetChild(3).GetChild(0).GetComponent<Image>().color = color;
for (int k = 0; k < qwests_titles.Length; k++)
{
if (profile.map.currentMapNumber == 3)
{
qwests_titles[k].text = H_Localization.GetTextLang("DLCFrac_" + fraction + "_" + (k + 1));
}
else
{
qwests_titles[k].text = H_Localization.GetTextLang("Frac_" + fraction + "_" + (k + 1));
}
bool available = true;
// Slot unlock thresholds go in pairs: slots 0-1 need -1000, 2-3 need 0, 4-5 need 250, 6-7 need 500
// and 8-9 need 750. Slots past 9 are always open.
if (k <= 1)
{
available = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= -1000;
}
else if (k <= 3)
{
available = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 0;
}
else if (k <= 5)
{
available = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 250;
}
else if (k <= 7)
{
available = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 500;
}
else if (k <= 9)
{
available = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 750;
}
bool taken = false;
string questId = "Frac_" + fraction + "_" + (k + 1);
if (profile.map.currentMapNumber == 3)
{
questId = "DLC" + questId;
}
else if (OurTownScript.Singleton.InOurTown())
{
questId = "DLC_Town_Quest_" + (k + 1);
}
// Cooldown IDs here use the "_culldown" spelling. On map 3 they use the "Drac_" prefix instead of
// "DLCFrac_".
string cooldownId = questId + "_culldown";
if (profile.map.currentMapNumber == 3)
{
cooldownId = "Drac_" + fraction + "_" + (k + 1) + "_culldown";
}
int daysLeft = -1;
foreach (NewEvent questEvent in Events.Singletone.NewEventsList)
{
if (questEvent.ID == questId && questEvent.ENABLE.Get() == 1)
{
taken = true;
break;
}
}
foreach (NewEvent cooldownEvent in Events.Singletone.NewEventsList)
{
if (cooldownEvent.ID == cooldownId && cooldownEvent.ENABLE.Get() == 1)
{
taken = true;
daysLeft = cooldownEvent.DaysTo_Block.Get();
break;
}
}
if (taken)
{
qwests_buttons[k].interactable = false;
qwests_available[k].text = H_Localization.GetTextLang("Taken");
if (daysLeft >= 1)
{
string becomeIn = H_Localization.GetTextLang("BecomeIn");
becomeIn = becomeIn.Replace("#", "\n");
// In the BecomeIn template, '#' becomes a line break and each '7' becomes the days left.
becomeIn = becomeIn.Replace("7", daysLeft.ToString());
qwests_available[k].text = becomeIn;
}
continue;
}
qwests_buttons[k].interactable = available;
if (available)
{
qwests_available[k].text = H_Localization.GetTextLang("Available");
}
else if (k <= 3)
{
qwests_available[k].text = H_Localization.GetTextLang("ForNeutral");
}
else if (k <= 5)
{
qwests_available[k].text = H_Localization.GetTextLang("ForBlago");
}
else if (k <= 7)
{
qwests_available[k].text = H_Localization.GetTextLang("ForDover");
}
else if (k <= 9)
{
qwests_available[k].text = H_Localization.GetTextLang("ForAllay");
}
}
MyWindow.SetActive(value: true);
}
}

/// <summary>
/// Colours: below -750 war, below -250 enemy, below 0 neutral, below 500 friend, otherwise ally.
/// </summary>
private Color ColorFromRating(int value)
{
Journal singletone = Journal.singletone;
if (value < -750)
{
return singletone.Col_WARS;
}
if (value < -250)
{
return singletone.Col_ENEM;
}
if (value < 0)
{
return singletone.Col_NEUT;
}
if (value < 500)
{
return singletone.Col_FRND;
}
return singletone.Col_ALAY;
}

/// <summary>
/// isOurTown true fills the player's own DLC town, whose quests unlock by town level. False fills
/// the academy town, which uses faction 0's rating and flag and requires quests to be done in
/// order.
/// </summary>
private void LoadSpecialTown(bool isOurTown)
{
Journal journal = Journal.singletone;
if (isOurTown)
{
FRAC_reputation_FLAG.SetActive(value: false);
FRAC_reputation_Shadow.SetActive(value: false);
}
else
{
int rating = SavesManager.Fractions.fractionToPlayer[0].Get();
if (rating > 0)
{
ReputatoionPoints.text = "+" + rating;
}
else
{
ReputatoionPoints.text = rating.ToString();
}
ReputatoionBar.value = rating;
ReputatoionBar.transform.GetChild(3).GetChild(0).GetComponent<Image>()
.color = ColorFromRating(rating);
FlagOnTop.sprite = journal.Status_Flags[0].sprite;
}
Frac_describe.text = "";
if (isOurTown)
{
Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC_Town");
}
else
{
Frac_specialization.text = H_Localization.GetTextLang("frac_spec0");
Frac_describe.text = H_Localization.GetTextLang("t_academy_quests_desc");
}
if (isOurTown)
{
// This widening, centring and move to x = 0 persist until OnDisable restores size, position and
// alignment.
Frac_specialization.gameObject.GetComponent<RectTransform>().sizeDelta = fracTextBigSize;
Frac_specialization.alignment = TextAnchor.MiddleCenter;
Vector3 position = Frac_specialization.gameObject.transform.position;
position.x = 0f;
Frac_specialization.gameObject.transform.position = position;
}
for (int i = 0; i < qwests_buttons.Length; i++)
{
qwests_buttons[i].gameObject.SetActive(value: true);
}
for (int j = 0; j < qwests_titles.Length; j++)
{
string titleKey;
string questId;
string prevQuestId = null;
string cooldownId;
string number = (j + 1).ToString();
if (j > 0)
{
// Slots after the first hide child 3 and copy button 0's normal colour.
qwests_buttons[j].gameObject.transform.GetChild(3).gameObject.SetActive(value: false);
UnityEngine.UI.ColorBlock colors = qwests_buttons[j].colors;
UnityEngine.UI.ColorBlock colors2 = qwests_buttons[0].colors;
colors.normalColor = colors2.normalColor;
qwests_buttons[j].colors = colors;
}
if (isOurTown)
{
titleKey = "DLC_Town_Quest_" + number;
questId = "DLC_Town_Quest_" + number;
// Cooldown IDs here use the "_cooldown" spelling, not the "_culldown" used for faction quests.
cooldownId = questId + "_cooldown";
}
else
{
titleKey = "t_quest_" + number;
questId = "t_quest_" + number;
cooldownId = questId + "_cooldown";
if (j > 0)
{
prevQuestId = "t_quest_" + j;
}
}
qwests_titles[j].text = H_Localization.GetTextLang(titleKey);
bool available = true;
if (isOurTown)
{
// Own-town slots 0-2 are always open. Slots 3-5 need TownLevel 1, 6-7 need 2 and 8-9 need 3.
available = j switch
{
<= 2 => true,
<= 5 => SavesManager.Profile.town.TownLevel > 0,
<= 7 => SavesManager.Profile.town.TownLevel > 1,
<= 9 => SavesManager.Profile.town.TownLevel > 2,
_ => available,
};
}
else
{
available = true;
}
bool taken = false;
int daysLeft = -1;
foreach (NewEvent questEvent in Events.Singletone.NewEventsList)
{
if (questEvent.ID == questId && questEvent.ENABLE.Get() == 1)
{
taken = true;
break;
}
}
foreach (NewEvent cooldownEvent in Events.Singletone.NewEventsList)
{
if (cooldownEvent.ID == cooldownId && cooldownEvent.ENABLE.Get() == 1)
{
taken = true;
daysLeft = cooldownEvent.DaysTo_Block.Get();
break;
}
}
bool needsPrevQuest = false;
// In the academy, slot j is locked while quest j (the event "t_quest_" + j) has no
// CreateQuestPrefab command with a saved value above -1. Slot 0 and already taken slots skip this
// check.
if (!cheatUnlockAcademyQuests && !isOurTown && j > 0 && !taken)
{
foreach (NewEvent prevEvent in Events.Singletone.NewEventsList)
{
if (prevEvent.ID == prevQuestId && !IsTutorialQuestIsAvailable(prevEvent))
{
taken = true;
needsPrevQuest = true;
break;
}
}
}
if (taken)
{
qwests_buttons[j].interactable = false;
qwests_available[j].text = H_Localization.GetTextLang("Taken");
if (daysLeft >= 1)
{
string becomeIn = H_Localization.GetTextLang("BecomeIn");
becomeIn = becomeIn.Replace("#", "\n");
becomeIn = becomeIn.Replace("7", daysLeft.ToString());
qwests_available[j].text = becomeIn;
}
else if (needsPrevQuest)
{
qwests_available[j].text = H_Localization.GetTextLang("t_required_prev_quest");
}
continue;
}
qwests_buttons[j].interactable = available;
if (available)
{
qwests_available[j].text = H_Localization.GetTextLang("Available");
}
else if (isOurTown)
{
if (j <= 5)
{
qwests_available[j].text = H_Localization.GetTextLang("RequiredLevel1");
}
else if (j <= 7)
{
qwests_available[j].text = H_Localization.GetTextLang("RequiredLevel2");
}
else if (j <= 9)
{
qwests_available[j].text = H_Localization.GetTextLang("RequiredLevel3");
}
}
}
MyWindow.SetActive(value: true);
}

private void Start()
{
}

/// <summary>
/// Undoes LoadSpecialTown's layout and removes the language handler added in OnEnable, so handlers
/// do not pile up across enables.
/// </summary>
private void OnDisable()
{
NEW_UI_aditional.singletne.UI_top_alert.gameObject.SetActive(value: false);
Frac_specialization.gameObject.GetComponent<RectTransform>().sizeDelta = fracTextSmallSize;
Frac_specialization.gameObject.transform.localPosition = fracSpecializationPos;
Frac_specialization.alignment = TextAnchor.MiddleRight;
H_Localization.LanguageChanged -= OnLanguageChanged;
}

private void OnEnable()
{
fracTextStartPos = Frac_specialization.gameObject.transform.position;
H_Localization.LanguageChanged += OnLanguageChanged;
}

/// <summary>
/// Redoes the localized text with the current `fraction` and the same availability rules as
/// CallWindow, without redoing the flag, bar or perk buttons.
/// </summary>
private void OnLanguageChanged()
{
if (H_Core.DLC_TOWN && OurTownScript.Singleton.InOurTown())
{
LoadSpecialTown(isOurTown: true);
return;
}
if (fraction == -2)
{
LoadSpecialTown(isOurTown: false);
return;
}
if (SavesManager.Profile.map.currentMapNumber == 3)
{
Frac_describe.text = H_Localization.GetTextLang("frac_descDLC");
Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC");
}
else
{
Frac_describe.text = H_Localization.GetTextLang("frac_desc" + fraction);
Frac_specialization.text = H_Localization.GetTextLang("frac_spec" + fraction);
}
// -1 and -2 are not faction indexes, so the rating label is skipped for them.
if (fraction != -1 && fraction != -2)
{
int rating = SavesManager.Fractions.fractionToPlayer[fraction].Get();
if (rating < -750)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate1");
}
else if (rating < -500)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate2");
}
else if (rating < -250)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate3");
}
else if (rating < 0)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate4");
}
else if (rating < 250)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate5");
}
else if (rating < 500)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate6");
}
else if (rating < 750)
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate7");
}
else
{
ReputatoionText.text = H_Localization.GetTextLang("frac_rate8");
}
}
for (int i = 0; i < qwests_titles.Length; i++)
{
if (SavesManager.Profile.map.currentMapNumber == 3)
{
qwests_titles[i].text = H_Localization.GetTextLang("DLCFrac_" + fraction + "_" + (i + 1));
}
else
{
qwests_titles[i].text = H_Localization.GetTextLang("Frac_" + fraction + "_" + (i + 1));
}
bool available = true;
switch (i)
{
case 0:
case 1:
available = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= -1000;
break;
case 2:
case 3:
available = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 0;
break;
case 4:
case 5:
available = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 250;
break;
case 6:
case 7:
available = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 500;
break;
case 8:
case 9:
available = SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 750;
break;
}
string questId = "Frac_" + fraction + "_" + (i + 1);
if (SavesManager.Profile.map.currentMapNumber == 3)
{
questId = "DLC" + questId;
}
// These are separate checks rather than else-if branches, so in the own town its IDs replace any
// map-3 ones.
if (OurTownScript.Singleton.InOurTown())
{
questId = "DLC_Town_Quest_" + (i + 1);
}
string cooldownId = questId + "_culldown";
if (SavesManager.Profile.map.currentMapNumber == 3)
{
cooldownId = "Drac_" + fraction + "_" + (i + 1) + "_culldown";
}
if (OurTownScript.Singleton.InOurTown())
{
cooldownId = questId + "_cooldown";
}
bool taken = false;
int daysLeft = -1;
for (int j = 0; j < Events.Singletone.NewEventsList.Count; j++)
{
if (Events.Singletone.NewEventsList[j].ID == questId && Events.Singletone.NewEventsList[j].ENABLE.Get() == 1)
{
taken = true;
break;
}
}
for (int k = 0; k < Events.Singletone.NewEventsList.Count; k++)
{
if (Events.Singletone.NewEventsList[k].ID == cooldownId && Events.Singletone.NewEventsList[k].ENABLE.Get() == 1)
{
taken = true;
daysLeft = Events.Singletone.NewEventsList[k].DaysTo_Block.Get();
break;
}
}
if (taken)
{
qwests_buttons[i].interactable = false;
qwests_available[i].text = H_Localization.GetTextLang("Taken");
if (daysLeft >= 1)
{
string becomeIn = H_Localization.GetTextLang("BecomeIn");
becomeIn = becomeIn.Replace("#", "\n");
becomeIn = becomeIn.Replace("7", daysLeft.ToString());
qwests_available[i].text = becomeIn;
}
}
else
{
qwests_buttons[i].interactable = available;
if (available)
{
qwests_available[i].text = H_Localization.GetTextLang("Available");
}
else if (i <= 3)
{
qwests_available[i].text = H_Localization.GetTextLang("ForNeutral");
}
else if (i <= 5)
{
qwests_available[i].text = H_Localization.GetTextLang("ForBlago");
}
else if (i <= 7)
{
qwests_available[i].text = H_Localization.GetTextLang("ForDover");
}
else if (i <= 9)
{
qwests_available[i].text = H_Localization.GetTextLang("ForAllay");
}
}
MyWindow.SetActive(value: true);
}
}

/// <summary>
/// Returns the first CreateQuestPrefab command in the event's script, or null when there is none.
/// </summary>
public static CMD GetQuestCMD(NewEvent event_)
{
foreach (CMD command in event_.SCR)
{
if (command.type == CommandTypes.CreateQuestPrefab)
{
return command;
}
}
return null;
}

/// <summary>
/// A previous academy quest counts as done when its quest command's saved int is above -1. It is
/// false when the event has no such command.
/// </summary>
public static bool IsTutorialQuestIsAvailable(NewEvent event_prev)
{
CMD questCMD = GetQuestCMD(event_prev);
if (questCMD != null)
{
return questCMD.param_int_save.Get() > -1;
}
return false;
}
}
