/*
 * Runs the scripted quest events. Each NewEvent holds a command list SCR and a cursor EXE.
 * NEW_DisablingEnablingEventsPoint walks every enabled event and sends wait commands to CheckWait,
 * condition commands to PassIF and action commands to Do_it, then advances, rewinds or finishes
 * the event from their results. CheckWait turns a wait step into a message window, a map marker, a
 * landing signal, a multi-phase sea battle or a fight offer; on the global map a fight becomes one
 * of three animated fight-bar slots whose delegates start the battle when tapped. Update animates
 * those slots, steps the multi-phase battle tasks while the map is hidden, and on a half-second
 * beat settles escapes from combat. ResetEvents must load the events asset before NewEventsList or
 * GetEventIndex are used, and Awake must allocate the fight-bar slots before any fight is offered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake stores the instance in Singletone, and several methods call back through Events.Singletone
/// rather than this, so they act on whichever instance ran Awake last.
/// </summary>
public class Events : MonoBehaviour
{
	public const float mobileDecreaseParamsTime = 1800f;
	
	private EventsScriptableObject eventsScrObj;
	
	/// <summary>
	/// Enemy and ally colour triples that SetFightBarColor puts on a bar's three skip fill images;
	/// the second image takes the third colour and the third image takes the second.
	/// </summary>
	public Color skipEnem1;
	public Color skipEnem2;
	public Color skipEnem3;
	public Color skipAllay1;
	public Color skipAllay2;
	public Color skipAllay3;
	
	public static Events Singletone;
	/// <summary>
	/// Fight-bar icons are indexed 0 to 6. A random one is picked first and then replaced: index 5
	/// when either faction value is 4, 104 or 204; 6 or 0 for two-sided fights depending on the bar
	/// colour; 3 or 4 for one-sided fights depending on map time.
	/// </summary>
	public Sprite[] EventsIcons;
	public static Tovar[] InTown_sale_list;
	/// <summary>
	/// Cleared at the start of each walker pass and set when a Fight step goes on to launch or
	/// offer a fight, so each pass lets at most one Fight step try to start a battle.
	/// </summary>
	private bool DoneOneFightPerCheck;
	/// <summary>
	/// Both new-task buttons are switched on by MakeNoteInJournal and recomputed by
	/// CheckNewJournalMessage from the NewQwestInJournal flags of enabled events.
	/// </summary>
	public GameObject NewTask_main_btn;
	public GameObject NewTask_journ_btn;
	
	/// <summary>
	/// Maps each event ID to its position in NewEventsList; ResetEvents rebuilds it after every
	/// load.
	/// </summary>
	private Dictionary<string, int> eventIndexes = new Dictionary<string, int>();
	
	/// <summary>
	/// Called by a fight-bar tap. It closes every bar first, then runs that slot's stored delegate,
	/// which starts the battle; an empty slot only closes the bars.
	/// </summary>
	public void FightBarAct(int index)
	{
		DisableAllFightBars();
		if(FightBAR_Delegate[index] != null)
			FightBAR_Delegate[index]();
	}
	
	/// <summary>
	/// The auto-resolve button refuses to act while the player's ship has the reload debuff: it
	/// only sets the info bar alert and leaves the bars open. Otherwise it closes all bars, runs
	/// the slot's auto delegate and counts the auto battle in the profile analytics.
	/// </summary>
	public void FightBarActAuto(int index)
	{
		if (T_Core.MyShip.debuf_C_reload)
		{
			InfoBar.Singleton.AlertAF = 0.1f;
		}
		else
		{
			DisableAllFightBars();
			FightBAR_DelegateAuto[index]();
			SavesManager.Profile.analitics.battlesAutoCount++;
		}
	}
	
	/// <summary>
	/// Resets the visible-bar count and, for all three slots, disables the tap button, hides the
	/// auto button, sets the rise target back to the hidden height of -145 and deactivates the bar.
	/// </summary>
	public void DisableAllFightBars()
	{
		FightBAR_cnt = 0;
		for (int FB = 0; FB < 3; FB++)
		{
			FightBAR_icon[FB].GetComponent<Button>().interactable = false;
			FightBAR_auto[FB].SetActive(false);
			FightBAR_appearTARG[FB] = -145f;
			FightBAR[FB].SetActive(false);
		}
	}
	
	/// <summary>
	/// The event offered in each of the three fight-bar slots. Awake allocates it, and it is
	/// matched by reference when a Fight step checks whether it already has a bar.
	/// </summary>
	public NewEvent[] FightBar_event { get; private set; }
	
	/// <summary>
	/// The event whose multi-phase sea battle is running. The battle methods always read its tasks
	/// from initEventThis.SCR[initEventThis.EXE], and clearMTSF sets it back to null.
	/// </summary>
	public NewEvent initEventThis { get; private set; }
	
	public NewEvent InitEventThis
	{
		set => initEventThis = value;
	}
	
	/// <summary>
	/// Reads straight from the loaded scriptable object, so it is only usable after ResetEvents has
	/// run.
	/// </summary>
	public List<NewEvent> NewEventsList 
	{
		get => eventsScrObj.Events;
	}
	
	/// <summary>
	/// Handles a wait step on each walker pass while it stays current. It shows UI, toggles
	/// markers, raises Explore signals or offers fights, and leaves the cursor to Answer_FORVARD,
	/// Answer_BACK, the choice handlers and the battle machine. The one exception is
	/// ShowMultiOptionalWindow with empty option text, which advances EXE itself.
	/// </summary>
	public void CheckWait(NewEvent eve, int ex, CommandTypes itType, bool CanExecuteFight, bool Allowdecline, string OverrideTextAccept = "", string OverrideTextTitle = "")
	{
		switch (itType)
		{
			case CommandTypes.ShowWindow:
			{
				// A window opens only when the result window is closed, no other event holds the
				// shared text slot, events are not disabled and tournament mode is off; otherwise
				// nothing happens and the next pass tries again.
				if(!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && isDisabledEvents == false && H_Network.TournamentMode == false)
				{
					// ShowText_Event and ShowText_EXE tell the window's buttons and the choice
					// handlers which event and step to advance when the player answers.
					ShowText_Event = eve;
					ShowText_EXE = ex;
					float yOFFSET = 0f;
					// In the town view, with the map closed and free exploration off, the window
					// is moved down by 164 units.
					if(InTown && !NewGlobalMap.MapShowed && !Explore.Singletone.FREE_EXPLORE) yOFFSET = -164f;
					M_Event_ResultWin.singletone.SHOW_TEXT_WIN(yOFFSET, Allowdecline, OverrideTextAccept, OverrideTextTitle, true, true, false);
					// Outside free exploration the NPC camera is shown in town, and the sea
					// content is removed while the window is up.
					if(!Explore.Singletone.FREE_EXPLORE)
					{
						if(InTown && !NewGlobalMap.MapShowed && PirateAnimation.singletone != null)
						{
							PirateAnimation.singletone.gameObject.SetActive(true);
							H_camera.ChangeCamera("CameraNPC");
						}
						Explore.DestroySeaContent();
					}
				}
				break;
			}
			case CommandTypes.TreasureLandGameplay:
			{
				// Opening the map, or having just left a location, sets Answer_BACK so that the
				// next walker pass rewinds this step instead of starting the landing again.
				if(NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
					eve.Answer_BACK = true;
				// Otherwise the event is handed to Explore through a flag that Explore picks up;
				// the step itself keeps waiting for an answer.
				if(!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
				{
					Explore.ExploreAnsver = eve;
					Explore.ExploreSignal = true;
				}
				// PlayerExitFromLocation is consumed here, so one exit causes only one rewind.
				if(Explore.PlayerExitFromLocation)
					Explore.PlayerExitFromLocation = false;

				break;
			}
			case CommandTypes.ShowChoiceWindow:
			{
				// The command's param_bool entries 0 to 2 decide which buttons get a handler; a
				// false flag passes null for that button.
				CMD cmd = eve.SCR[ex];
				if(!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && isDisabledEvents == false && H_Network.TournamentMode == false)
				{
					ShowText_Event = eve;
					ShowText_EXE = ex;
					System.Action ChoiceBtnAct1 = (cmd.param_bool[0]) ? new System.Action(OnMultiChoiceFirstChoiceBtn) : null;
					System.Action ChoiceBtnAct2 = (cmd.param_bool[1]) ? new System.Action(OnMultiChoiceSecondChioceBtn) : null;
					System.Action ChoiceBtnAct3 = (cmd.param_bool[2]) ? new System.Action(OnMultiChoiceThirdChioceBtn) : null;
					
					// A non-empty fourth text in param_str[6] selects the three-button overload.
					// The texts come from the even indices 0, 2, 4 and 6, while the handlers read
					// follow-up quest IDs from the odd indices 1, 3 and 5.
					if(cmd.param_str[6] != string.Empty)
						H_Message.ShowMessageChoice(cmd.param_str[0], cmd.param_str[2], cmd.param_str[4], cmd.param_str[6], ChoiceBtnAct1, ChoiceBtnAct2, ChoiceBtnAct3);
					else
						H_Message.ShowMessageChoice(cmd.param_str[0], cmd.param_str[2], cmd.param_str[4], ChoiceBtnAct1, ChoiceBtnAct2);
					
					if(!Explore.Singletone.FREE_EXPLORE)
					{
						if(InTown && !NewGlobalMap.MapShowed && PirateAnimation.singletone != null)
						{
							PirateAnimation.singletone.gameObject.SetActive(true);
							H_camera.ChangeCamera("CameraNPC");
						}
						Explore.DestroySeaContent();
					}
				}
				break;
			}
			case CommandTypes.ShowWindowWithMultipleStrings:
			{
				if(!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && isDisabledEvents == false && H_Network.TournamentMode == false)
				{
					ShowText_Event = eve;
					ShowText_EXE = ex;
					
					float yOFFSET = 0f;
					// Unlike ShowWindow, this offset ignores free exploration.
					if(InTown && !NewGlobalMap.MapShowed) yOFFSET = -164f;
					// Each string is localized and added with a newline to the accept text the
					// caller passed. For example, two entries A and B give "A\nB\n" after any text
					// that was already there.
					foreach (string txt in eve.SCR[ex].param_str)
						OverrideTextAccept += H_Localization.GetTextLang(txt, "") + "\n";
					
					M_Event_ResultWin.singletone.SHOW_TEXT_WIN(yOFFSET, Allowdecline, OverrideTextAccept, OverrideTextTitle, true, true, false);
					if(!Explore.Singletone.FREE_EXPLORE)
					{
						if(InTown && !NewGlobalMap.MapShowed && PirateAnimation.singletone != null)
						{
							PirateAnimation.singletone.gameObject.SetActive(true);
							H_camera.ChangeCamera("CameraNPC");
						}
						Explore.DestroySeaContent();
					}
				}
				break;
			}
			case CommandTypes.ShowMultiOptionalWindow:
			{
				if(!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && isDisabledEvents == false && H_Network.TournamentMode == false)
				{
					// winIndex is the first option whose conditions all pass; with no match the
					// step simply waits and is checked again on later passes.
					int winIndex = CheckMultChoice(eve, ex);
					if(winIndex == -1)
						break;
					
					// An option with empty text skips the window: the step is advanced and the
					// whole walker runs again, so the next command executes in this same call.
					if(eve.SCR[ex].param_str[winIndex] == string.Empty)
					{
						eve.EXE++;
						eve.debug_EXE++;
						NEW_DisablingEnablingEventsPoint(null, false, false, "", "");
						break;
					}
					
					ShowText_Event = eve;
					ShowText_EXE = ex;
					
					float yOFFSET = 0f;
					if(InTown && !NewGlobalMap.MapShowed) yOFFSET = -164f;
					foreach (string txt in eve.SCR[ex].param_str)
						OverrideTextAccept += txt + "\n";
					
					// Only the chosen option's text is shown, and the param_bool at the same index
					// is passed as the window's flag.
					M_Event_ResultWin.singletone.SHOW_TEXT_WIN(yOFFSET, Allowdecline, eve.SCR[ex].param_str[winIndex], OverrideTextTitle, eve.SCR[ex].param_bool[winIndex], true, false);
					if(!Explore.Singletone.FREE_EXPLORE)
					{
						if(InTown && !NewGlobalMap.MapShowed && PirateAnimation.singletone != null)
						{
							PirateAnimation.singletone.gameObject.SetActive(true);
							H_camera.ChangeCamera("CameraNPC");
						}
						Explore.DestroySeaContent();
					}
				}
				break;
			}
			case CommandTypes.GoQuestLanding:
			{
				// Same rewind-or-signal pattern as TreasureLandGameplay, but it hands the event to
				// Explore's quest landing.
				if(NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
					eve.Answer_BACK = true;
				if(!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
				{
					Explore.QuestExploreAnsver = eve;
					Explore.QuestExploreSignal = true;
				}
				if(Explore.PlayerExitFromLocation)
					Explore.PlayerExitFromLocation = false;

				break;
			}
			
			case CommandTypes.MultiPhaseSeaBattle:
			{
				// Multi-phase battles do not start while the ship is in a map town.
				if (T_Core.MyShip.InMapTown)
					break;
				
				CMD cmd = eve.SCR[ex];
				// On the command's map, given by param_int[0], the markers of earlier steps are
				// hidden and this marker follows ShowOnMap; on any other map it is hidden.
				if(cmd.param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if(cmd.visualComponent != null)
					{
						for(int i = ex - 1; i >= 0; i--)
						{
							if(eve.SCR[i].visualComponent != null)
								eve.SCR[i].visualComponent.SetActive(false);
						}
					
						cmd.visualComponent.SetActive(eve.ShowOnMap);
						Refresh_small_icons(eve);
					}
				}
				else
				{
					if(cmd.visualComponent != null)
						cmd.visualComponent.SetActive(false);
				}
				
				// The battle starts once, only with the map hidden and no battle already running.
				// A step without a marker starts at once. A step with a marker needs the ship
				// within 0.21 of (param_flo[0], param_flo[1]) on both axes, where the ship's world
				// x and z are shifted by OFFSET and divided by SCALE_COORD.
				if((cmd.visualComponent == null || !NewGlobalMap.MapShowed && cmd.param_int[0] == SavesManager.Profile.map.currentMapNumber && Mathf.Abs((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD - cmd.param_flo[0]) < 0.21f && Mathf.Abs((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD - cmd.param_flo[1]) < 0.21f)
					 && !NewGlobalMap.MapShowed && !mtsfStarted)
				{
					// The battle restarts at task 0 and mtsfStarted makes Update run mtsfChecker
					// on every frame from now on.
					initEventThis = eve;
					initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber = 0;
					mtsfStarted = true;
					
					// Statistics are filled in first so that branching conditions can index them
					// by condition type.
					eve.SCR[ex].waterMultiPhase.FillEmptyStatistics();
				}
				break;
			}
				
			case CommandTypes.ShowChoiceWinMessage:
			{
				CMD cmd = eve.SCR[ex];
				if(!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && isDisabledEvents == false && H_Network.TournamentMode == false)
				{
					ShowText_Event = eve;
					ShowText_EXE = ex;
					float yOFFSET = 0f;
					if(InTown && !NewGlobalMap.MapShowed) yOFFSET = -164f;
					H_Core.H_delegate btn1 = (cmd.param_bool[0]) ? new H_Core.H_delegate(OnMultiChoiceFirstChoiceBtn) : null;
					H_Core.H_delegate btn2 = (cmd.param_bool[1]) ? new H_Core.H_delegate(OnMultiChoiceSecondChioceBtn) : null;
					
					M_Event_ResultWin.singletone.SHOW_TEXT_WIN_CHOICE(cmd.param_str[2], cmd.param_str[4], yOFFSET, Allowdecline, cmd.param_str[0], OverrideTextTitle, false, btn1, btn2);
					if(!Explore.Singletone.FREE_EXPLORE)
					{
						if(InTown && !NewGlobalMap.MapShowed && PirateAnimation.singletone != null)
						{
							PirateAnimation.singletone.gameObject.SetActive(true);
							H_camera.ChangeCamera("CameraNPC");
						}
						Explore.DestroySeaContent();
					}
				}
				break;
			}
			case CommandTypes.WaitForNextScriptStep:
			{
				// Waiting for the next script step only hides the markers of earlier steps.
				for(int i = ex - 1; i >= 0; i--)
				{
					if(eve.SCR[i].visualComponent != null)
						eve.SCR[i].visualComponent.SetActive(false);
				}
				break;
			}
			case CommandTypes.IfVisitLocationInOpenWorld:
			{
				CMD cmd = eve.SCR[ex];
				// Same marker rule as the other map steps, without refreshing the small icons.
				if(cmd.param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if(cmd.visualComponent != null)
					{
						for(int i = ex - 1; i >= 0; i--)
						{
							if(eve.SCR[i].visualComponent != null)
								eve.SCR[i].visualComponent.SetActive(false);
						}
						
						cmd.visualComponent.SetActive(eve.ShowOnMap);
					}
				}
				else
				{
					if(cmd.visualComponent != null)
						cmd.visualComponent.SetActive(false);
				}				
				break;
			}
			
			case CommandTypes.Town:
			case CommandTypes.Fort:
			{
				// Towns and forts show their marker on their own map and refresh the small icons,
				// which decide the town's reputation, storage, quest and legend badges.
				CMD cmd = eve.SCR[ex];
				if(cmd.param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if(cmd.visualComponent != null)
					{
						for(int i = ex - 1; i >= 0; i--)
						{
							if(eve.SCR[i].visualComponent != null)
								eve.SCR[i].visualComponent.SetActive(false);
						}
						
						cmd.visualComponent.SetActive(eve.ShowOnMap);
						
						Refresh_small_icons(eve);
					}
				}
				else
				{
					if(cmd.visualComponent != null)
						cmd.visualComponent.SetActive(false);
				}				
				break;
			}
			
			case CommandTypes.Fight:
			{
				// No fight is started or offered while the ship is in a map town.
				if (T_Core.MyShip.InMapTown)
					break;
				
				CMD cmd = eve.SCR[ex];
				if(cmd.param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if(cmd.visualComponent != null)
					{
						for(int i = ex - 1; i >= 0; i--)
						{
							if(eve.SCR[i].visualComponent != null)
								eve.SCR[i].visualComponent.SetActive(false);
						}
						
						cmd.visualComponent.SetActive(eve.ShowOnMap);
						Refresh_small_icons(eve);
					}
				}
				else
				{
					if(cmd.visualComponent != null)
						cmd.visualComponent.SetActive(false);
				}
				
				// A fight needs either no marker, or the map hidden with the ship within 0.21 of
				// the marked map point on the current map. Because && binds tighter than ||, it
				// then also needs either CanExecuteFight, no fight yet this pass and the current
				// map, or an event hidden from the map.
				if((cmd.visualComponent == null || (!NewGlobalMap.MapShowed && cmd.param_int[0] == SavesManager.Profile.map.currentMapNumber
					 && Mathf.Abs((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD - cmd.param_flo[0]) < 0.21f
					 && Mathf.Abs((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD - cmd.param_flo[1]) < 0.21f)) &&
					(CanExecuteFight && !DoneOneFightPerCheck && cmd.param_int[0] == SavesManager.Profile.map.currentMapNumber || !eve.ShowOnMap))
				{
					// If a visible bar already offers this event, no new one is made; if the event
					// is now hidden from the map, that bar is closed.
					bool isActive = false;
					
					for (var index = 0; index < 3; index++)
					{
						if(FightBAR[index].activeSelf && FightBar_event[index] == eve)
						{
							isActive = true;
							
							if(eve.ShowOnMap == false)
								FightBAR[index].SetActive(false);
							
							break;
						}
					}
					
					// Only events shown on the map start fights, and DoneOneFightPerCheck is set
					// even if the random offer below fails.
					if(!isActive && eve.ShowOnMap)
					{
						DoneOneFightPerCheck = true;
						// The event, step and map state are copied into locals so that the
						// delegate, which may run much later from a bar tap, spawns with the
						// values of this moment.
						NewEvent localEVE = eve;
						int localEx = ex;
						bool MapOpenedPass = NewGlobalMap.MapShowed;
						H_Core.H_delegate Fight = delegate
						{
							EventShipSpawner.SpawnEnemyShip(localEVE, localEx, MapOpenedPass); // Spawn Enemy Ship
						};
						
						// On the global map the fight is offered through a bar; with the map
						// hidden the enemy is spawned at once.
						if(NewGlobalMap.MapShowed)
						{
							int freeSlot = -1;
							int activeSlots = 0;
							if(FightBAR[0].activeSelf) activeSlots++;
							if(FightBAR[1].activeSelf) activeSlots++;
							if(FightBAR[2].activeSelf) activeSlots++;
							
							// A bar is always added when none are showing. With one showing,
							// Random.Range(0, 100) must give 91 to 99, a 9 in 100 chance; with two
							// it must give 96 to 99, a 4 in 100 chance; with all three showing
							// nothing is added.
							if((activeSlots == 0 || (activeSlots == 1 && UnityEngine.Random.Range(0, 100) > 90) || (activeSlots >= 2 && UnityEngine.Random.Range(0, 100) > 95)) && !(FightBAR[0].activeSelf && FightBAR[1].activeSelf && FightBAR[2].activeSelf))
							{
								// The new bar takes the lowest-numbered inactive slot.
								for(int slotSear = 0; slotSear < 3; slotSear++)
								{
									if(!FightBAR[slotSear].activeSelf)
									{
										freeSlot = slotSear;
										break;
									}
								}
								
								
								FightBAR_Delegate[freeSlot] = null;
								FightBAR_DelegateAuto[freeSlot] = null;
								// Tapping the bar runs the spawn through the map's time-go-stop
								// call, while the auto button calls EventShipSpawner.AutoFight for
								// the same event and step.
								FightBAR_Delegate[freeSlot] = delegate
								{
									NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(Fight);
								};
								FightBAR_DelegateAuto[freeSlot] = delegate
								{
									EventShipSpawner.AutoFight(localEVE, localEx);
								};
								
								// Factions are stored with offsets: param_int[3] + 100 for the
								// first side and param_int[4] + 200 for the optional second side,
								// where -1 means no second side. For example, param_int[3] = 2 and
								// param_int[4] = -1 give 102 and -1.
								int _frac1 = -1;
								int _frac2 = -1;
								
								_frac1 = cmd.param_int[3] + 100;
								if(cmd.param_int[4] != -1)
								{
									_frac2 = cmd.param_int[4] + 200;
								}
								
								// In a two-sided fight, a side equal to the player's faction loses
								// its offset. For example, with FracIndex 5 and param_int[4] = 5,
								// the value 205 becomes 5.
								if(_frac2 != -1)
								{
									if(_frac1 - 100 == T_Core.MyShip.FracIndex || _frac1 - 200 == T_Core.MyShip.FracIndex)
										_frac1 = T_Core.MyShip.FracIndex;
									
									if(_frac2 - 100 == T_Core.MyShip.FracIndex || _frac2 - 200 == T_Core.MyShip.FracIndex)
										_frac2 = T_Core.MyShip.FracIndex;
								}
								
								
								// A new bar starts with full skip fills and skipValue 1, which
								// Update eases toward 0.14 + 0.7 × 1 = 0.84.
								FightBAR_skip1[freeSlot].fillAmount = 1f;
								FightBAR_skip2[freeSlot].fillAmount = 1f;
								FightBAR_skip3[freeSlot].fillAmount = 1f;
								FightBAR_f1[freeSlot].gameObject.SetActive(true);
								// The flag sprite undoes the offset: values under 100 index
								// directly, 100 to 199 subtract 100, and 200 to 299 subtract 200.
								if(_frac1 < 100)
									FightBAR_f1[freeSlot].sprite = NewGlobalMap.singletone.FractionFlags[_frac1];
								else if(_frac1 < 200)
									FightBAR_f1[freeSlot].sprite = NewGlobalMap.singletone.FractionFlags[_frac1 - 100];
								else if(_frac1 < 300)
									FightBAR_f1[freeSlot].sprite = NewGlobalMap.singletone.FractionFlags[_frac1 - 200];
								FightBAR_skipValue[freeSlot] = 1f;
								FightBar_event[freeSlot] = eve;
								FightBarEXE[freeSlot] = ex;
								SetFightBarColor(_frac1, _frac2, freeSlot);
								// The skip speed is the reciprocal of param_int[1], so 4 gives
								// 0.25 and zero or less gives 0. The auto button shows only for a
								// positive speed on events that are neither legend nor quest.
								if(cmd.param_int[1] > 0)
									FightBAR_skipSpeed[freeSlot] = 1f / cmd.param_int[1];
								else
									FightBAR_skipSpeed[freeSlot] = 0f;
								
								if(FightBAR_skipSpeed[freeSlot] > 0f && !FightBar_event[freeSlot].IS_LEGEND && !FightBar_event[freeSlot].HAVE_QWEST)
									FightBAR_auto[freeSlot].SetActive(true);
								else
									FightBAR_auto[freeSlot].SetActive(false);
								
								if(cmd.param_int[4] != -1)
								{
									FightBAR_f2[freeSlot].gameObject.SetActive(true);
									if(_frac2 < 100)
										FightBAR_f2[freeSlot].sprite = NewGlobalMap.singletone.FractionFlags[_frac2];
									else if(_frac2 < 200)
										FightBAR_f2[freeSlot].sprite = NewGlobalMap.singletone.FractionFlags[_frac2 - 100];
									else if(_frac2 < 300)
										FightBAR_f2[freeSlot].sprite = NewGlobalMap.singletone.FractionFlags[_frac2 - 200];
								}
								else
									FightBAR_f2[freeSlot].gameObject.SetActive(false);
								
								// The title is localized from the event name, with the raw name as
								// the fallback.
								FightBAR_title[freeSlot].text = H_Localization.GetTextLang(eve.NAME, eve.NAME);
								FightBAR_icon[freeSlot].sprite = EventsIcons[UnityEngine.Random.Range(0, 7)];//Random icon
								
								// A faction value of 4 in any offset form overrides the random
								// icon first; two-sided fights then choose by whether
								// SetFightBarColor gave the ally colour.
								if(_frac1 == 4 || _frac2 == 4 || _frac1 == 104 || _frac2 == 104 || _frac1 == 204 || _frac2 == 204)
								{
									FightBAR_icon[freeSlot].sprite = EventsIcons[5];
								}
								else if(_frac2 != -1)
								{
									if(FightBAR_skip1[freeSlot].color == skipAllay1)
										FightBAR_icon[freeSlot].sprite = EventsIcons[6];
									else
										FightBAR_icon[freeSlot].sprite = EventsIcons[0];
								}
								else if(_frac2 == -1)
								{
									// One-sided fights choose their icon by map time: before 6 it
									// uses index 3, otherwise index 4.
									if(SavesManager.Profile.map.time < 6f)
										FightBAR_icon[freeSlot].sprite = EventsIcons[3];//Night
									else
										FightBAR_icon[freeSlot].sprite = EventsIcons[4];//Day
								}
								
								// FightBAR_cnt becomes the number of bars already visible plus the
								// new one, and that number decides where the new bar slides in.
								int FB_OpenedNow = 0;
								for(int FB = 0; FB < 3; FB++)
								{
									if(FightBAR[FB].activeSelf)
										FB_OpenedNow++;
								}
								FightBAR_cnt = FB_OpenedNow + 1;
								// The bar starts 145 units below and rises toward 50 while Update
								// eases the current value toward the target.
								FightBAR_appearCURR[freeSlot] = -145f;
								FightBAR_appearTARG[freeSlot] = 50f;
								// Bars are spaced 206 apart around 0. A lone bar sits at 0; a
								// second moves the first to -103 and appears at 103; a third moves
								// both by -103 again, giving -206, 0 and 206.
								if(FightBAR_cnt == 1)
								{
									FightBAR_slide_CURR[freeSlot] = 0f;
									FightBAR_slide_TARG[freeSlot] = 0f;
								}
								else if(FightBAR_cnt == 2)
								{
									for(int FB = 0; FB < 3; FB++)
									{
										if(FightBAR[FB].activeSelf)
										{
											FightBAR_slide_TARG[FB] -= 103;
										}
									}
									FightBAR_slide_CURR[freeSlot] = 103f;
									FightBAR_slide_TARG[freeSlot] = 103f;
								}
								else if(FightBAR_cnt == 3)
								{
									for(int FB = 0; FB < 3; FB++)
									{
										if(FightBAR[FB].activeSelf)
										{
											FightBAR_slide_TARG[FB] -= 103;
										}
									}
									FightBAR_slide_CURR[freeSlot] = 206f;
									FightBAR_slide_TARG[freeSlot] = 206f;
								}
								
								// The position is set before activation so the bar's first visible
								// frame is at its start point.
								FightBAR_rect[freeSlot].anchoredPosition = new Vector2(FightBAR_slide_CURR[freeSlot], FightBAR_appearCURR[freeSlot]);
								FightBAR[freeSlot].SetActive(true);
								FightBAR_icon[freeSlot].GetComponent<Button>().interactable = true;
							}
						}
						else
							Fight();
					}
				}				
				break;
			}
			case CommandTypes.GoLandingArena:
			{
				// Same rewind-or-signal pattern for the arena landing; it also asks the global map
				// to prepare its offset.
				if(NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
					eve.Answer_BACK = true;
				if(!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
				{
					Explore.ArenaAnsver = eve;
					Explore.ArenaSignal = true;
					NewGlobalMap.singletone.PrepareOFFSET();
				}
				if(Explore.PlayerExitFromLocation)
					Explore.PlayerExitFromLocation = false;
				break;
			}
		}
	}
	
	/// <summary>
	/// Spawns paramInt[0] ships in one frame and then moves to the task's nextStep; a count of zero
	/// or less spawns none but still advances.
	/// </summary>
	void mtsbSpounEnemy(WaterFightTasks task)
	{
		for (int i = 0; i < task.paramInt[0]; i++)
		{
			SpawnShipForTask(task);
		}
		
		mtsbNextStep();
	}
	
	/// <summary>
	/// Spawns one task ship ahead of the player. Special creature IDs use fixed prefabs at 5 units,
	/// and other IDs become regular ships built through InitShipAsPlayer at 20 units. Each gets 3
	/// extra units of distance and is linked back to initEventThis.
	/// </summary>
	void SpawnShipForTask(WaterFightTasks task)
	{
		float posX = T_Core.MyShip.transform.position.x;
		float posZ = T_Core.MyShip.transform.position.z;
		// The heading in degrees comes from the map ship pointer's z rotation, negated and turned
		// by 90.
		float rotY = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90f;

		// These IDs take the creature prefab path and the shorter 5-unit spawn distance.
		bool isSpecial = task.shipParams.ID == "SYS_kraken" || task.shipParams.ID == "SYS_crab" ||
		                 task.shipParams.ID == "SYS_unicorn" || task.shipParams.ID == "SYS_kraken_qween" ||
		                 task.shipParams.ID == "SYS_crab_small" || task.shipParams.ID == "SYS_kraken_small" ||
		                 task.shipParams.ID == "SYS_kraken_child";
		float spawnDist = 3;
		int tryCount = 0;
		// Up to 21 headings are tried, 65 degrees apart; if every heading is blocked, the last
		// heading is used anyway.
		do
		{
			tryCount++;
			const float CURR_DISTANCE = 20f;
			float dist = isSpecial ? 5f : CURR_DISTANCE;
			// Three probes at 10 units high, 8 degrees left, straight ahead and 8 degrees right,
			// at distance plus 3 (23 units for ships, 8 for creatures).
			Vector3 posL = new Vector3(posX + H_math.GRADsin(rotY - 8) * (dist + spawnDist), 10f, posZ + H_math.GRADcos(rotY - 8) * (dist + spawnDist));
			Vector3 posM = new Vector3(posX + H_math.GRADsin(rotY) * (dist + spawnDist), 10f, posZ + H_math.GRADcos(rotY) * (dist + spawnDist));
			Vector3 posR = new Vector3(posX + H_math.GRADsin(rotY + 8) * (dist + spawnDist), 10f, posZ + H_math.GRADcos(rotY + 8) * (dist + spawnDist));
		
			// A probe that hits nothing within 12 units below counts as clear, and all three must
			// be clear to accept the heading.
			if (!Physics.Raycast(posL, Vector3.down, 12f) && !Physics.Raycast(posM, Vector3.down, 12f) && !Physics.Raycast(posR, Vector3.down, 12f))
			{
				break;
			}

			rotY += 65f;
		} while (tryCount <= 20);
		
		// The spawned ship uses the same faction offset as the fight bars: +200 when paramBool[0]
		// is set, otherwise +100.
		int frac = task.shipParams.Fraction;
		if(task.paramBool[0])
			frac += 200;
		else
			frac += 100;

		if (isSpecial)
		{
			int prefabIndex = 0;
			Vector3 scale = new Vector3(1f, 1f, 1f);
			// Kraken variants share one prefab and differ only in scale (child 0.72, small 0.82,
			// queen 1.16); the small crab is scaled to 0.82 in the same way.
			switch (task.shipParams.ID)
			{
				case "SYS_kraken": 
					prefabIndex = 88;
					break;

				case "SYS_kraken_child":
				{
					prefabIndex = 88;
					scale = new Vector3(0.72f, 0.72f, 0.72f);
					break;
				}
				case "SYS_kraken_small":
				{
					prefabIndex = 88;
					scale = new Vector3(0.82f, 0.82f, 0.82f);
					break;
				}
				case "SYS_kraken_qween":
				{
					prefabIndex = 88;
					scale = new Vector3(1.16f, 1.16f, 1.16f);
					break;
				}

				case "SYS_crab": 
					prefabIndex = 55;
					break;
				
				case "SYS_crab_small":
				{
					prefabIndex = 55;
					scale = new Vector3(0.82f, 0.82f, 0.82f);
					break;
				}

				case "SYS_unicorn": 
					prefabIndex = 87;
					break;
			}
						
			// Creatures spawn 8 units away along the chosen heading, at the player's current
			// height, without rotation.
			float posxt = posX + H_math.GRADsin(rotY) * (5f + spawnDist);
			float posYt = T_Core.MyShip.transform.position.y;
			float poszt = posZ + H_math.GRADcos(rotY) * (5f + spawnDist);
			
			GameObject newm = UnityEngine.Object.Instantiate(SingletonMonoBehaviour<Location_Load>.Instance.LoadPrefab(prefabIndex), new Vector3(posxt, posYt, poszt), Quaternion.identity);
			// Sys_config and InitedFromHere tie the creature to its ID and to the running battle's
			// event.
			newm.GetComponent<Ship>().Sys_config = task.shipParams.ID;
			newm.GetComponent<Ship>().InitedFromHere = initEventThis;
			newm.transform.localScale = scale;
		}
		else
		{
			const float CURR_DISTANCE = 20f;
			float _posx = posX + H_math.GRADsin(rotY) * (CURR_DISTANCE + spawnDist);
			float _posz = posZ + H_math.GRADcos(rotY) * (CURR_DISTANCE + spawnDist);
		
			// Regular ships spawn 23 units away facing rotY + 20. They are flagged as quest ships
			// when the battle's event is a quest or a legend, and the offset faction is passed as
			// both faction arguments.
			T_Core.MySelf.InitShipAsPlayer(task.shipParams, 0, frac, _posx, _posz, rotY + CURR_DISTANCE, false, true, 0.7f, initEventThis.HAVE_QWEST || initEventThis.IS_LEGEND, false, frac, null);
		}
		
		// LastSpounedShip is also tagged with the battle's event, on both the creature and the
		// regular-ship paths.
		T_Core.LastSpounedShip.InitedFromHere = initEventThis;
	}
	
	/// <summary>
	/// Advances only when the nearest-ship search within 400 units finds no enemy, so the step
	/// waits until every hostile ship nearby is gone.
	/// </summary>
	void mtsbWaitForDestroingEnemies(WaterFightTasks task)
	{
		T_Core.MyShip.FindNearesShip(true, 400f, false, true);
		if(T_Core.MyShip.NearestEnemyShip == null)
			mtsbNextStep();
	}

	/// <summary>
	/// paramFloat[0] holds the duration. On the first call a countdown copy is added as
	/// paramFloat[1], and it is reduced by frame time until it goes negative; 2 seconds at 60
	/// frames per second takes about 120 frames.
	/// </summary>
	void mtsbWaitTime(WaterFightTasks task)
	{
		if(task.paramFloat.Count == 1)
			task.paramFloat.Add(task.paramFloat[0]);
		task.paramFloat[1] -= Time.deltaTime;
		if(task.paramFloat[1] < 0)
		{
			// The countdown entry is removed by value before advancing, so the next run of this
			// task copies a fresh duration.
			task.paramFloat.Remove(task.paramFloat[1]);
			mtsbNextStep();
		}
	}
	
	/// <summary>
	/// Called every frame while current. The IsOpened check keeps the message from reopening, and
	/// the game stays paused until OK runs OnAcceptBtnMessageClick, which advances the step.
	/// </summary>
	void mtsbShowMessage(WaterFightTasks task)
	{
		if(!H_Message.singletone.IsOpened())
		{
			H_Message.ShowMessage(task.paramString[0], "ok", OnAcceptBtnMessageClick);
			H_Core.Pause = true;
		}
	}
	
	/// <summary>
	/// Checks the options in order and takes the first one whose conditions all hold; an option
	/// with no conditions is taken at once. The counters come from the battle statistics that
	/// FillEmptyStatistics filled when the battle started.
	/// </summary>
	void mtsbBranshing(WaterFightTasks task)
	{
		Dictionary<WaterFightCondiotonType, int> staff = initEventThis.SCR[initEventThis.EXE].waterMultiPhase.statistics;
		foreach (WaterFightOption op in task.options)
		{
			bool readyForNext = true;

			foreach (WaterFightCondition cond in op.conditions)
			{
				switch (cond.conditionType)
				{
					case WaterFightCondiotonType.ShipsDestroid:
						// Destroyed-ship counts must reach the condition's value.
						readyForNext &= staff[cond.conditionType] >= cond.value;
						break;
					case WaterFightCondiotonType.ShotsMade:
						// For shots, a value of 0 means no shot may have been fired, and any other
						// value means at least one shot.
						if (cond.value == 0)
							readyForNext &= staff[cond.conditionType] == 0;
						else
							readyForNext &= staff[cond.conditionType] > 0;
						break;
					case WaterFightCondiotonType.WaitForSec:
						// Waiting time builds up in milliseconds inside the statistics, truncated
						// each frame. For example, 3 seconds needs 3000, about 188 frames of 16 ms
						// at 60 frames per second. Because the check stops at the first failed
						// condition, time only builds up on frames when the earlier conditions of
						// the option held.
						staff[cond.conditionType] += (int) (Time.deltaTime * 1000);
						readyForNext &= staff[cond.conditionType] >= cond.value * 1000;
						break;
				}
				
				if(readyForNext == false) break;
			}

			if (readyForNext)
			{				
				// A non-empty follow-up quest is stored on the battle and enabled only when the
				// battle reaches completion.
				if(op.nextQuest != string.Empty)
					initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest = op.nextQuest;
				mtsbNextStep(op.nextStep);
				break;
			}
		}
	}

	/// <summary>
	/// Reached from an End task or from Update when the map opens mid-battle. If the current task
	/// is End the battle completes; otherwise all progress is dropped. Either way the battle stops
	/// running.
	/// </summary>
	void mtsfCheckForComlite()
	{
		if(initEventThis == null) return;
		
		if(initEventThis.SCR[initEventThis.EXE].waterMultiPhase.tasks[initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber].type == WaterFightTasksType.End)
			mtsfCompleteMTSF();
		else
			clearMTSF();

		mtsfStarted = false;
	}
	
	/// <summary>
	/// Resets the step, statistics and follow-up quest, forgets the owning event and removes every
	/// ship except the player's.
	/// </summary>
	void clearMTSF()
	{
		initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber = 0;
		initEventThis.SCR[initEventThis.EXE].waterMultiPhase.statistics.Clear();
		initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest = string.Empty;
		initEventThis = null;
		mtsbClearField();
	}
	
	/// <summary>
	/// Enables the stored follow-up quest, then advances the owning event past the battle step and
	/// hides its marker.
	/// </summary>
	void mtsfCompleteMTSF()
	{
		if (initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest != string.Empty)
		{
			Events.Singletone.EnableQuest(initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest);
		}

		// The event is kept in a local because clearMTSF sets initEventThis to null.
		NewEvent eve = initEventThis;
		clearMTSF();
		
		if(eve.SCR[eve.EXE].visualComponent != null)
			eve.SCR[eve.EXE].visualComponent.SetActive(false);
		eve.EXE++;
		eve.debug_EXE++;
	}

	/// <summary>
	/// Destroys every object tagged Ship whose Ship component is not the player's.
	/// </summary>
	void mtsbClearField()
	{
		GameObject[] allExceptPlayer = GameObject.FindGameObjectsWithTag("Ship");
		foreach (GameObject gameObj in allExceptPlayer)
		{
			if(!gameObj.GetComponent<Ship>().is_Me)
				Destroy(gameObj);
		}
	}

	/// <summary>
	/// Runs the current battle task once per frame while the map is hidden; each task advances by
	/// calling mtsbNextStep when its own condition is met.
	/// </summary>
	void mtsfChecker()
	{
		if(initEventThis == null) return;
		CMD cmd = initEventThis.SCR[initEventThis.EXE];
		WaterFightTasks task = cmd.waterMultiPhase.tasks[cmd.waterMultiPhase.stepNumber];
		
		switch (task.type)
		{
			
			case WaterFightTasksType.ShowMessage: mtsbShowMessage(task);
				break;
			
			case WaterFightTasksType.WaitTime: mtsbWaitTime(task);
				break;
			
			case WaterFightTasksType.WaitForDestroingEnemies: mtsbWaitForDestroingEnemies(task);
				break;
			
			case WaterFightTasksType.SpounEnemy: mtsbSpounEnemy(task);
				break;
			
			case WaterFightTasksType.Branching: mtsbBranshing(task);
				break;
			
			case WaterFightTasksType.ClearField:
				mtsbClearField();
				mtsbNextStep();
				break;
			
			case WaterFightTasksType.End: mtsfCheckForComlite();
				break;
		}
	}

	/// <summary>
	/// Jumps straight to a task index, as branching options do.
	/// </summary>
	void mtsbNextStep(int step)
	{
		initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber = step;
	}
	
	/// <summary>
	/// Moves to the current task's own nextStep, which can point anywhere in the task list.
	/// </summary>
	void mtsbNextStep()
	{
		WaterMultiPhase mtsf = initEventThis.SCR[initEventThis.EXE].waterMultiPhase;
		int currentStep = mtsf.stepNumber;
		int nextStep = mtsf.tasks[currentStep].nextStep;
		mtsbNextStep(nextStep);
	}

	/// <summary>
	/// Hides the markers of all steps. It sets every counter that is not -1 back to 0 and clears
	/// the flags of commands whose cmd number is 37.
	/// </summary>
	public void ResetEventParams(NewEvent eve)
	{
		for(int cmd = 0; cmd < eve.SCR.Count; cmd++)
		{
			if(eve.SCR[cmd].visualComponent != null) eve.SCR[cmd].visualComponent.SetActive(false);
		}
		
		for(int cmd = 0; cmd < eve.SCR.Count; cmd++)
		{
			if (eve.SCR[cmd].param_int_save != -1) eve.SCR[cmd].param_int_save.Set(0);
			
			if(eve.SCR[cmd].cmd == 37)
				for(int i = 0; i < eve.SCR[cmd].param_bool.Count; i++)
				{
					eve.SCR[cmd].param_bool[i] = false;
				}
		}
	}

	/// <summary>
	/// Resumes the game paused by mtsbShowMessage and moves the battle to the next task.
	/// </summary>
	void OnAcceptBtnMessageClick()
	{
		H_Core.Pause = false;
		mtsbNextStep();
	}

	
	/// <summary>
	/// Evaluates a condition step and returns whether the walker may advance past it. The result is
	/// also stored in PassThisIF, which Refresh_small_icons reads to decide whether later visit
	/// steps are reachable. Several visit cases also show town buttons or markers as a side effect.
	/// </summary>
	public bool PassIF(NewEvent eve, int ex, CommandTypes itType)
	{
		bool pass = true;
		switch (itType)
		{
			case CommandTypes.WaitHours:
			case CommandTypes.IfEnemyDestroyedInPreviousFight:
			case CommandTypes.IfBoardedInPreviousFight:
			{
				// Counter-based checks pass once the saved counter reaches param_int[0]; for
				// example, a counter of 3 against a threshold of 5 fails.
				if(eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0])
					pass = false;

				if (eve.ID.Contains("Weapon"))
				{
					Debug.Log(">>>>>>>>>>>>>>>>>" + eve.ID);
				}
				break;
			}
			
			case CommandTypes.IfEventDisabled:
			{
				// Passes only while the referenced event is not enabled.
				if(eve.SCR[ex].param_event[0].ENABLE.Get() == 1)
					pass = false;
				break;
			}

			case CommandTypes.IfHourInInterval:
			{
				// The map time is rounded before the inclusive range check, so 13.6 becomes 14 and
				// passes the range 10 to 14.
				int currTime = Mathf.RoundToInt(SavesManager.Profile.map.time);
				if (currTime < eve.SCR[ex].param_int[0] || currTime > eve.SCR[ex].param_int[1])
					pass = false;
				break;
			}

			case CommandTypes.IfDayInInterval:
			{
				int day = (int)SavesManager.Profile.map.day;
				int month = (int)SavesManager.Profile.map.month;
				// Besides the inclusive day range, the month must leave remainder 1 when divided
				// by 3, for example 4 or 7; month 5 fails.
				if (day < eve.SCR[ex].param_int[0] || day > eve.SCR[ex].param_int[1] || month % 3 != 1)
					pass = false;
				break;
			}
			
			case CommandTypes.IfMonthInInterval:
			{
				int time = (int)SavesManager.Profile.map.month;
				if (time < eve.SCR[ex].param_int[0] || time > eve.SCR[ex].param_int[1])
					pass = false;
				break;
			}

			case CommandTypes.IfFactionReputationInInterval:
			{
				// Reputation toward the player, indexed by the faction in param_int[0], must lie
				// in the inclusive range given by param_int[1] and param_int[2].
				int repValue = SavesManager.Fractions.fractionToPlayer[eve.SCR[ex].param_int[0]].Get();
				
				if(repValue < eve.SCR[ex].param_int[1] || repValue > eve.SCR[ex].param_int[2])
					pass = false;
				
				break;
			}

			case CommandTypes.IfItemEquipped:
			{
				bool equipped = false;
				// Each equipment slot is resolved to a catalog item through itemProduct. Slots
				// marked -1, or with a negative product, resolve to null before being compared
				// with the wanted item.
				for(int i = 0; i < SavesManager.Profile.allSlotsEqIndx.Length; i++)
				{
					Tovar tovar = null;
					int index = SavesManager.Profile.allSlotsEqIndx[i].Get();
					if(index != -1 && SavesManager.Profile.itemProduct[index] >= 0)
						tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[index]]; 
					
					if(eve.SCR[ex].param_tovar[0] == tovar)
					{
						equipped = true;
						break;
					}
				}
				
				if(!equipped) pass = false;
				
				break;
			}
			
			case CommandTypes.IfStatisticsReached:
			{
				// param_int lists statistic IDs and param_int_extra1 their thresholds at the same
				// index; all must be reached, so an empty list passes.
				for (int i = 0; i < eve.SCR[ex].param_int.Count; i++)
				{
					if(SavesManager.Statictics.GetStatisticValue(eve.SCR[ex].param_int[i].ToEnum<StatisticParameters>()) < eve.SCR[ex].param_int_extra1[i])
					{
						pass = false;
						break;
					}
				}
				break;
			}
			
			case CommandTypes.IfSkillLevelReached:
			{
				for (int i = 0; i < eve.SCR[ex].param_int.Count; i++)
				{
					if(SavesManager.Profile.skills.GetSkillLevel(eve.SCR[ex].param_int[i].ToEnum<SkillTypes>()) < eve.SCR[ex].param_int_extra1[i])
					{
						pass = false;
						break;
					}
				}
				break;
			}

			case CommandTypes.IfDoneBoardings:
			case CommandTypes.IfDoneEnemyDestructions:
			case CommandTypes.IfDestroyedForts:
			{
				// These tallies compare against param_int[1] instead of param_int[0].
				if(eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1])
					pass = false;
				break;
			}
			
			case CommandTypes.IfHasItem:
			{
				int Tindex = eve.SCR[ex].param_int[0];
				int amount = eve.SCR[ex].param_int[1];
				
				// Index -2 checks piastres, -1 passes at once and skips the PassThisIF update at
				// the end, and any other value checks the player's stock of that item.
				if(Tindex == -2) //PIASTRES
				{
					if(SavesManager.Profile.piastresAmount < amount)
						pass = false;
				}
				else if(Tindex == -1) //NO NEED, CONTINUE ANYWAY
				{
					return true;
				}
				else if(SavesManager.Profile.GetTowarCountUNIVERSAL(Tindex, 0) < amount)
					pass = false;

				break;
			}
			
			case CommandTypes.IfShipCaseHPisLower:
			{
				if(!NEW_UI_aditional.singletne.UI_fight.activeSelf)
				{
					// Outside combat this passes when hull HP is at most the given percent of
					// maximum. For example, with a maximum of 800 and 25 percent the limit is 200,
					// so 150 passes; during a fight it always fails.
					if(T_Core.MyShip.case_HP.Get() > T_Core.MyShip.Max_HP_case.Get() * (eve.SCR[ex].param_flo[0] / 100f))
						pass = false;
				}
				else //if fight
				{
					pass = false;
				}
				break;
			}
			
			case CommandTypes.IfTownWarehouseHasItems:
			{
				int Tindex = eve.SCR[ex].param_tovar[0]._SysIndex;
				int amount = eve.SCR[ex].param_int[0];
				
				// Counts the item in the warehouse of the town event given by its SaveIndex, not
				// in the player's own stock.
				if(SavesManager.Profile.GetTowarCountUNIVERSAL(Tindex, eve.SCR[ex].param_event[0].SaveIndex) < amount)
					pass = false;
				
				break;
			}
			
			case CommandTypes.IfVisitArea:
			{
				// Checked only on the command's map while events are enabled and tournament mode
				// is off; anywhere else the marker is hidden and the check fails.
				if(eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber && isDisabledEvents == false && H_Network.TournamentMode == false)
				{
					if(eve.SCR[ex].visualComponent != null)
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
					
					// Events whose IDs start with t_quest_ can only be entered from the global
					// map.
					if(eve.ID.StartsWith("t_quest_") && !NewGlobalMap.MapShowed)
					{
						pass = false;
						break;
					}
					
					bool findInAnyCheckPoint = false;
					for (int i = 0; i < eve.SCR[ex].param_vec3.Count; i++)
					{
						// Each param_vec3 entry is a circle: x and y are the centre in map
						// coordinates and z is the radius, tested against the map ship pointer's x
						// and z.
						Vector2 circCent = new Vector2(eve.SCR[ex].param_vec3[i].x, eve.SCR[ex].param_vec3[i].y);
						if(H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), circCent) <= eve.SCR[ex].param_vec3[i].z)
						{
							findInAnyCheckPoint = true;
							break;
						}
					}
					
					if(findInAnyCheckPoint)
					{
						// Being inside must be confirmed several times. The counter grows by 1 per
						// check on the map and by 2 with the map hidden, and the check passes once
						// it has reached param_int[1], resetting it to 0. With a threshold of 4
						// and the map shown, four checks fail and the fifth passes.
						if(eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1])
						{
							findInAnyCheckPoint = false;
							eve.SCR[ex].param_int_save += 1;
							if(NewGlobalMap.MapShowed == false)
								eve.SCR[ex].param_int_save += 1;
						}
						else eve.SCR[ex].param_int_save.Set(0);
					}
					
					if(!findInAnyCheckPoint)
						pass = false;
				}
				else
				{
					if(eve.SCR[ex].visualComponent != null)
						eve.SCR[ex].visualComponent.SetActive(false);
					
					pass = false;
				}
				break;
			}
				
			case CommandTypes.IfLeaveArea:
			{
				// Passes unless the ship is inside one of the circles; off its map, or with events
				// disabled, the marker is hidden and the check passes.
				if(eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber && isDisabledEvents == false && H_Network.TournamentMode == false)
				{
					if(eve.SCR[ex].visualComponent != null)
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
					
					bool findInAnyCheckPoint = false;
					for (int i = 0; i < eve.SCR[ex].param_vec3.Count; i++)
					{
						Vector2 circCent = new Vector2(eve.SCR[ex].param_vec3[i].x, eve.SCR[ex].param_vec3[i].y);
						if(H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), circCent) <= eve.SCR[ex].param_vec3[i].z)
						{
							findInAnyCheckPoint = true;
							break;
						}
					}
					
					if(findInAnyCheckPoint)
						pass = false;
				}
				else
				{
					if(eve.SCR[ex].visualComponent != null)
						eve.SCR[ex].visualComponent.SetActive(false);
				}
				break;
			}
			
			case CommandTypes.IfVisitOneTown:
			{
				// Always fails while its counter is 0. In the matching town it shows the mail
				// button, and the button's delegate sets the counter to 1 and runs this event
				// again, which then passes.
				if(eve.SCR[ex].param_int_save.Get() == 0)
				{
					if(H_Network.TournamentMode == false)
					{
						// The mail button is shown only when no back button is active, but the
						// delegate is set either way.
						if(InTown && pass && Town_Event == eve.SCR[ex].param_event[0])
						{
							if(ConfigPanel.Singleton.AnyBackButtonsActive == false)
								ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(true);
							
							NewEvent Pass_eve = eve;
							int Pass_ex = ex;
							ConfigPanel.Twn_Btn_MAIL_delegate = delegate
							{
								Pass_eve.SCR[Pass_ex].param_int_save.Set(1);
								NEW_DisablingEnablingEventsPoint(Pass_eve, false, false, "", "");
							};
						}
					}
					else if(H_Network.TournamentMode == true)
						ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(false);
					
					pass = false;
				}
				
				break;
			}
			
			case CommandTypes.IfVisitAnyFractionTown:
			{
				// Once the counter is above zero this passes. Until then it needs the player in a
				// town whose fort faction equals param_int[0], and t_quest events fail during free
				// exploration.
				if(eve.SCR[ex].param_int_save.Get() <= 0)
				{
					if (InTown && pass)
					{
						if (Explore.Singletone.FREE_EXPLORE)
						{
							if (eve.ID.Contains("t_quest"))
							{
								pass = false;
							}
						}
						
						if (InTownFortFraction != eve.SCR[ex].param_int[0])
							pass = false;
					}
					else
						pass = false;
				}
				break;
			}
			
			case CommandTypes.IfVisitTownWithOffer:
			{
				if (InTown && pass)
				{
					// Lower needs a town offer below 1 and Higher one above 1; any other offer
					// type passes whenever the player is in a town.
					switch ((TownOfferType)eve.SCR[ex].param_int[0])
					{
						case TownOfferType.Lower:
						{
							if (InTown_serv_OFFER >= 1.0f)
								pass = false;
							break;
						}
						
						case TownOfferType.Higher:
						{
							if (InTown_serv_OFFER <= 1.0f)
								pass = false;
							break;
						}
					}
				}
				else
					pass = false;
				
				break;
			}

			case CommandTypes.IfVisitSomeTowns:
			{
				// Fails until the counter reaches param_int[0]. Each listed town not yet flagged
				// in param_bool shows the visit button, and its delegate flags the town and
				// increments the counter.
				if(eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0])
				{
					if(InTown && pass && H_Network.TournamentMode == false)
					{
						int Tindex = -1;
						for(int i = 0; i < eve.SCR[ex].param_event.Count; i++)
							if(Town_Event == eve.SCR[ex].param_event[i])
							{
								Tindex = i;
								break;
							}
							
						if(Tindex != -1)
						{
							if(eve.SCR[ex].param_bool[Tindex] == false)
							{
								ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(true);
								NewEvent Pass_eve = eve;
								int Pass_ex = ex;
								int Pass_Tindex = Tindex;
								string Pass_title = eve.NAME;
								string Pass_text = eve.SCR[ex].param_str[Tindex];
								
								// Only the visit that completes the count runs the event again;
								// earlier visits show their own town text instead. For example,
								// with 3 towns needed, the first two visits show text and the
								// third re-runs the event, which then passes.
								if (eve.SCR[ex].param_int_save.Get() == eve.SCR[ex].param_int[0] - 1)
								{
									ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate = delegate
									{
										Pass_eve.SCR[Pass_ex].param_bool[Pass_Tindex] = true;
										Pass_eve.SCR[Pass_ex].param_int_save += 1;
										NEW_DisablingEnablingEventsPoint(Pass_eve, false, false, "", "");
									};
								}
								else
								{
									ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate = delegate
									{
										Pass_eve.SCR[Pass_ex].param_bool[Pass_Tindex] = true;
										Pass_eve.SCR[Pass_ex].param_int_save += 1;
										M_Event_ResultWin.singletone.SYS_RUN_WIN_as_townVisit(Pass_title, Pass_text, -164f);
									};
								}
							}
						}
					}
					else if(H_Network.TournamentMode == true)
						ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(false);
					
					pass = false;
				}
				break;
			}
			
			case CommandTypes.MultiChice:
			{
				// The first option whose conditions all hold passes and enables its follow-up
				// quest; with no match the check fails.
				int winIndex = CheckMultChoice(eve, ex);
				if(winIndex != -1)
				{
					if(eve.SCR[ex].multiChoice[winIndex].nextQuest != string.Empty)
						EnableQuest(eve.SCR[ex].multiChoice[winIndex].nextQuest);
				}
				else
				{
					pass = winIndex != -1;
				}
				break;
			}

			case CommandTypes.IfVisitAnyTown:
			{
				if(eve.SCR[ex].param_int_save.Get() <= 0)
				{
					// lastTownShown keeps the same town from reinstalling the button on every
					// pass; it is cleared once the player leaves town, so returning shows it
					// again.
					if(InTown && pass && H_Network.TournamentMode == false && eve.SCR[ex].lastTownShown != Town_Event.ID)
					{
						eve.SCR[ex].lastTownShown = Town_Event.ID;
						int Tindex = -1;
						for(int i = 0; i < eve.SCR[ex].param_event_ids.Count; i++)
							if(Town_Event.ID == eve.SCR[ex].param_event_ids[i])
							{
								Tindex = i;
								break;
							}
							
						if(Tindex != -1)
						{
							ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(true);
							NewEvent Pass_eve = eve;
							int Pass_ex = ex;
							ConfigPanel.Twn_Btn_MAIL_delegate = delegate
							{
								Pass_eve.SCR[Pass_ex].param_int_save.Set(1);
								NEW_DisablingEnablingEventsPoint(Pass_eve, false, false, "", "");
							};
						}
					}
					else if(H_Network.TournamentMode == true)
						ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(false);
					
					if(!InTown)
						eve.SCR[ex].lastTownShown = string.Empty;
					
					pass = false;
				}
				break;
			}
				
			case CommandTypes.IfSpecialShipBoarded:
			{
				// Passes once the special-ship counter is positive.
				if((int)eve.SCR[ex].param_int_save <= 0)
					pass = false;
				
				break;
			}

			case CommandTypes.CheckAllInAllAmmount:
			{
				// param_int[0] is the required total, and the remaining entries are item indices
				// whose stock is subtracted. For example, needing 10 with stocks of 4 and 7 leaves
				// -1, which passes.
				int con = eve.SCR[ex].param_int[0];
				for (int i = 1; i < eve.SCR[ex].param_int.Count; i++)
				{
					con -= SavesManager.Profile.GetTowarCountUNIVERSAL(eve.SCR[ex].param_int[i], 0);
				}

				if (con > 0)
					pass = false;
			
				break;
			}
		}
		
		eve.SCR[ex].PassThisIF = pass;

		return pass;
	}

	/// <summary>
	/// Returns the index of the first multiChoice option whose conditions all hold, or -1 if none
	/// do. With no options the loop never runs and 0 is returned, and an option with no conditions
	/// matches at once.
	/// </summary>
	private int CheckMultChoice(NewEvent eve, int index)
	{
		bool pass = true;
		int i = 0;
		for (; i < eve.SCR[index].multiChoice.Count; i++)
		{
			pass = true;
			List<TaskCondition> curcond = eve.SCR[index].multiChoice[i].conditions;
			for (int j = 0; j < curcond.Count; j++)
			{
				switch (curcond[j].type)
				{
					case TaskTypes.IfHasItem:
					{
						// Item conditions look the item up by the ID in valueName and compare its
						// count with valueCount.
						if (SavesManager.Profile.GetTowarCountUNIVERSAL(curcond[j].valueName) < curcond[j].valueCount)
							pass = false;
						break;
					}
	
					case TaskTypes.IfHasPiastrs:
					{
						if (SavesManager.Profile.piastresAmount < curcond[j].valueCount)
							pass = false;
						break;
					}
	
					case TaskTypes.IfFactionReputationMoreThan:
					{
						// Reputation conditions parse the faction index from valueName with
						// Int32.Parse, which throws on text that is not a number. Both comparisons
						// are strict, so a reputation equal to valueCount fails either way.
						if (SavesManager.Profile.fractions.fractionToPlayer[Int32.Parse(curcond[j].valueName)] <=
						    curcond[j].valueCount)
							pass = false;
						break;
					}
	
					case TaskTypes.IfFactionReputationLessThan:
					{
						if (SavesManager.Profile.fractions.fractionToPlayer[Int32.Parse(curcond[j].valueName)] >=
						    curcond[j].valueCount)
							pass = false;
						break;
					}
	
					case TaskTypes.IfItemEquipped:
					{
						bool equipped = false;
						for (int k = 0; k < SavesManager.Profile.allSlotsEqIndx.Length; k++)
						{
							Tovar tovar = null;
							int index1 = SavesManager.Profile.allSlotsEqIndx[k].Get();
							if (index1 != -1 && SavesManager.Profile.itemProduct[index1] >= 0)
								tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[index1]];
	
							// Matches equipped items by catalog ID instead of by reference as
							// PassIF does.
							if (tovar != null && curcond[j].valueName == tovar._ID)
							{
								equipped = true;
								break;
							}
						}
	
						if (!equipped) pass = false;
						break;
					}
	
					case TaskTypes.IfSkillLevelReached:
					{
						if (SavesManager.Profile.skills.GetSkillLevel(Int32.Parse(curcond[j].valueName).ToEnum<SkillTypes>()) <
						    curcond[j].valueCount)
							pass = false;
						break;
					}
	
					case TaskTypes.IfStatisticsReached:
					{
						if (SavesManager.Statictics.GetStatisticValue(Int32.Parse(curcond[j].valueName).ToEnum<StatisticParameters>()) <
						    curcond[j].valueCount)
							pass = false;
						break;
					}
	
					case TaskTypes.IfTimeIsLessThan:
					{
						// Both time conditions round the map time first and include the limit
						// itself.
						if (Mathf.RoundToInt(SavesManager.Profile.map.time) > curcond[j].valueCount)
							pass = false;
						break;
					}
	
					case TaskTypes.IfTimeIsMoreThan:
					{
						if (Mathf.RoundToInt(SavesManager.Profile.map.time) < curcond[j].valueCount)
							pass = false;
						break;
					}
					
					case TaskTypes.IfDestroyedInPreviousFight:
					case TaskTypes.IfBoardedInPreviousFight:
					{
						// Counters kept on the condition itself must reach valueCount.
						if(curcond[j].counterForTask < curcond[j].valueCount)
							pass = false;
						break;
					}

					case TaskTypes.IfBoardedSpecialShipInPreviousFight:
					case TaskTypes.IfDestroyedSpecialShipInPreviousFight:
					{
						if(curcond[j].counterForTask <= 0)
							pass = false;
						break;
					}
					
					case TaskTypes.IfHaveInjuredSailsmens:
					{
						int sailsmans = 0;
						// The injured-crew items TW_1 to TW_5 are summed before comparing.
						for (int k = 0; k < 5; k++)
						{
							sailsmans += SavesManager.Profile.GetTowarCountUNIVERSAL("TW_" + (k + 1));
						}

						if (sailsmans < curcond[j].valueCount)
							pass = false;
						break;
					}
					
					case TaskTypes.IfHaveAmmountOfDifferntItems:
					{
						// The required amount is reduced by the stock of every listed item, and
						// the check passes once nothing is left; for example, a requirement of 5
						// with stocks of 2 and 3 leaves 0.
						int con = curcond[j].valueCount;
						foreach (string item in curcond[j].paramsString)
						{
							con -= SavesManager.Profile.GetTowarCountUNIVERSAL(item);
						}

						if (con > 0)
							pass = false;
						break;
					}
				}
				
				if(!pass) break;
			}
			
			if(pass) break;
		}
		
		if (!pass)
			return -1;
		
		return i;
	}
	
	/// <summary>
	/// Runs an action step and returns whether the walker may advance. A false result makes the
	/// walker stop on this step and retry it on a later pass, which happens when no quest factory
	/// is available, when the achievement is undefined, and for any unlisted command type.
	/// </summary>
	public bool Do_it(NewEvent eve, int ex, CommandTypes itType)
	{
		bool passCond = false;
		switch (itType)
		{
			case CommandTypes.SetPriceInTown:
			{
				// Writes the value into the target event's first Town step. Its marker's child 5
				// shows when the value is above 100 and child 6 when it is below 100, so exactly
				// 100 shows neither.
				for(int i = 0; i < eve.SCR[ex].param_event[0].SCR.Count; i++)
				{
					if(eve.SCR[ex].param_event[0].SCR[i].type == CommandTypes.Town)
					{
						eve.SCR[ex].param_event[0].SCR[i].param_int_save.Set(eve.SCR[ex].param_int[0]);
						
						int rep = eve.SCR[ex].param_int[0];
						eve.SCR[ex].param_event[0].SCR[i].visualComponent.transform.GetChild(5).gameObject.SetActive(rep > 100);
						eve.SCR[ex].param_event[0].SCR[i].visualComponent.transform.GetChild(6).gameObject.SetActive(rep < 100);
						break;
					}
				}

				passCond = true;
				break;
			}

			case CommandTypes.ChangeFactionReputation:
			{
				SavesManager.Fractions.ChangeFrac2Player(eve.SCR[ex].param_int[0], eve.SCR[ex].param_int[1]);
				passCond = true;
				break;
			}

			case CommandTypes.CreateQuestPrefab:
			{
				// The quest prefab is created from the tutorial factory named in param_str[0],
				// bound to this event and launched.
				ResourcesFactory factory = RecourcesFactoriesManager.GetTutorialQuestsFactory();
				if (factory != null)
				{
					GameObject prefab = UnityEngine.Object.Instantiate(factory.GetAsset(eve.SCR[ex].param_str[0], true));
					prefab.SetActive(true);
					prefab.GetComponent<AbstractQuest>().SetEvent(eve);
					prefab.GetComponent<AbstractQuest>().Launch();
                    passCond = true;
				}

				break;
			}
			
			case CommandTypes.EnableEventRandom:
			case CommandTypes.EnableEvent:
			{
				string tutorNextQuest;
				if (itType == CommandTypes.EnableEventRandom)
				{
					// The random variant splits param_str[0] on semicolons and picks one ID; for
					// example, "a;b;c" gives Random.Range(0, 3), which is 0, 1 or 2.
					string[] nextQuests = eve.SCR[ex].param_str[0].Split(';');
					tutorNextQuest = nextQuests[UnityEngine.Random.Range(0, nextQuests.Length)];
					Log.OutDebug("EnableEventRandom: " + tutorNextQuest);
				}
				else
					tutorNextQuest = eve.SCR[ex].param_str[0];
				
				foreach (NewEvent need in NewEventsList)
					if(need.ID == tutorNextQuest)
					{
						// The target is enabled and restarted at step 0. Its block timer comes
						// from param_int[0] when present, otherwise 0.
						need.ENABLE.Set(1);
						need.EXE.Set(0);
						need.debug_EXE = 0;
						need.DaysTo_Block.Set(0);
						if(eve.SCR[ex].param_int.Count > 0)
							need.DaysTo_Block.Set(eve.SCR[ex].param_int[0]);
						
						for(int j = 0; j < need.SCR.Count; j++) if(need.SCR[j].visualComponent != null) need.SCR[j].visualComponent.SetActive(false);
						// The target is run at once, with fights allowed only when no enemy is in
						// aggro range and the reward window is closed; events without a save slot
						// then have their counters and visit flags cleared.
						NEW_DisablingEnablingEventsPoint(need, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf, false, "", "" );
						
						for (int ey = 0; ey < need.SCR.Count; ey++)
						{
							if (need.SaveIndex == -1)
							{
								if (need.SCR[ey].param_int_save != -1) need.SCR[ey].param_int_save.Set(0);
								
								if(need.SCR[ey].type == CommandTypes.IfVisitSomeTowns)
									for(int k = 0; k < need.SCR[ey].param_bool.Count; k++)
									{
										need.SCR[ey].param_bool[k] = false;
									}
							}
						}
						
						// A pending journal note on the re-enabled event is dropped and the
						// new-task buttons are recomputed.
						if(need.NewQwestInJournal)
						{
							need.NewQwestInJournal = false;
							CheckNewJournalMessage();
						}
						break;
					}
				passCond = true;
				break;
			}
			
			case CommandTypes.DisableEvent:
			{
				foreach (NewEvent need in NewEventsList)
					if(need.ID == eve.SCR[ex].param_str[0])
					{
						// Disabling resets the target's markers and counters, and an optional
						// param_int[0] sets how long until it may unblock.
						need.ENABLE.Set(0);
						ResetEventParams(need);
						if(eve.SCR[ex].param_int.Count > 0)
							need.DaysTo_Unblock.Set(eve.SCR[ex].param_int[0]);
						break;
					}
				passCond = true;
				break;
			}
			
			case CommandTypes.LoadMap:
			{
				int passLmapIndex = eve.SCR[ex].param_int[0];
				
				// Loading is deferred into a delegate. It clears the track and open world, saves,
				// loads the map by index, saves again and restores the map UI and title, then
				// re-runs every event.
				H_Core.H_delegate delShowNewMap = delegate
				{
					NewGlobalMap.ClearMapTrack();
					NewGlobalMap.singletone.ClearOpenWorld();
					
					H_Core.GLOBAL_SAVE(false, false, true, false);
					MapLoader.singletone.LOAD_MAP(passLmapIndex);
					H_Core.GLOBAL_SAVE(true, true, true, true);

					NEW_UI_aditional.singletne.UI_map.SetActive(true);
					NEW_UI_aditional.singletne.UI_journBtn.SetActive(true);
					NEW_UI_aditional.singletne.UI_base_down.SetActive(true);
					NEW_UI_aditional.singletne.UI_base_MENU_HELP.SetActive(true);
				
					NEW_UI_aditional.singletne.Map_title_text.text = H_Localization.GetTextLang("mapname_" + passLmapIndex, "");
					NEW_UI_aditional.singletne.Map_title.SetActive(true);
					NEW_UI_aditional.singletne.Map_title_text.color = new Color32(231, 222, 156, 255);
					NEW_UI_aditional.singletne.Map_title_bg.color = new Color32(0, 17, 24, 230);
					
					NEW_DisablingEnablingEventsPoint(null, false, false, "", "");
					NewGlobalMap.singletone.SaveRespawnParameters();
				};
				
				// If the map is already open the load happens behind a black screen; otherwise the
				// map is opened with the load as its callback.
				if(NewGlobalMap.MapShowed)
					H_blackScreen.CallBlackScreen(delShowNewMap);
				else
					NewGlobalMap.singletone.ShowMap(true, delShowNewMap, true);
				passCond = true;
				break;
			}
			
			case CommandTypes.MakeNoteInJournal:
			{
				// The note and analytics start report happen only once, while the event has no
				// pending journal note.
				if(!eve.NewQwestInJournal)
				{
					Analytics.singletone.EventQuestStarted(eve);
					
					if (eve.IS_LEGEND)
					{
						// Legend events also report a step built from the text of the nearest
						// ShowWindow at or before this step.
						for (int i = ex; i >= 0; i--)
						{
							CMD cmd = eve.SCR[i];
							if (cmd.type == CommandTypes.ShowWindow)
							{
								Analytics.singletone.EventQuestStepComplete(
									eve.ID, 
									"00" +  "_" + cmd.param_str[0]
								);
								
								break;
							}
						}
					}
					
					NewTask_journ_btn.SetActive(true);
					NewTask_main_btn.SetActive(true);
					eve.NewQwestInJournal = true;
				}
				passCond = true;
				break;
			}
			
			case CommandTypes.RemoveAnyNoteFromJournal:
			{
				if(eve.NewQwestInJournal)
				{
					eve.NewQwestInJournal = false;
					CheckNewJournalMessage();
				}
				passCond = true;
				break;
			}
			
			case CommandTypes.GoToBeginning:
			{
				for(int cmd = 0; cmd < eve.SCR.Count; cmd++)
				{
					if(eve.SCR[cmd].visualComponent != null) eve.SCR[cmd].visualComponent.SetActive(false);
				}
				
				// Counters of all steps except Town are reset, so towns keep their visited value
				// while the event restarts.
				for(int cmd = 0; cmd < eve.SCR.Count; cmd++)
				{
					if(eve.SCR[cmd].type != CommandTypes.Town) // Save "Was Visited" state
						if (eve.SCR[cmd].param_int_save != -1) eve.SCR[cmd].param_int_save.Set(0);
					
					if(eve.SCR[cmd].type == CommandTypes.IfVisitSomeTowns)
						for(int i = 0; i < eve.SCR[cmd].param_bool.Count; i++)
						{
							eve.SCR[cmd].param_bool[i] = false;
						}
				}
				
				if(eve.NewQwestInJournal)
				{
					eve.NewQwestInJournal = false;
					CheckNewJournalMessage();
				}
				
				// EXE is set to -1 because the walker increments after a successful action, which
				// lands the event on step 0.
				eve.EXE.Set(-1);
				eve.debug_EXE = -1;
				passCond = true;
				break;
			}

			case CommandTypes.ChangeItemAmount:
			{
				// Rewards are applied only when the result window will not hand them out itself.
				if(M_Event_ResultWin.WillReciveGlobal == false)
				{
					bool recieved = false;
					int SelectedTrophy = 0;
					// SelectedTrophy is this command's position within its run of consecutive
					// reward commands. For example, rewards at steps 5, 6 and 7 after a window at
					// step 4 give 0, 1 and 2.
					for(int i = ex - 1; i >= 0; i--)
					{
						if(eve.SCR[i].type != CommandTypes.ChangeItemAmount)
						{
							SelectedTrophy = ex - i - 1;
							break;
						}
					}
					
					// When the player must pick one reward, only the command matching the picked
					// trophy applies.
					if(M_Event_ResultWin.RequireChoose == false || SelectedTrophy == M_Event_ResultWin.singletone.SelectedTrophy)
					{
						int Tindex = eve.SCR[ex].param_int[0];
						int amount = eve.SCR[ex].param_int[1];
						
						// Index -200 pays the piastres shown for the picked trophy, -2 pays the
						// fixed amount, -201 or lower takes both item and amount from the window,
						// and 0 or more names a catalog item; any other negative value does
						// nothing.
						if(Tindex == -200) //PIASTRES
						{
							int MoneyWinCount = M_Event_ResultWin.singletone.GetTovarCountByIndex(SelectedTrophy);
							SavesManager.Profile.ChangePiastres(MoneyWinCount);
							
							if(MoneyWinCount > 0)
								Analytics.singletone.EventPiastrIn("QuestScript", MoneyWinCount + "");
							else
								Analytics.singletone.EventPiastrOut("QuestScript", (-MoneyWinCount) + "");
							
							recieved = true;
						}
						else if(Tindex == -2) //PIASTRES
						{							
							SavesManager.Profile.ChangePiastres(amount);
							
							if(amount > 0)
								Analytics.singletone.EventPiastrIn("QuestScript", amount + "");
							else
								Analytics.singletone.EventPiastrOut("QuestScript", (-amount) + "");
							
							recieved = true;
						}
						else
						{
							Tovar tovar = null;
							
							if(Tindex <= -201)
							{
								tovar = M_Event_ResultWin.singletone.GetTovarByIndex(SelectedTrophy);
								amount = M_Event_ResultWin.singletone.GetTovarCountByIndex(SelectedTrophy);
							}
							else if(Tindex >= 0)
								tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[Tindex];
							
							if(tovar != null)
							{
								// Positive amounts add the item with a plus notification; zero or
								// negative amounts remove the absolute value.
								if(amount > 0)
								{
									bool cwank = false;
									SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, amount, 0, cwank);
									H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "+" + amount + " ", tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction);
									recieved = true;
								}
								else
								{
									SavesManager.Profile.DecTowarUNIVERSAL(tovar._SysIndex, -amount);
									H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, amount + " ", tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction, true);
								}
							}
						}
					}
				}
				passCond = true;
				break;
			}
			
			case CommandTypes.ChangeItemAmountForWarehouse:
			{
				// Warehouse changes are skipped whenever a reward choice is required; they affect
				// the town warehouse named by the referenced event's SaveIndex.
				if(M_Event_ResultWin.RequireChoose == false)
				{
					int Tindex = eve.SCR[ex].param_int[0];
					int amount = eve.SCR[ex].param_int[1];
					Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[Tindex];
					int SaveIndex = eve.SCR[ex].param_event[0].SaveIndex;
					
					if(amount > 0)
						SavesManager.Profile.AddTovarUNIVERSAL(Tindex, amount, SaveIndex);
					else
						SavesManager.Profile.DecTowarUNIVERSAL(Tindex, -amount, SaveIndex);
				}
				passCond = true;
				break;
			}
			
			case CommandTypes.EndQuest:
			{
				foreach (NewEvent need in NewEventsList)
					if(need.ID == eve.SCR[ex].param_str[0])
					{
						// Moves the named event to its last step, so its next walk runs only that
						// final command.
						need.EXE = need.SCR.Count - 1;
						need.debug_EXE = need.SCR.Count - 1;
						break;
					}
				passCond = true;
				break;
			}

			case CommandTypes.RemoveSailsmans:
			{
				int countCheck = eve.SCR[ex].param_int[0];
				int countInjured = eve.SCR[ex].param_int[1];
				// A check count of -1 removes every TA, TP and TC crew item of tiers 1 to 5.
				if (countCheck == -1)
				{
					for (int i = 0; i < 5; i++)
					{
						RemoveAllSailsmans("TA_" + (i + 1));
						RemoveAllSailsmans("TP_" + (i + 1));
						RemoveAllSailsmans("TC_" + (i + 1));
					}
				}
				else
				{
					// Otherwise the count is capped at the crew actually held, so the random
					// removal loop always finishes; for example, a request for 7 with 5 held
					// removes 5.
					countCheck = Mathf.Min(countCheck, CountSailsmans("TA_") + CountSailsmans("TP_") + CountSailsmans("TC_"));
					while (countCheck > 0)
					{
						int index = UnityEngine.Random.Range(0, 5);
						RemoveSomeSailsmans("TA_" + (index + 1), ref countCheck);
						RemoveSomeSailsmans("TP_" + (index + 1), ref countCheck);
						RemoveSomeSailsmans("TC_" + (index + 1), ref countCheck);
					}
				}

				// Injured crew items follow the same rule: -1 removes them all, and any other
				// value removes up to that many at random.
				if (countInjured == -1)
				{
					for (int i = 0; i < 5; i++)
					{
						RemoveAllSailsmans("TW_" + (i + 1));
					}
				}
				else
				{
					countInjured = Mathf.Min(countInjured, CountSailsmans("TW_"));
					while (countInjured > 0)
					{
						int index = UnityEngine.Random.Range(0, 5);
						RemoveSomeSailsmans("TW_" + (index + 1), ref countInjured);
					}
				}

				passCond = true;
				break;
			}
			
			case CommandTypes.GetAchievement:
			{
				// An undefined achievement logs an error and returns false, so the step is retried
				// on every pass.
				if(!System.Enum.IsDefined(typeof(Achievement), eve.SCR[ex].param_int[0]))
				{
					Debug.LogError("Achievement not defined: " + eve.SCR[ex].param_int[0]);
				}
				else
				{
					Achievement achievement = eve.SCR[ex].param_int[0].ToEnum<Achievement>();
					int progress			= eve.SCR[ex].param_int[1];
					SavesManager.Profile.achievements.UpdateAchievement(achievement, progress);
					passCond				= true;
				}
				break;
			}

			case CommandTypes.ChangeMoral:
			{
				// Morale is capped at 100 when rising; decreases are applied without a lower bound
				// here.
				if (NewControlling.singletone.CurrentMorale + eve.SCR[ex].param_int[0] >= 100)
				{
					NewControlling.singletone.CurrentMorale = 100;
				}
				else
				{
					NewControlling.singletone.CurrentMorale += eve.SCR[ex].param_int[0];
				}

				NewControlling.singletone.ChangeMorale(0, 0, 0);
				passCond = true;
				break;
			}
		}
		
		return passCond;
	}

	/// <summary>
	/// Removes up to count of the named crew item, subtracts what was removed from count and
	/// notifies with a minus amount; the item must exist in the catalog.
	/// </summary>
	void RemoveSomeSailsmans(string name, ref int count)
	{
		Tovar tovar =
			ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == name);
		int countToRemove =
			Mathf.Min(count, SavesManager.Profile.GetTowarCountUNIVERSAL(tovar._SysIndex));
		
		count -= countToRemove;
		
		if(countToRemove != 0)
		{
			SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, -countToRemove);
			H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "-" + countToRemove + " ", tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction, true);
		}
	}

	/// <summary>
	/// Sums the stock of the items prefix + 1 through prefix + 5.
	/// </summary>
	private int CountSailsmans(string prefix)
	{
		int total = 0;
		for (int i = 0; i < 5; i++)
		{
			string name = prefix + (i + 1);
			Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == name);
			total += SavesManager.Profile.GetTowarCountUNIVERSAL(tovar._SysIndex);
		}
		return total;
	}

	/// <summary>
	/// Removes the whole stock of the named crew item and notifies only when there was some.
	/// </summary>
	void RemoveAllSailsmans(string name)
	{
		Tovar tovar =
			ConfigPanel.Singleton.TowarListLoad.Tovars.Find((Tovar t) => t._ID == name);
		int countToRemove =
			SavesManager.Profile.GetTowarCountUNIVERSAL(tovar._SysIndex);
		
		if(countToRemove != 0)
		{
			SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, -countToRemove);
			H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 5f, false, "-" + countToRemove + " ", tovar._Type == AWE_global.SlotType.Flag || tovar._Type == AWE_global.SlotType.Fraction, true);
		}
	}
	
	/// <summary>
	/// Looks for the event named t_quest_10 and reports it complete when its first quest-prefab
	/// step has a counter above -1. An event with that name but no such step is skipped, and the
	/// search continues.
	/// </summary>
	private bool IsTutorialQuest10Completed()
	{
		foreach (NewEvent need in NewEventsList)
		{
			if (need.NAME == "t_quest_10")
			{
				CMD callScript = null;
				for (int i = 0; i < need.SCR.Count; i++)
				{
					if (need.SCR[i].type == CommandTypes.CreateQuestPrefab)
					{
						callScript = need.SCR[i];
						break;
					}
				}

				if (callScript != null)
				{
					if (callScript.param_int_save.Get() > -1)
						return true;
					return false;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Refreshes the badges of map markers: town reputation, town storage, fight, quest and legend.
	/// With concret_check set, the loop body runs once for that event and returns before the
	/// legend-island markers are checked.
	/// </summary>
	public void Refresh_small_icons(NewEvent concret_check = null)
	{
		bool IsTutorialQuestFinished = IsTutorialQuest10Completed();

		foreach (NewEvent listed in NewEventsList)
		{
			NewEvent eve = listed;
			if (concret_check != null)
			{
				eve = concret_check;
			}
			CommandTypes type = CommandTypes.None;
			// Only enabled events with a current step inside the script are considered; all others
			// resolve to None and are skipped.
			if(eve.ENABLE.Get() == 1 && eve.EXE.Get() < eve.SCR.Count)
				type = eve.SCR[eve.EXE.Get()].type;
			
			if (type == CommandTypes.Town || type == CommandTypes.Fight || type == CommandTypes.IfVisitLocationInOpenWorld || type == CommandTypes.MultiPhaseSeaBattle)
			{
				bool legend_Find = false;
				bool quest_Find = false;
				int Event_exe = eve.EXE.Get();
				CMD cmd = eve.SCR[Event_exe];
				bool pass_ALLOW_SHOW_ON_MAP = false;
				if(cmd.visualComponent != null)
				{
					if (cmd.type == CommandTypes.Town)
					{
						int rep = cmd.param_int_save.Get();
						cmd.visualComponent.transform.GetChild(5).gameObject.SetActive(rep > 100);
						cmd.visualComponent.transform.GetChild(6).gameObject.SetActive(rep < 100);
						
						bool have_storn = false;
						// The storage badge shows when the town's warehouse holds anything of slot
						// types 0 to 7.
						for(int i = 0; i < 8; i++)
						{
							if(SavesManager.Profile.GetTowarCountTypeUNIVERSAL((AWE_global.SlotType)i, eve.SaveIndex) > 0)
								have_storn = true;
						}
						
						cmd.visualComponent.transform.GetChild(1).gameObject.SetActive(have_storn);
					}
					
					bool isFight = cmd.type == CommandTypes.Fight || cmd.type == CommandTypes.MultiPhaseSeaBattle;
					if(isFight)
					{
						cmd.visualComponent.transform.GetChild(2).gameObject.SetActive(isFight);
					}
					
					// If the next step exists, is not the last, and is an open-world location
					// visit, this marker gets its own quest or legend badge.
					if(Event_exe + 1 < eve.SCR.Count -1 && eve.SCR[Event_exe + 1].type == CommandTypes.IfVisitLocationInOpenWorld)
					{
						if(eve.IS_LEGEND)
							legend_Find = true;
						else
							quest_Find = true;
						
						pass_ALLOW_SHOW_ON_MAP = eve.ShowOnMap;
					}
					
					// Otherwise every enabled event is searched for an upcoming visit step that
					// targets this event, and the search stops at the first match.
					foreach (NewEvent need in Events.Singletone.NewEventsList)
					{
						if(quest_Find || legend_Find)
							break;

						if(need.ENABLE.Get() == 1)
						{
							int startSEARCH = need.EXE.Get();
							for(int i = startSEARCH; i < need.SCR.Count; i++)
							{
								CommandTypes type2 = need.SCR[i].type;
								
								// The scan halts at the first later step that waits or acts, so
								// only conditions reachable from the current step can light a
								// badge.
								if(type2 != CommandTypes.IfVisitLandLocation && i > startSEARCH && (need.SCR[i].WAIT || need.SCR[i].DO)) // no matter what if not active
									break;
								if(type2 == CommandTypes.IfVisitOneTown || type2 == CommandTypes.IfVisitLandLocation)
								{
									if(need.SCR[i].param_event.Count <= 0 || need.SCR[i].param_event[0] != eve) continue; // not in this town

 									// A visit step counts when it is the current step, or when the
 									// step before it passed in the last walker pass as recorded in
 									// PassThisIF.
 									if(i == startSEARCH || i > startSEARCH && need.SCR[i - 1].PassThisIF) // worked for visit one town
 									{
 										if(need.IS_LEGEND)
 											legend_Find = true;
 										else
 											quest_Find = true;
 	  								}

 									pass_ALLOW_SHOW_ON_MAP = pass_ALLOW_SHOW_ON_MAP || need.ShowOnMap;
 									break;
								}
								else if(type2 == CommandTypes.IfVisitSomeTowns)
								{
									// Some-town visits use the same reachability rule and count
									// only towns not yet flagged as visited.
									if (i != startSEARCH && !(i > startSEARCH && need.SCR[i - 1].PassThisIF)) continue;
									for(int j = 0; j < need.SCR[i].param_event.Count; j++)
									{
										if(need.SCR[i].param_event[j] == eve && need.SCR[i].param_bool[j] == false)// worked for visit some town
										{
											if(need.IS_LEGEND)
												legend_Find = true;
											else 
												quest_Find = true;

											pass_ALLOW_SHOW_ON_MAP = pass_ALLOW_SHOW_ON_MAP || need.ShowOnMap;
											break;
										}
									}
									
									if(!(quest_Find || legend_Find)) continue;
								
									break;
								}
								else if(type2 == CommandTypes.IfVisitAnyTown)
								{
									// Any-town visits count while param_bool is empty or its first
									// flag is false.
									if (need.SCR[i].param_bool.Count > 0 && !need.SCR[i].param_bool[0] || need.SCR[i].param_bool.Count <= 0)
									{
										if (i == startSEARCH || (i > startSEARCH && need.SCR[i - 1].PassThisIF))
										{
											for (int j = 0; j < need.SCR[i].param_event.Count; j++)
											{
												if (need.SCR[i].param_event[j] == eve)
												{
													if (need.IS_LEGEND)
														legend_Find = true;
													else
														quest_Find = true;

													pass_ALLOW_SHOW_ON_MAP =
														pass_ALLOW_SHOW_ON_MAP || need.ShowOnMap;
													break;
												}
											}

											if (quest_Find || legend_Find)
												break;
										}
									}
								}

								// A matching faction-town visit always sets the quest badge, even
								// for legend events.
								if(type2 == CommandTypes.IfVisitAnyFractionTown)
								{
									if(need.SCR[i].param_int[0] == eve.SCR[Event_exe].param_int[1])
									{
										quest_Find = true;
										pass_ALLOW_SHOW_ON_MAP = pass_ALLOW_SHOW_ON_MAP || need.ShowOnMap;
										break;
									}
								}
							}
						}
					}
					
					// The academy marker keeps its quest badge until the tenth tutorial quest is
					// complete.
					if(eve.NAME == "t_academy_name" && !IsTutorialQuestFinished)
					{
						pass_ALLOW_SHOW_ON_MAP = eve.ShowOnMap;
						quest_Find = true;
					}
					
					// Tournament mode hides both badges; otherwise each shows only if its kind was
					// found and the finding event allows map display.
					if(H_Network.TournamentMode)
					{
						cmd.visualComponent.transform.GetChild(3).gameObject.SetActive(false);
						cmd.visualComponent.transform.GetChild(4).gameObject.SetActive(false);
					}
					else
					{
						cmd.visualComponent.transform.GetChild(3).gameObject.SetActive(legend_Find && pass_ALLOW_SHOW_ON_MAP);
						cmd.visualComponent.transform.GetChild(4).gameObject.SetActive(quest_Find && pass_ALLOW_SHOW_ON_MAP);
					}
				}
			}

			if (concret_check != null)
			{
				return;
			}

			CheckLegPrincQuestMarkers(eve);
		}
	}

	/// <summary>
	/// Reports whether the island marker belongs to the given main-quest step. That needs the
	/// quest's current debug step to equal step, that step to be a waiting cmd 44 command whose
	/// param_int[0] equals locationId, and the island to be on the current map. On a match it can
	/// reactivate the marker and show the legend badge.
	/// </summary>
	bool CheckConditionVisitLandLocationWait(NewEvent ico, NewEvent quest, string id, int step, int locationId, bool activateComponent = true, bool isLegend = false)
	{
		bool findMatch = false;
		if (ico.ID == id && quest.debug_EXE == step)
		{
			if (quest.SCR[quest.debug_EXE].param_int[0] == locationId && quest.SCR[quest.debug_EXE].cmd == 44 && quest.SCR[quest.debug_EXE].WAIT)
			{
				if (ico.SCR[0].visualComponent != null && ico.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					findMatch = true;
					if (activateComponent)
						ico.SCR[0].visualComponent.SetActive(true);

					if (isLegend)
						ico.SCR[0].visualComponent.transform.GetChild(3).gameObject.SetActive(true);
				}
			}
		}

		return findMatch;
	}

	void CheckLegPrincQuestMarkers(NewEvent ico)
	{
		
		// Only the listed island IDs with a marker are handled.
		if ((ico.ID != "IslOskolok" && ico.ID != "Land_Title_1" && 
			 ico.ID != "IslForgotten" && ico.ID != "IslOskolok__DLCFrac_7_3" &&
			 ico.ID != "IslLost__DLCFrac_7_3" && ico.ID != "IslOskolok__DLCFrac_7_5" &&
			 ico.ID != "IslForgotten__DLCFrac_7_5" && ico.ID != "IslForgotten__DLCFrac_7_7" &&
			 ico.ID != "IslOskolok__DLCFrac_7_9" && ico.ID != "IslForgotten__DLCFrac_7_9" &&
			 ico.ID != "IslLost__DLCFrac_7_6") ||
		    ico.SCR[0].visualComponent == null)
		{
			return;
		}


		// Every listed island except IslOskolok is hidden first and shown again only by a matching
		// quest step below; IslOskolok keeps its current visibility and only gains the badge.
		if (ico.ID == "Land_Title_1" || ico.ID == "IslForgotten" || 
		    ico.ID == "IslOskolok__DLCFrac_7_3" || ico.ID == "IslLost__DLCFrac_7_3" ||
		    ico.ID == "IslOskolok__DLCFrac_7_5" || ico.ID == "IslForgotten__DLCFrac_7_5" ||
		    ico.ID == "IslForgotten__DLCFrac_7_7" || ico.ID == "IslOskolok__DLCFrac_7_9" ||
		    ico.ID == "IslForgotten__DLCFrac_7_9" || ico.ID == "IslLost__DLCFrac_7_6")
		{
			ico.SCR[0].visualComponent.SetActive(false);
		}

		int currentMap = SavesManager.Profile.map.currentMapNumber;
		// Each main quest is checked only while enabled, and each call pairs an island ID with a
		// quest step and a location number.
		NewEvent mainQuest = NewEventsList.Find(e => e.ID == "LegPrinc");
		if (mainQuest != null && mainQuest.ENABLE.Get() == 1)
		{
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslOskolok", 18, 20, false, true);
			CheckConditionVisitLandLocationWait(ico, mainQuest, "Land_Title_1", 21, 58, true, true);
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslOskolok", 24, 20, false, true);
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslForgotten", 55, 29, true, true);
		}
			
		mainQuest = NewEventsList.Find(e => e.ID == "DLCFrac_7_3");
		if (mainQuest != null && mainQuest.ENABLE.Get() == 1)
		{
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslOskolok__DLCFrac_7_3", 2, 6);
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslLost__DLCFrac_7_3", 5, 72);
		}
		
		mainQuest = NewEventsList.Find(e => e.ID == "DLCFrac_7_5");
		if (mainQuest != null && mainQuest.ENABLE.Get() == 1)
		{
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslOskolok__DLCFrac_7_5", 2, 5);
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslForgotten__DLCFrac_7_5", 5, 45);
		}
		
		mainQuest = NewEventsList.Find(e => e.ID == "DLCFrac_7_7");
		if (mainQuest != null && mainQuest.ENABLE.Get() == 1)
		{
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslForgotten__DLCFrac_7_7", 2, 39);
		}

		mainQuest = NewEventsList.Find(e => e.ID == "DLCFrac_7_9");
		if (mainQuest != null && mainQuest.ENABLE.Get() == 1)
		{
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslOskolok__DLCFrac_7_9", 2, 0);
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslForgotten__DLCFrac_7_9", 5, 24);
		}

		mainQuest = NewEventsList.Find(e => e.ID == "DLCFrac_7_6");
		if (mainQuest != null && mainQuest.ENABLE.Get() == 1)
		{
			CheckConditionVisitLandLocationWait(ico, mainQuest, "IslLost__DLCFrac_7_6", 10, 70);
		}
	}

	/// <summary>
	/// Walks back over the unbroken run of condition steps before EXE and moves the cursor to the
	/// first of them, clearing WaitHours and any-town counters on the way. For example, with a wait
	/// at step 2, conditions at 3 and 4, and EXE 5, the cursor goes to 3. It returns false when the
	/// step before EXE is not a condition.
	/// </summary>
	public bool Back_TO_First_IF(NewEvent eve, int EXE)
	{
		int FirstIF = -1;
		for(int i = EXE - 1; i >= 0; i--)
		{
			if(eve.SCR[i].IF == false) break;
			
			FirstIF = i;
			if(eve.SCR[i].type == CommandTypes.WaitHours || eve.SCR[i].type == CommandTypes.IfVisitAnyTown)
				eve.SCR[i].param_int_save.Set(0);
		}
		
		if(FirstIF != -1 && FirstIF != EXE)
		{
			eve.EXE = FirstIF;
			eve.debug_EXE = FirstIF;
			
			if(eve.SCR[FirstIF].visualComponent != null)
				eve.SCR[FirstIF].visualComponent.SetActive(eve.ShowOnMap);
			
			return true;
		}
		return false;
	}

	/// <summary>
	/// The central walker. For each enabled event, or only Focus, it runs steps from EXE until one
	/// waits or fails, advancing on passed conditions and successful actions, and finishing the
	/// event after its last step.
	/// </summary>
	public void NEW_DisablingEnablingEventsPoint(NewEvent Focus = null, bool CanExecuteFight = true, bool AllowDecline = false, string OverrideTextAccept = "", string OverrideTextTitle = "")
	{
		if (!T_Core.MyShip.DEFEATED)
		{
			// Fights are blocked while a message is open, in town view unless a town was clicked
			// on the map, while the open-world lock is above 0.1, and in tournament, explore or
			// boarding mode.
			if (H_Message.singletone.MsgWin.activeSelf || (InTown && !NewGlobalMap.MapShowed && !PointOnMap.ClickedTown) || (LockFightInOpenWorld > 0.1f && !NewGlobalMap.MapShowed) || (H_Network.TournamentMode || Explore.ExploreMode || Explore.AbordageMode))
				CanExecuteFight = false;
			
			DoneOneFightPerCheck = false;
			
			// The walk runs when the result window is closed, or when the event it shows equals
			// Focus, including both being null.
			if(!M_Event_ResultWin.singletone.MySelf.activeSelf || ShowText_Event == Focus)
			foreach (NewEvent need in NewEventsList)
			{
				if(Focus == null || need == Focus)
				{
					if(need.ENABLE.Get() == 1)
					{
						// In developer mode a pending SET_EXE jumps the event to that step once
						// and is then cleared.
						if(H_Core.DEV_MODE && need.SET_EXE != -1)
						{
							need.EXE.Set(need.SET_EXE);
							need.debug_EXE = need.SET_EXE;
							need.SET_EXE = -1;
						}

						// Quest and legend events named by this event's remaining steps take this
						// event's ShowOnMap flag, so their markers follow the owning quest.
						for(int ex = need.EXE.Get(); ex < need.SCR.Count; ex++)
							foreach(NewEvent EVE in need.SCR[ex].param_event)
								if(EVE.HAVE_QWEST || EVE.IS_LEGEND)
									EVE.ShowOnMap = need.ShowOnMap;
						
						int HaveToNEXT = 0;
						// The counter allows at most 1001 steps per event per call; only running
						// out of steps shows the INFINITY message.
						do
						{
							int EXE = need.EXE.Get();
							if(EXE >= need.SCR.Count)
								break;
							
							CommandTypes itType = need.SCR[EXE].type;
							
							if(need.SCR[EXE].WAIT)
							{
								// A forward answer hides this and all earlier step markers, then
								// advances and continues, or on the last step finishes the event.
								if(need.Answer_FORVARD)
								{
									need.Answer_FORVARD = false;
									need.Answer_BACK = false;
									
									if(need.SCR[EXE].visualComponent != null)
										need.SCR[EXE].visualComponent.SetActive(false);
									for(int i = EXE - 1; i >= 0; i--)
									{
										if(need.SCR[i].visualComponent != null)
											need.SCR[i].visualComponent.SetActive(false);
									}
									
									if(need.EXE.Get() < need.SCR.Count - 1)
									{
										need.EXE ++;
										need.debug_EXE ++;
										continue;
									}
									else
									{
										// Finishing disables the event and counts a legend or a
										// quest, with analytics and the town check for quests. It
										// clears the shared text slot if this event held it,
										// resets parameters and the journal note, and saves.
										need.ENABLE.Set(0);
										if (need.IS_LEGEND)
											SavesManager.Statictics.legendsDone++;
										else
										{
											if (ShowText_Event != null && need.ID.Equals(ShowText_Event.ID))
												ShowText_Event = null;
											if (need.HAVE_QWEST)
											{
												SavesManager.Statictics.questsDone++;
												if (need.IS_LEGEND == false)
													Analytics.singletone.EventQuestEnded(need);

												if (H_Core.DLC_TOWN)
													OurTownScript.Singleton.CheckQuest(need.ID);
											}
										}
									
										ResetEventParams(need);
										if(need.NewQwestInJournal)
										{
											need.NewQwestInJournal = false;
											CheckNewJournalMessage();
										}
										
										H_Core.GLOBAL_SAVE(true, true, true, true);
									}
									break;
								}
								else if(need.Answer_BACK)
								{
									need.Answer_FORVARD = false;
									need.Answer_BACK = false;
									
									if(need.SCR[EXE].visualComponent != null)
										need.SCR[EXE].visualComponent.SetActive(false);
									
									// A back answer rewinds to the first condition of the chain
									// before this step, or one step when there is none, and never
									// below 0, and then continues walking from there.
									if(!Back_TO_First_IF(need, EXE))
									{
										need.EXE --;
										need.debug_EXE --;
									}
									
									if(need.EXE.Get() < 0)
									{
										need.EXE.Set(0);
										need.debug_EXE = 0;
									}
									
									continue;
								}
							
								// With no answer yet, the wait step is handled and the walk of
								// this event stops.
								CheckWait(need, EXE, itType, CanExecuteFight, AllowDecline, OverrideTextAccept, OverrideTextTitle);
								break;
							}
							else if(need.SCR[EXE].IF)
							{
								// A passed condition advances and continues, so a chain of
								// satisfied conditions is crossed in one call.
								if(PassIF(need, EXE, itType))
								{
									if(need.EXE.Get() < need.SCR.Count - 1)
									{
										need.EXE ++;
										need.debug_EXE ++;
										continue;
									}
									
									need.ENABLE.Set(0);
									if (need.IS_LEGEND)
										SavesManager.Statictics.legendsDone++;
									else
									{
										if (ShowText_Event != null && need.ID.Equals(ShowText_Event.ID))
											ShowText_Event = null;
										if (need.HAVE_QWEST)
										{
											SavesManager.Statictics.questsDone++;
											if (need.IS_LEGEND == false)
												Analytics.singletone.EventQuestEnded(need);
											
											if (H_Core.DLC_TOWN)
												OurTownScript.Singleton.CheckQuest(need.ID);
										}
									}
									
									for(int ex = 0; ex < need.SCR.Count; ex++)
									{
										if(need.SCR[ex].visualComponent != null)
											need.SCR[ex].visualComponent.SetActive(false);
									}
									
									// When a condition finishes the event, the fight, boarding and
									// fort tallies keep their counters while all others are reset.
									for (int ex = 0; ex < need.SCR.Count; ex++)
									{
										if (need.SCR[ex].param_int_save != -1 &&
										    need.SCR[ex].type != CommandTypes.IfEnemyDestroyedInPreviousFight &&
										    need.SCR[ex].type != CommandTypes.IfBoardedInPreviousFight &&
										    need.SCR[ex].type != CommandTypes.IfDoneBoardings &&
										    need.SCR[ex].type != CommandTypes.IfDoneEnemyDestructions &&
										    need.SCR[ex].type != CommandTypes.IfDestroyedForts)
											need.SCR[ex].param_int_save.Set(0);
										
										if(need.SCR[ex].type == CommandTypes.IfVisitSomeTowns)
											for(int i = 0; i < need.SCR[ex].param_bool.Count; i++)
											{
												need.SCR[ex].param_bool[i] = false;
											}
									}
									
									if(need.NewQwestInJournal)
									{
										need.NewQwestInJournal = false;
										CheckNewJournalMessage();
									}
									break;
								}
								
								// A failed condition rewinds to the start of its condition chain,
								// so every condition in the chain is rechecked on the next pass.
								if(EXE != 0)
									Back_TO_First_IF(need, EXE);
								break;
							}
							else if(need.SCR[EXE].DO)
							{
								// A failed action stops the walk on this step; a successful one
								// advances, and the loop goes on to the next step.
								if(!Do_it(need, EXE, itType))
									break;
								
								if(need.EXE.Get() < need.SCR.Count - 1)
								{
									need.EXE ++;
									need.debug_EXE ++;
								}
								else
								{
									need.ENABLE.Set(0);
									if (need.IS_LEGEND)
										SavesManager.Statictics.legendsDone++;
									else
									{
										if (ShowText_Event != null && need.ID.Equals(ShowText_Event.ID))
											ShowText_Event = null;
										if (need.HAVE_QWEST)
										{
											SavesManager.Statictics.questsDone++;
											if (need.IS_LEGEND == false)
												Analytics.singletone.EventQuestEnded(need);
											
											if (H_Core.DLC_TOWN)
												OurTownScript.Singleton.CheckQuest(need.ID);
										}
									}
									
									for(int ex = 0; ex < need.SCR.Count; ex++)
									{
										if(need.SCR[ex].visualComponent != null)
											need.SCR[ex].visualComponent.SetActive(false);
									}
									
									// When an action finishes the event, every counter is reset,
									// including the tallies that condition-finishing keeps.
									for (int ex = 0; ex < need.SCR.Count; ex++)
									{
										if (need.SCR[ex].param_int_save != -1) need.SCR[ex].param_int_save.Set(0);
										
										if(need.SCR[ex].type == CommandTypes.IfVisitSomeTowns)
											for(int i = 0; i < need.SCR[ex].param_bool.Count; i++)
											{
												need.SCR[ex].param_bool[i] = false;
											}
									}
									
									if(need.NewQwestInJournal)
									{
										need.NewQwestInJournal = false;
										CheckNewJournalMessage();
									}
									break;
								}
							}
						} while (++HaveToNEXT <= 1000);
						
						if(HaveToNEXT > 1000)
							H_Message.ShowMessage("INFINITY BREAKED in" + need.NAME, "OK");
					}
				}
			}
		}

		#region TournamentShow
		// In tournament mode, markers of open-world visit and fight steps are hidden unless the
		// following step is a map load, town or fort.
		if(H_Network.TournamentMode)
		{
			foreach (NewEvent need in Events.Singletone.NewEventsList)
			{
				if(need.ENABLE.Get() == 1)
				{
					int startSEARCH = need.EXE.Get() - 1;
					for(int i = startSEARCH + 1; i < need.SCR.Count; i++)
					{
						CommandTypes type2 = need.SCR[i].type;
						CommandTypes type3 = CommandTypes.None;
									
						// Only a visit step with at least two steps after it, or a fight step with
						// at least one, is examined.
						if(need.SCR[i].type != CommandTypes.IfVisitLocationInOpenWorld || i + 2 >= need.SCR.Count)
							if(need.SCR[i].type != CommandTypes.Fight || i + 1 >= need.SCR.Count)
								continue;
						
						type3 = need.SCR[i + 1].type;
							
						if(need.SCR[i].visualComponent != null)
							if(type3 != CommandTypes.LoadMap && type3 != CommandTypes.Town && type3 != CommandTypes.Fort)
								need.SCR[i].visualComponent.SetActive(false);
					}
				}
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Returns the event's position from the map built by ResetEvents, or -1 for an unknown ID.
	/// </summary>
	public int GetEventIndex(string id)
	{
		if (eventIndexes.ContainsKey(id))
		{
			return eventIndexes[id];
		}

		return -1;
	}

	
	/// <summary>
	/// Both new-task buttons end up on only if some enabled event still has a pending journal note.
	/// </summary>
	public void CheckNewJournalMessage()
	{
		Events.Singletone.NewTask_journ_btn.SetActive(false);
		Events.Singletone.NewTask_main_btn.SetActive(false);

		foreach (NewEvent need in NewEventsList)
		{
			if(need.ENABLE.Get() == 1 && need.NewQwestInJournal)
			{
				Events.Singletone.NewTask_journ_btn.SetActive(true);
				Events.Singletone.NewTask_main_btn.SetActive(true);
				break;
			}
		}
	}
	
	void Awake ()
	{
		Singletone = this;
		// The three fight-bar slots must exist before any Fight step offers a bar.
		FightBar_event = new NewEvent[3];
	}
	
	void Start()
	{
		// Events are loaded before the journal buttons are computed from them.
		ResetEvents();
		CheckNewJournalMessage();
		
		WeatherController.SetWeather(false);
	}
	
	/// <summary>
	/// Escape state read in Update: 1 turns into 2 once an enemy is in aggro range, and 2 is
	/// settled once none remain, after which it returns to 0.
	/// </summary>
	public static int RequestEscape = 0;
	/// <summary>
	/// Number of visible bars. It is raised when a bar is added and lowered as each bar finishes
	/// hiding, never going below 0.
	/// </summary>
	public static int FightBAR_cnt = 0;
	/// <summary>
	/// Per-slot tap and auto delegates set when a Fight step fills a slot.
	/// </summary>
	public H_Core.H_delegate[] FightBAR_Delegate = new H_Core.H_delegate[3];
	public H_Core.H_delegate[] FightBAR_DelegateAuto = new H_Core.H_delegate[3];
	
	public Image			FightBAR_shadow;
	/// <summary>
	/// Alpha of the dark backdrop behind the bars, faded up to 0.7 while bars show and back to 0.
	/// </summary>
	public static float		FightBAR_shadowAlpha = 0f;
	public GameObject[]		FightBAR;
	public RectTransform[]	FightBAR_rect;
	public Image[]			FightBAR_skip1;
	/// <summary>
	/// Per-slot skip speed from the step's param_int[1] and skip value, which sets the fill target
	/// 0.14 + 0.7 × value.
	/// </summary>
	public float[]			FightBAR_skipSpeed;
	public float[]			FightBAR_skipValue;
	public Image[]			FightBAR_skip2;
	public Image[]			FightBAR_skip3;
	public GameObject[]		FightBAR_auto;
	public Image[]			FightBAR_f1;
	public Image[]			FightBAR_icon;
	public Image[]			FightBAR_f2;
	public Text[]			FightBAR_title;
	
	public static NewEvent	FightBarEventCurrent = null;
	/// <summary>
	/// Step index for each slot, so UpdateAllFightBarsColor can reread the faction parameters.
	/// </summary>
	public int[]			FightBarEXE;
	
	/// <summary>
	/// Current and target pairs eased in Update: appear is the bar's vertical position and slide
	/// its horizontal one.
	/// </summary>
	public float[]			FightBAR_appearCURR;
	public float[]			FightBAR_appearTARG;
	public float[]			FightBAR_slide_CURR;
	public float[]			FightBAR_slide_TARG;
	
	/// <summary>
	/// On the map it ends any running multi-phase battle and animates the bars. At sea it eases the
	/// fight lock down and steps the battle machine, and every half second it checks escapes and
	/// loot pickup.
	/// </summary>
	void Update ()
	{
		if (NewGlobalMap.MapShowed)
		{
			// Opening the map during a multi-phase battle completes it only if its End task was
			// reached; otherwise the battle is abandoned.
			if(mtsfStarted)
			{
				mtsfCheckForComlite();
			}

			if(FightBAR_cnt != 0)
			{
				H_math.Fade(ref FightBAR_shadowAlpha, 0.7f, 0.5f);
				FightBAR_shadow.color = Color.black * FightBAR_shadowAlpha;
				if (!FightBAR_shadow.gameObject.activeSelf)
				{
					FightBAR_shadow.gameObject.SetActive(true);
				}
			}
			
			for (int i = 0; i < 3; i++)
				if(FightBAR[i].activeSelf)
				{
					float skipDecr = FightBAR_skip2[i].fillAmount;
					
					// All three skip fills follow the middle image's fill as it flows toward its
					// target.
					H_math.Flow(ref skipDecr, 0.14f + FightBAR_skipValue[i] * 0.7f, 3, 4);
					FightBAR_skip1[i].fillAmount = skipDecr;
					FightBAR_skip2[i].fillAmount = skipDecr;
					FightBAR_skip3[i].fillAmount = skipDecr;
					
					bool needSet = false;
					// While rising or hiding, the vertical value is eased toward its target with
					// Fade and then Flow.
					if(FightBAR_appearCURR[i] != FightBAR_appearTARG[i])
					{
						needSet = true;
						H_math.Fade(ref FightBAR_appearCURR[i], FightBAR_appearTARG[i], 4f);
					
						H_math.Flow(ref FightBAR_appearCURR[i], FightBAR_appearTARG[i], 1, 2);
						
						// A hiding bar is deactivated once it drops below -143, and the others are
						// recentred by 103. For example, with bars at -206, 0 and 206, hiding the
						// one at -206 moves 206 to 103 and 0 to -103.
						if(FightBAR_appearTARG[i] < 0f && FightBAR_appearCURR[i] < -143f)
						{
							FightBAR_cnt --;
							if(FightBAR_cnt < 0) FightBAR_cnt = 0;
							FightBAR[i].SetActive(false);
						
							bool needSubstractHalf = false;
							bool needSubstractHalfReverce = false;
							for(int FBS = 0; FBS < 3; FBS++)
							{
								if(FightBAR[FBS].activeSelf && FightBAR_slide_TARG[FBS] <= -50f)
								{
									needSubstractHalf = true;
									break;
								}
							}
							
							for(int FBS = 0; FBS < 3; FBS++)
							{
								if(FightBAR[FBS].activeSelf && FightBAR_slide_TARG[FBS] >= 50f)
								{
									needSubstractHalfReverce = true;
									break;
								}
							}
							
							for(int FBS = 0; FBS < 3; FBS++)
							{
								if(FightBAR[FBS].activeSelf && FightBAR_slide_TARG[FBS] <= -50f)
									FightBAR_slide_TARG[FBS] += 103f;
								else if(FightBAR[FBS].activeSelf && FightBAR_slide_TARG[FBS] >= 50f)
									FightBAR_slide_TARG[FBS] -= 103f;
								else if(needSubstractHalf)
									FightBAR_slide_TARG[FBS] += 103f;
								else if(needSubstractHalfReverce)
									FightBAR_slide_TARG[FBS] -= 103f;
							}
						}
					}
								
					if(FightBAR_slide_CURR[i] != FightBAR_slide_TARG[i])
					{
						needSet = true;
						H_math.Fade(ref FightBAR_slide_CURR[i], FightBAR_slide_TARG[i], 4f);
					
						H_math.Flow(ref FightBAR_slide_CURR[i], FightBAR_slide_TARG[i], 1, 2);
					}
					
					if(needSet)
						FightBAR_rect[i].anchoredPosition = new Vector2(FightBAR_slide_CURR[i], FightBAR_appearCURR[i]);
				}
		}
		else
		{
			// Outside fights and boarding results, the open-world fight lock decays toward 0.
			if (!NEW_UI_aditional.singletne.UI_fight.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf)
			{
				H_math.Fade(ref LockFightInOpenWorld, 0f, 1f);
			}

			if(mtsfStarted)
			{
				mtsfChecker();
			}
		}
		
		// The backdrop fades out when no bars remain, when the map is closed, or when every bar is
		// below 40.
		if(FightBAR_cnt == 0 || !NewGlobalMap.MapShowed || (FightBAR_appearCURR[0] < 40f && FightBAR_appearCURR[1] < 40f && FightBAR_appearCURR[2] < 40f))
		{
			if(FightBAR_shadow.gameObject.activeSelf)
			{
				H_math.Fade(ref FightBAR_shadowAlpha, 0f, 0.6f);
				FightBAR_shadow.color = Color.black * FightBAR_shadowAlpha;
				if(FightBAR_shadowAlpha == 0f)
				{
					FightBAR_shadow.gameObject.SetActive(false);
				}
			}
		}

		if (!NewGlobalMap.MapShowed && H_Core.Main_Gameplay)
		{
			// At sea the skybox, its first child and the stars turn slowly each frame.
			WeatherController.Singleton.skyBoxTransform.Rotate(0, 0, -Time.deltaTime * 0.5f);
			WeatherController.Singleton.skyBoxTransform.GetChild(0).Rotate(0, Time.deltaTime * 0.5f, 0);
			WeatherController.Singleton.starsTransform.Rotate(0, 0, Time.deltaTime * 0.5f);

			if (T_Core.MyShip.DEFEATED)
			{
				RequestEscape = 0;
				
				// On defeat, a current fight event whose ID contains Grim is answered forward and
				// run at once.
				if (FightBarEventCurrent != null && FightBarEventCurrent.ID.Contains("Grim"))
				{
					FightBarEventCurrent.Answer_FORVARD = true;
					NEW_DisablingEnablingEventsPoint(FightBarEventCurrent);
					FightBarEventCurrent = null;
				}
			}
			
			// Freq_halfsec is set back to 0 after passing 0.5 seconds, and the checks below run
			// only on that frame.
			Freq_halfsec += Time.deltaTime;
			if (Freq_halfsec > 0.5)
			{
				Freq_halfsec = 0f;
			}
			
			if (Freq_halfsec == 0f && !NewGlobalMap.MapTargetShowed)
			{
				// The nearest enemy within the ship search radius becomes the aggro enemy.
				T_Core.MyShip.FindNearesShip(true, Ship.searchRadius, false, true);
				NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
				
				if (RequestEscape == 1 && NewControlling.EnemyInAGR != null)
					RequestEscape = 2;
				if (RequestEscape == 2 && NewControlling.EnemyInAGR == null)
				{
					bool isAllowingAdmitDefeat = false;
					
					if (!T_Core.MyShip.DEFEATED)
					{
						// An escape is counted when an undefeated, unsurrendered AI ship of a
						// faction value of at least 100, other than a tower or the player, is
						// still present.
						var sTIP = Ship.ShipsArray;
						for (int sTI = 0, sTM = sTIP.Length; sTI < sTM; sTI++)
						{
							Ship ShiP = sTIP[sTI];
							if (ShiP.is_Me || ShiP.IsTower || ShiP.is_AI == false || ShiP.FracIndex < 100 || ShiP.DEFEATED || ShiP.ESC_SURREND) continue;
							SavesManager.Statictics.timesEscaped++;
							isAllowingAdmitDefeat = true;
							
							Debug.Log("------------++++ ESCAPE");

							break;
						}
					}

					// Unless a colossus attack is running, or the event is the experimental weapon
					// quest and an escape was counted, the current fight event is answered
					// forward, or all events are rerun with fights blocked.
					if (ColossusAttack.AttackCount == 0 && !(FightBarEventCurrent != null && FightBarEventCurrent.ID.Contains("Experimental_Weapon") && isAllowingAdmitDefeat))
					{
						if (FightBarEventCurrent != null)
						{
							FightBarEventCurrent.Answer_FORVARD = true;
							NEW_DisablingEnablingEventsPoint(FightBarEventCurrent);
							FightBarEventCurrent = null;
						}
						else
							NEW_DisablingEnablingEventsPoint(null, false);
					}
					
					if (FightBarEventCurrent != null && NewControlling.EnemyInAGR == null && NewControlling.EnemyInVISION == null)
						FightBarEventCurrent = null;

					Journal.singletone.Recalc_Reputation();
					RequestEscape = 0;
				}

				// Slow motion above 1 is reset unless the player is zoomed out with no enemy, no
				// colossus attack and not in town.
				if (!(NewControlling.zoom == false && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount == 0 && !InTown) && H_Core.UserSlowMo > 1.0f)
					H_Core.SetSlowMo(1f);
			}
			
			// The pickup button shows only when loot is near, with no zoom, no aggro enemy, no
			// explore or boarding mode, and pickup not hidden.
			NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(NewControlling.AnyLootAround && !NewControlling.zoom && NewControlling.EnemyInAGR == null && !Explore.ExploreMode && !Explore.AbordageMode && !NEW_UI_aditional.singletne.hidePickUp);
		}
	}

	/// <summary>
	/// Hides the marker of the current step of every enabled event whose cursor is still inside its
	/// script.
	/// </summary>
	public void HideCurrentExeVisual()
	{
		for (int i = 0; i < NewEventsList.Count; i++)
		{
			if (NewEventsList[i].ENABLE.Get() == 1)
			{
				int exe = NewEventsList[i].EXE.Get();
				if (exe < NewEventsList[i].SCR.Count && NewEventsList[i].SCR[exe].visualComponent)
				{
					NewEventsList[i].SCR[exe].visualComponent.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Set when a multi-phase battle starts and cleared by mtsfCheckForComlite.
	/// </summary>
	private bool mtsfStarted = false;
	
	private void OnApplicationQuit()
	{
		Resources.UnloadAsset(eventsScrObj);
	}

	/// <summary>
	/// The first choice button enables the quest in param_str[1], then advances the shown event and
	/// reruns all events. On the last step the event is not advanced and no rerun happens.
	/// </summary>
	void OnMultiChoiceFirstChoiceBtn()
	{
		if(ShowText_Event == null)
		{
			Debug.LogError("ShowText_Event == null");
			return;
		}
		
		if(ShowText_Event.SCR[ShowText_EXE].param_str[1] != string.Empty)
			EnableQuest(ShowText_Event.SCR[ShowText_EXE].param_str[1]);
		
		if(ShowText_Event.EXE < ShowText_Event.SCR.Count - 1)
		{
			ShowText_Event.EXE ++;
			ShowText_Event.debug_EXE ++;
			// Fights are allowed only with no aggro enemy, the reward window closed, and either no
			// micro event or the map open.
			bool pass_CanExecuteFight = NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed);
			NEW_DisablingEnablingEventsPoint(null, pass_CanExecuteFight);
		}
	}
	
	void OnMultiChoiceSecondChioceBtn()
	{
		if(ShowText_Event == null)
		{
			Debug.LogError("ShowText_Event == null");
			return;
		}
		
		// The second button reads its follow-up quest from param_str[3].
		if(ShowText_Event.SCR[ShowText_EXE].param_str[3] != string.Empty)
			EnableQuest(ShowText_Event.SCR[ShowText_EXE].param_str[3]);
		
		if(ShowText_Event.EXE < ShowText_Event.SCR.Count - 1)
		{
			ShowText_Event.EXE ++;
			ShowText_Event.debug_EXE ++;
			bool pass_CanExecuteFight = NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed);
			NEW_DisablingEnablingEventsPoint(null, pass_CanExecuteFight);
		}
	}
	
	void OnMultiChoiceThirdChioceBtn()
	{
		if(ShowText_Event == null)
		{
			Debug.LogError("ShowText_Event == null");
			return;
		}
		
		// The third button reads its follow-up quest from param_str[5].
		if(ShowText_Event.SCR[ShowText_EXE].param_str[5] != string.Empty)
			EnableQuest(ShowText_Event.SCR[ShowText_EXE].param_str[5]);
		
		if(ShowText_Event.EXE < ShowText_Event.SCR.Count - 1)
		{
			ShowText_Event.EXE ++;
			ShowText_Event.debug_EXE ++;
			bool pass_CanExecuteFight = NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed);
			NEW_DisablingEnablingEventsPoint(null, pass_CanExecuteFight);
		}
	}

	/// <summary>
	/// Works like the EnableEvent action without a block time: it enables and restarts the named
	/// event, runs it at once, clears counters when it has no save slot, and drops any pending
	/// journal note.
	/// </summary>
	public void EnableQuest(string nextQuest)
	{
		foreach (NewEvent need in Singletone.NewEventsList)
			if(need.ID == nextQuest)
			{
				need.ENABLE.Set(1);
				need.EXE.Set(0);
				need.debug_EXE = 0;
				need.DaysTo_Block.Set(0);
				
				for(int j = 0; j < need.SCR.Count; j++) if(need.SCR[j].visualComponent != null) need.SCR[j].visualComponent.SetActive(false);
				Singletone.NEW_DisablingEnablingEventsPoint(need, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf);
				
				for (int ey = 0; ey < need.SCR.Count; ey++)
				{
					if (need.SaveIndex == -1)
					{
						if (need.SCR[ey].param_int_save != -1) need.SCR[ey].param_int_save.Set(0);
						
						if(need.SCR[ey].type == CommandTypes.IfVisitSomeTowns)
							for(int i = 0; i < need.SCR[ey].param_bool.Count; i++)
							{
								need.SCR[ey].param_bool[i] = false;
							}
					}
				}
				
				if(need.NewQwestInJournal)
				{
					need.NewQwestInJournal = false;
					Singletone.CheckNewJournalMessage();
				}
				break;
			}
	}

	public static int init_count = -1;
	/// <summary>
	/// Per-ship arrays of fixed length 12 holding spawn parameters.
	/// </summary>
	public ShipParams[] init_param = new ShipParams[12];
	public Loot[] init_loot = new Loot[12];
	public bool[] init_as_quest = new bool[12];
	public bool[] init_as_questChangeTeam = new bool[12];
	public int[] init_frac = new int[12];
	public float[] init_angle = new float[12];
	public Vector2[] init_coord = new Vector2[12];
	public int[] init_initial_frac = new int[12];
	public bool[] init_boarding_reward_repair = new bool[12];
	public bool[] init_boarding_reward_recruitment = new bool[12];

	/// <summary>
	/// Unloads any previously loaded asset before loading the events again, then rebuilds the ID
	/// map. Dictionary.Add throws on a duplicate ID, so event IDs must be unique before
	/// ProcessEvents runs.
	/// </summary>
	public void ResetEvents()
	{
		if (eventsScrObj != null)
		{
			Resources.UnloadAsset(eventsScrObj);
		}
		
		eventsScrObj = Resources.Load<EventsScriptableObject>("StarterSave/EventsScriptableObject");

        var index = 0;
		eventIndexes.Clear();
		foreach (NewEvent eve in NewEventsList)
		{
			eventIndexes.Add(eve.ID, index);
			index++;
		}
		
		New_Event_Loader.Singleton.ProcessEvents();
	}

	/// <summary>
	/// While above 0.1 with the map closed it blocks fights in the walker; Update lowers it toward
	/// 0.
	/// </summary>
	public static float LockFightInOpenWorld = 0;
	
	public static bool State_Have_EnterEvent_Highlight = false;
	public static float EnemyAgressiveArea_SQR = 120f;
	public static int FortRespounMinDays = 15;
	public static int FortRespounMaxDays = 20;
	public static bool InTown = false;
	public static bool InTown_serv_repair = false;
	public static bool InTown_serv_reconfig = false;
	public static bool InTown_serv_storage = false;
	public static bool InTown_serv_market = false;
	/// <summary>
	/// Town price factor where 1 counts as neutral; offer conditions test for below 1 and above 1.
	/// </summary>
	public static float InTown_serv_OFFER = 1f;
	public static int InTown_SAVEINDEX = -1;
	public static bool InTown_serv_tabern = false;
	public static bool InFortBatllt = false;
	/// <summary>
	/// Fort faction of the current town, compared with faction-town visit parameters.
	/// </summary>
	public static int InTownFortFraction = -1;
	/// <summary>
	/// Event and step of the open text window; the window opens only while this is null, and
	/// finishing the owning event clears it.
	/// </summary>
	public static NewEvent ShowText_Event = null;
	public static int ShowText_EXE = -1;
	/// <summary>
	/// Event of the current town, compared by reference with the town lists of visit conditions.
	/// </summary>
	public static NewEvent Town_Event = null;
	public static int Town_EXE = -1;
	/// <summary>
	/// Half-second timer that gates the escape and aggro checks in Update.
	/// </summary>
	private static float Freq_halfsec = 0f;
	/// <summary>
	/// While set, event windows and area visit checks stay closed.
	/// </summary>
	public static bool isDisabledEvents = false;
	
	/// <summary>
	/// Removes up to two offsets of 100 to get the first faction. A one-sided fight shows enemy
	/// colours when that faction is not the player's or its reputation is below -250. A friendly
	/// one-sided fight still shows enemy colours for quest or legend events, and ally colours
	/// otherwise. Two-sided fights always show enemy colours.
	/// </summary>
	void SetFightBarColor(int _frac1, int _frac2, int index)
	{
		int shift1 = _frac1;
		if (shift1 >= 100)
			shift1 -= 100;
		if (shift1 >= 100)
			shift1 -= 100;
		
		if(_frac2 == -1)
		if(shift1 != T_Core.MyShip.FracIndex || SavesManager.Fractions.fractionToPlayer[shift1].Get() < -250)
		{
			FightBAR_skip1[index].color = skipEnem1;
			FightBAR_skip2[index].color = skipEnem3;
			FightBAR_skip3[index].color = skipEnem2;
		}
		else
		{
			if (FightBar_event[index].HAVE_QWEST || FightBar_event[index].IS_LEGEND)
			{
				FightBAR_skip1[index].color = skipEnem1;
				FightBAR_skip2[index].color = skipEnem3;
				FightBAR_skip3[index].color = skipEnem2;
			}
			else
			{
				FightBAR_skip1[index].color = skipAllay1;
				FightBAR_skip2[index].color = skipAllay3;
				FightBAR_skip3[index].color = skipAllay2;
			}
		}
		else
		{
			FightBAR_skip1[index].color = skipEnem1;
			FightBAR_skip2[index].color = skipEnem3;
			FightBAR_skip3[index].color = skipEnem2;
		}
	}
	
	/// <summary>
	/// Recomputes ship parameters, then rebuilds each visible bar's faction values from its stored
	/// step with the same offset rules and recolours the bar.
	/// </summary>
	public void UpdateAllFightBarsColor()
	{
		ConfigPanel.CalculateShipParametrs(false, true);
		
		for (int i = 0; i < FightBAR.Length; i++)
		{
			if(FightBAR[i].activeSelf)
			{
				int _frac1 = -1;
				int _frac2 = -1;
				CMD cmd = FightBar_event[i].SCR[FightBarEXE[i]];
				
				_frac1 = cmd.param_int[3] + 100;
				if(cmd.param_int[4] != -1)
				{
					_frac2 = cmd.param_int[4] + 200;
				}
				
				if(_frac2 != -1)
				{
					if(_frac1 - 100 == T_Core.MyShip.FracIndex || _frac1 - 200 == T_Core.MyShip.FracIndex)
						_frac1 = T_Core.MyShip.FracIndex;
					
					if(_frac2 - 100 == T_Core.MyShip.FracIndex || _frac2 - 200 == T_Core.MyShip.FracIndex)
						_frac2 = T_Core.MyShip.FracIndex;
				}
				
				SetFightBarColor(_frac1, _frac2, i);
			}
		}
	}
}
