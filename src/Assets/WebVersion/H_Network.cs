/*
 * Runs the game's multiplayer layer on Photon PUN. It connects to a saved or best region, joins a
 * random room or joins-or-creates a named one, and switches the lobby panels as Photon callbacks
 * arrive. Update turns frame time into fixed steps that call MyFixedUpdate, which retries
 * connections, hides idle chat and, while in a room, broadcasts the local ship and local AI ships
 * on two timers. The PunRPC handlers look up ships by UniqueID in Ship.ShipsArray or
 * Ship.MapShipsArray and apply state, spawning or destroying local copies. Buttons set
 * userCommand, and ExecuteUserCommand runs it now or after OnConnectedToMaster/OnJoinedLobby once
 * ConnectPhoton succeeds.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene component meant to exist once. Awake stores it in singletone and Start stores its
/// PhotonView in a static field, which every static send helper below uses.
/// </summary>
public class H_Network : MonoBehaviour
{
	/// <summary>
	/// Read by Room_Players_Max_By_Mode and by ExecuteUserCommand for room size. ConnectPhoton
	/// appends "t" to the game version while it is set, so tournament clients connect with a
	/// different version string than normal ones.
	/// </summary>
	public static bool TournamentMode = false;
	/// <summary>
	/// While true, the local ship is hidden and marked DEFEATED, and MyFixedUpdate skips all Shp
	/// and ShpHPcrd broadcasts, both for the local ship and for local AI ships.
	/// </summary>
	public static bool TournamentSpectator = false;
	public GameObject Tournament_V;
    /// <summary>
    /// Slot 0 holds the local player's name, set in OnJoinedRoom. Slots 1 to 10 are filled by the
    /// Shp handler the first time a remote name is seen. Connect, disconnect and leave callbacks
    /// clear them, so they are rebuilt from later broadcasts. An eleventh remote name finds no free
    /// slot and is not listed.
    /// </summary>
    public static string[] PlayersNameList = new string[11];
    public static int RegionSaved = 0;

    /// <summary>
    /// Accumulates Time.deltaTime in Update. When it reaches fixedUpdateTime, one step is
    /// subtracted and MyFixedUpdate runs once, so the remainder carries over: with a 0.03 s frame
    /// and a 0.02 s step, 0.01 s is kept for the next frame. At most one step runs per frame.
    /// </summary>
    private float fixedTimer;
    /// <summary>
    /// Pending lobby action. None means no action is queued and makes ExecuteUserCommand return at
    /// once.
    /// </summary>
    private enum UserCommands
    {
        None,
        JoinRandomGame,
        CreateGame
    }

    private UserCommands userCommand;
    /// <summary>
    /// Set when a command is queued without a connection. While it is true, each MyFixedUpdate step
    /// calls ConnectPhoton. LeaveRoom clears it, and so does ConnectPhoton when it runs out of
    /// probes.
    /// </summary>
    private bool isConnectionRequired;
    /// <summary>
    /// True after OnConnectedToMaster or OnJoinedLobby. Set back to false by
    /// OnDisconnectedFromPhoton and by LeaveRoom.
    /// </summary>
    private bool isConnectedPhoton;
    /// <summary>
    /// Length of one MyFixedUpdate step. It is also the amount taken off ChatHideTimer and
    /// TimeToConnect, and added to SendFrec1, SendFrec2 and idleDisconnectTimer, at each step.
    /// </summary>
    [SerializeField]
    private float fixedUpdateTime = 0.02f;

    public Tornado torn1;
    public Tornado torn2;

    public GameObject StatusText;

    /// <summary>
    /// Placeholder in localized failure texts, replaced by FormatedRoomName before display.
    /// </summary>
    private const string RoomNameReplaceKey = "<room_name>";
    /// <summary>
    /// Set in OnJoinedRoom and cleared in OnLeftRoom. It gates every outgoing RPC in NewSay and in
    /// the static send helpers, and it is tracked separately from PhotonNetwork.inRoom.
    /// </summary>
    public static bool InRoom;

    public GameObject MAIN_button;
    public GameObject MAIN_button_region;
    public GameObject MAIN_List;
    public GameObject FIRST_PANEL;
    public GameObject ANYGAME;
    public GameObject PRIVATE;
    public GameObject LOADING;

    public GameObject AutoFindON;
    public Text JoinedTo;
    public GameObject ON_openpublic;
    public GameObject ON_allies;
    public GameObject ON_alliesBTN;
    public GameObject ON_Spactator;
    public GameObject ON_SpactatorBTN;
    public GameObject OpenPublicBtn;
    public Text players_name;
   

    public Button joinOrCreate;
    public InputField RoomName;
    /// <summary>
    /// Autofind countdown. Only Start gives it a positive value (2 s, when autofind is saved on).
    /// MyFixedUpdate decrements it only while H_Core.Main_Gameplay is set and calls
    /// BTN_JoinRandomGme once it reaches zero.
    /// </summary>
    private float TimeToConnect;
    public GameObject Offline;
    public GameObject NewChatBG;
    public Text NewChatText;
    public InputField NewChatInput;
    public GameObject OtherShipOnMap_Prefab;
    /// <summary>
    /// Assigned in Awake. OnPhotonJoinRoomFailed reads the room name through it.
    /// </summary>
    public static H_Network singletone;
    /// <summary>
    /// The Collosus RPC handler calls PutCollosus on this instance.
    /// </summary>
    public static ColossusAttack SynchromizeIT_collosus;

    public string GameVersion;
    public int Room_Players_Max;
    public int Room_Players_MaxTournament;
    /// <summary>
    /// Minimum number of seconds between two connect attempts in ConnectPhoton.
    /// </summary>
    public float ReconectrFrequencySec;
    /// <summary>
    /// Period of the full Shp broadcast in seconds. SendFrec1 is its accumulator.
    /// SendDataFrequency2 and SendFrec2 do the same for the lighter ShpHPcrd broadcast.
    /// </summary>
    public float SendDataFrequency1;
    private float SendFrec1;
    public float SendDataFrequency2;
    private float SendFrec2;

    /// <summary>
    /// Room name wrapped in single quotes for messages, e.g. Bay becomes 'Bay'.
    /// </summary>
    public string FormatedRoomName
    {
        get { return "'" + RoomName.text + "'"; }
    }

    public string GameVersionByPlatform
    {
        get
        {
            string gameVersion = GameVersion;
            return gameVersion;
        }
    }

    /// <summary>
    /// Maximum player count for rooms this client creates, chosen by TournamentMode.
    /// </summary>
    public int Room_Players_Max_By_Mode
    {
        get
        {
            if(TournamentMode)
                return Room_Players_MaxTournament;
            else
                return Room_Players_Max;
        }
    }

    /// <summary>
    /// Hides the four lobby panels, and with doOpenUp also opens MAIN_List. Each Show* method calls
    /// this first, so only the panel it then enables stays active.
    /// </summary>
    private void ResetUI(bool doOpenUp = false)
	{
		if(doOpenUp)
			MAIN_List.SetActive(true);
		FIRST_PANEL.SetActive(false);
		LOADING.SetActive(false);
		ANYGAME.SetActive(false);
		PRIVATE.SetActive(false);
	}

	private void ShowMainMenu()
	{
		ResetUI();
		FIRST_PANEL.SetActive(true);
		Log.OutDebug("ShowMainMenu");
	}

	private void ShowLoadingMenu(bool doOpenUp = false)
	{
		ResetUI(doOpenUp);
		LOADING.SetActive(true);
        Log.OutDebug("ShowLoadingMenu");
	}

	private void ShowPrivateGameMenu()
	{
		ResetUI();
		PRIVATE.SetActive(true);
        Log.OutDebug("ShowPrivateGameMenu");
	}

	private void ShowInGameMenu()
	{
		ResetUI();
		ANYGAME.SetActive(true);
        Log.OutDebug("ShowInGameMenu");
	}

    /// <summary>
    /// Photon callback after entering a room. Setting InRoom before NewSay matters: NewSay sends
    /// the join message to the other players only while InRoom is true. A named room's message
    /// includes the room name and region code, e.g. Bay (eu); a random room's message leaves the
    /// name out.
    /// </summary>
    public void OnJoinedRoom()
    {
        InRoom = true;
        PlayersNameList[0] = H_profile.SENDPlayerName;
        RefreshPlayerList();

        string info = H_Localization.GetTextLang("network_player_join_game_pc", "");
        string serverName = "";
        if (!inRandomRoom)
        {
            serverName = PhotonNetwork.room.Name;
            serverName += " (" + PhotonHandler.BestRegionCodeInPreferences + ")";
        }
        string localized =string.Format(info, serverName);
        NewSay(localized, false, false);

        // Primes both send timers. SendFrec1 starts 0.1 s below its period, so with a period of
        // 1.0 it starts at 0.9 and passes 1.0 after about six 0.02 s steps. SendFrec2 starts above
        // its period, so ShpHPcrd goes out on the first in-room step.
        SendFrec1 = SendDataFrequency1 - 0.1f;
        SendFrec2 = SendDataFrequency2 + 1.0f;

        SetChatButtonActivityMobile(PhotonNetwork.playerList.Length > 1);
        // The open-to-public button is offered only to a client that created a named room and is
        // the master client.
        bool isActive = userCommand == UserCommands.CreateGame && PhotonNetwork.isMasterClient;
        OpenPublicBtn.SetActive(isActive);
        StatusText.SetActive(true);
        ShowInGameMenu();
        UpdateJoinedToText();
        H_Core.DisableTimeScale();
    }

    /// <summary>
    /// Shows the room name for a named room and the localized word for a random one. When a named
    /// command has no room yet, it returns early and the old text stays.
    /// </summary>
    private void UpdateJoinedToText()
    {
        if (userCommand == UserCommands.CreateGame)
        {
            if (PhotonNetwork.room == null) return;

            JoinedTo.text = H_Localization.GetTextLang("JoinedTo:", "") + " " + PhotonNetwork.room.Name;
        }
        else
            JoinedTo.text = H_Localization.GetTextLang("JoinedTo:", "") + " " + H_Localization.GetTextLang("Random", "");
    }

    public void SetChatButtonActivityMobile(bool isActive)
    {
    }

    public void ToggleChatList()
    {
        NEW_UI_aditional.singletne.UI_chat_list.gameObject.SetActive(!NEW_UI_aditional.singletne.UI_chat_list.gameObject.activeSelf);
    }

    /// <summary>
    /// Second half of join-or-create: ExecuteUserCommand first tries JoinRoom with the typed name.
    /// Error code 32765 (checked as Int16) reports a full room and sends the player back to the
    /// private menu. Any other failure creates the room under that name instead. Visibility comes
    /// from the networkOpenGame setting and the size from the current mode.
    /// </summary>
    public void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        if (codeAndMsg != null && codeAndMsg.Length == 2)
        {
            object code = (object)codeAndMsg[0];
            if (code is Int16 && ((Int16)code == 32765))
            {
                Debug.Log(codeAndMsg[0].GetType().FullName);
                NewChat(H_Localization.GetTextLang("network_fail_join_game_full", "").Replace(RoomNameReplaceKey, FormatedRoomName));
                ShowPrivateGameMenu();

                return;
            }
        }

        var roomOptions = new RoomOptions { IsVisible = SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkOpenGame, MaxPlayers = (byte)Room_Players_Max_By_Mode };
        PhotonNetwork.CreateRoom(singletone.RoomName.text, roomOptions, null);
    }

    /// <summary>
    /// After a failed create, random-join users go back to the main menu and named-room users go
    /// back to the private menu.
    /// </summary>
    public void OnPhotonCreateRoomFailed(object[] args)
    {
        NewChat(H_Localization.GetTextLang("network_fail_create_game", "").Replace(RoomNameReplaceKey, FormatedRoomName));

        if (userCommand == UserCommands.JoinRandomGame)
            ShowMainMenu();
            else
        ShowPrivateGameMenu();
    }

    /// <summary>
    /// Clears every remote name slot and redraws the list, so only players whose Shp broadcasts
    /// arrive again are listed.
    /// </summary>
    public void OnPhotonPlayerDisconnected(PhotonPlayer netPlayer)
    {
        int i;
        for (i = 1; i < PlayersNameList.Length; i++)
        {
            PlayersNameList[i] = "";
        }
        RefreshPlayerList();
        SetChatButtonActivityMobile(PhotonNetwork.playerList.Length > 1);
    }

    

    /// <summary>
    /// Same reset as on disconnect. Names return as Shp RPCs arrive from everyone in the room,
    /// including the new player.
    /// </summary>
    public void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        int i;
        for (i = 1; i < PlayersNameList.Length; i++)
        {
            PlayersNameList[i] = "";
        }
        RefreshPlayerList();
        SetChatButtonActivityMobile(PhotonNetwork.playerList.Length > 1);
    }

    /// <summary>
    /// If a command was still pending, the loading panel is shown with the list open. MyFixedUpdate
    /// keeps calling ConnectPhoton because isConnectionRequired stays set.
    /// </summary>
    public void OnDisconnectedFromPhoton()
    {
        idleDisconnectTimer = 0.0f;
        isConnectedPhoton = false;
        Debug.Log("Disconnected");

        if (isConnectionRequired)
            ShowLoadingMenu(true);
    }

    

    public void OnConnectedToPhoton()
    {
        Debug.Log("Connected");
    }

    /// <summary>
    /// When no random room matches, creates one with a null name, which lets Photon assign a name.
    /// Such rooms are always visible, whatever networkOpenGame says.
    /// </summary>
    public void OnPhotonRandomJoinFailed()
    {
        var roomOptions = new RoomOptions { IsVisible = true, MaxPlayers = (byte)Room_Players_Max_By_Mode };
        PhotonNetwork.CreateRoom(null, roomOptions, null);
    }

    /// <summary>
    /// Connect attempts left. ExecuteUserCommand resets this to 3, ConnectPhoton spends one per
    /// attempt and gives up at 0, and CheckConnection restores a single probe. ReconnectTimer
    /// starts at 5, so the first attempt can happen on the first ConnectPhoton call.
    /// </summary>
    private int Reconnect_Probes = 3;
    private float ReconnectTimer = 5.0f;

    /// <summary>
    /// Photon callback after leaving a room. It clears remote names, hides the status text and
    /// returns to the main menu; InRoom is cleared last.
    /// </summary>
    public void OnLeftRoom()
    {
        int i;
        for (i = 1; i < PlayersNameList.Length; i++)
        {
            PlayersNameList[i] = "";
        }
        RefreshPlayerList();

        Debug.Log("Left Room");
        StatusText.SetActive(false);

        ShowMainMenu();

        InRoom = false;
    }

    /// <summary>
    /// Overrides the Photon server settings (TCP protocol, app id, best-region hosting) before any
    /// connect attempt.
    /// </summary>
    private void Awake()
    {
		singletone = this;
		PhotonNetwork.PhotonServerSettings.Protocol = ConnectionProtocol.Tcp;
		PhotonNetwork.PhotonServerSettings.AppID = "YOUR_PHOTON_APP_ID";
		PhotonNetwork.PhotonServerSettings.HostType = ServerSettings.HostingOption.BestRegion;
    }
    
    /// <summary>
    /// Start begins with the list collapsed and the main menu shown. It then restores region and
    /// toggle states from the saved settings.
    /// </summary>
    private void Start()
    {
        MAIN_List.SetActive(false);
        ShowMainMenu();

        // regionNames and photonRegions are parallel arrays indexed by the saved networkRegion.
        // Index 0 is automatic (CloudRegionCode.none) and indexes 1 to 5 are fixed regions.
        regionNames = new string[] { H_Localization.GetTextLang("network_auto", ""), "EU", "US", "AU", "Asia", "JP" };
        photonRegions = new CloudRegionCode[] { CloudRegionCode.none, CloudRegionCode.eu, CloudRegionCode.us, CloudRegionCode.au, CloudRegionCode.asia, CloudRegionCode.jp };
        // This static PhotonView carries every RPC this class sends, including those from the
        // static helpers.
        photonView = PhotonView.Get(this);

        SetRegion(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion);
        ON_openpublic.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkOpenGame);
        ON_allies.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly);
        AutoFindON.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAutofind);
        ON_Spactator.SetActive(false);
        ON_SpactatorBTN.SetActive(false);

        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAutofind)
            TimeToConnect = 2.0f;
    }

    /// <summary>
    /// Shows a chat line locally and, while InRoom, sends it to others via the NewChat RPC. With
    /// needLocalization, message is a localization key: the local copy is translated with its first
    /// letter raised (hello there becomes Hello there), and the remote copy carries the key in
    /// localization tags so each receiver translates it. Otherwise the text passes through
    /// AntiBlackword and gets the sender's name for everyone.
    /// </summary>
    public void NewSay(string message, bool addLocalUserName, bool needLocalization = true)
    {
        // Sender name wrapped in a Unity rich-text color tag.
        string userNameFormated = "<color=#00BFFFFF>[" + H_profile.SENDPlayerName + "]</color> ";
        string msgLocalUser = message;
        string msgEveryone = message;

        if (needLocalization)
        {
            msgLocalUser = H_Localization.GetTextLang(message, "");
            if (msgLocalUser != null && msgLocalUser.Length > 0)
            {
                msgLocalUser = Char.ToUpper(msgLocalUser[0]) + msgLocalUser.Substring(1);
            }
            // addLocalUserName affects only the local copy; the copy sent to others always starts
            // with the name.
            if (addLocalUserName)
                msgLocalUser = userNameFormated + msgLocalUser;

            msgEveryone = userNameFormated + "<localization>" + message + "</localization>";
        }
        else
        {
            message = userNameFormated + H_Localization.AntiBlackword(message);

            msgLocalUser = message;
            msgEveryone = message;
        }

        NewChat(msgLocalUser);
        if (InRoom)
            photonView.RPC("NewChat", PhotonTargets.Others, msgEveryone);
    }

    /// <summary>
    /// what is the index of a quick-chat entry. Its localization key is read from H_locaHolder on
    /// that entry's first child, the list is closed, the chat stays visible for 5 s, and the phrase
    /// is sent with the sender's name.
    /// </summary>
    public void Say(int what)
    {
        NEW_UI_aditional.singletne.UI_chat_list.gameObject.SetActive(false);
        string m = NEW_UI_aditional.singletne.UI_chat_list.GetChild(what).GetChild(0).GetComponent<H_locaHolder>().LocaLink;
        ChatHideTimer = 5.0f;
        NewSay(m, true);
    }

    /// <summary>
    /// Sends the given ship's case and team HP and its defeated flag to others, where
    /// ShpHPfromClient applies them.
    /// </summary>
    public static void ShpFrmClnt(int unqid, int hp_c, int hp_t, bool def)
    {
        if (InRoom)
            photonView.RPC("ShpHPfromClient", PhotonTargets.Others, unqid, hp_c, hp_t, def);
    }

	/// <summary>
	/// Sends an artefact use to others, where Artef_USE resolves the IDs to ships.
	/// </summary>
	public static void ArtefCaller(int WhoUseID, int slotUse, float power, int OctTargID, int LotTargID, int flameTargID)
	{
		if (InRoom)
			photonView.RPC("Artef_USE", PhotonTargets.Others, WhoUseID, slotUse, power, OctTargID, LotTargID, flameTargID);
	}

    /// <summary>
    /// Paired with OnDisable so a disabled component stops receiving language changes.
    /// </summary>
    private void OnEnable()
    {
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    private void OnDisable()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    /// <summary>
    /// Resets the room name field to the localized prompt, which replaces any name the user typed.
    /// </summary>
    private void OnLanguageChanged()
    {
        RoomName.text = H_Localization.GetTextLang("network_enter_game_name", "");
        UpdateJoinedToText();
    }
    /// <summary>
    /// Gives one more connect attempt only when a connection is still required and all probes were
    /// spent.
    /// </summary>
    public void CheckConnection()
    {
        if (isConnectionRequired && !isConnectedPhoton && Reconnect_Probes == 0)
            Reconnect_Probes = 1;
    }

    /// <summary>
    /// Called by the buttons and again by OnConnectedToMaster and OnJoinedLobby. userCommand is not
    /// cleared here, so each of those callbacks repeats the command until LeaveRoom sets it to
    /// None. Probes are refilled to 3 on every call.
    /// </summary>
    private void ExecuteUserCommand()
    {
        if (userCommand == UserCommands.None)
            return;

        Reconnect_Probes = 3;
        if (isConnectedPhoton)
        {
            if (userCommand == UserCommands.JoinRandomGame)
            {
				// The room size is passed as the expected maximum, so only rooms created with the
				// same cap for this mode are matched.
				if(!TournamentMode)
					PhotonNetwork.JoinRandomRoom(null, (byte)Room_Players_Max);
				else
					PhotonNetwork.JoinRandomRoom(null, (byte)Room_Players_MaxTournament);

                inRandomRoom = true;
            }
            else
            {
				// Before a named join, the best-server choice is overridden by the saved region.
				// photonRegions is indexed directly with networkRegion here.
				PhotonNetwork.OverrideBestCloudServer(photonRegions[SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion]);
				PhotonNetwork.JoinRoom(RoomName.text);
                inRandomRoom = false;
            }
        }
        else
        {
            // Without a connection the command is deferred: MyFixedUpdate calls ConnectPhoton, and
            // the connect callbacks call this method again.
            isConnectionRequired = true;
        }
    }

    /// <summary>
    /// Saves the flipped autofind setting; switching it on starts a random join right away.
    /// </summary>
    public void Toggle_AutoFind()
    {
        bool onn = !SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAutofind;
        SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAutofind = onn;
        AutoFindON.SetActive(onn);
        if (onn) BTN_JoinRandomGme();
    }

    /// <summary>
    /// Leaves any current room first. LeaveRoom resets the command and the connection flags, so the
    /// random-join command is set afterwards. Because isConnectedPhoton is now false,
    /// ExecuteUserCommand only marks the connection as required, and the join runs from the next
    /// connect callback.
    /// </summary>
    public void BTN_JoinRandomGme()
    {
        ShowLoadingMenu();

        if (InRoom)
            LeaveRoom();

        userCommand = UserCommands.JoinRandomGame;
        ExecuteUserCommand();
    }

    /// <summary>
    /// Saves the open-to-public setting, which later named rooms use when created. Inside a room,
    /// the current room's visibility changes at once.
    /// </summary>
    public void Toggle_openToPublic()
    {
        bool onn = !SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkOpenGame;
        SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkOpenGame = onn;

        ON_openpublic.SetActive(onn);

        if (InRoom)
        {
            PhotonNetwork.room.IsVisible = onn;
        }
    }

    /// <summary>
    /// Flips the ally-to-all setting, which the Shp broadcast sends as its last argument. When it
    /// is switched off, an already-translated info line goes out with needLocalization false, so
    /// others see it in the sender's language.
    /// </summary>
    public void Toggle_allay()
    {
        SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly = !SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly;
        ON_allies.SetActive(SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly);

        if (!SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly)
        {
            string m = H_Localization.GetTextLang("allay_info", "");
            NewSay(m, false, false);
        }
    }

	/// <summary>
	/// Spectating hides the local ship and marks it DEFEATED. Leaving spectator mode reverses both.
	/// </summary>
	public void Toggle_Spectat()
	{
		TournamentSpectator = !TournamentSpectator;
		ON_Spactator.SetActive(TournamentSpectator);
		T_Core.MyShip.gameObject.SetActive(!TournamentSpectator);
		T_Core.MyShip.DEFEATED = TournamentSpectator;
	}

    /// <summary>
    /// Flags are cleared first so MyFixedUpdate stops reconnecting. The leave message is sent
    /// before PhotonNetwork.LeaveRoom, while InRoom is still true, so the other players receive it.
    /// </summary>
    public void LeaveRoom()
    {
        userCommand = UserCommands.None;
        isConnectedPhoton = false;
        isConnectionRequired = false;
        idleDisconnectTimer = 0.0f;
        NewSay("network_player_left_game", false, true);
        Debug.Log("Invoke Disconnect!");

        if (InRoom)
        {
            SetChatButtonActivityMobile(false);
            PhotonNetwork.LeaveRoom();
        }
    }

    /// <summary>
    /// Accepts only names longer than three characters that differ from the prompt text: Bay is
    /// rejected, Bays is accepted.
    /// </summary>
    public void JoinOrCreate()
    {
        if (RoomName.text.Length > 3 && RoomName.text != H_Localization.GetTextLang("network_enter_game_name", ""))
        {
            ShowLoadingMenu();
            userCommand = UserCommands.CreateGame;
            ExecuteUserCommand();
        }
    }

    /// <summary>
    /// Uses the same length rule as JoinOrCreate, but does not compare against the prompt text.
    /// </summary>
    public void OnChangeRoomName()
    {
        joinOrCreate.interactable = RoomName.text.Length > 3;
    }
   
    public void Toggle_LIST_ref()
    {
        MAIN_List.SetActive(!MAIN_List.activeSelf);
    }

    /// <summary>
    /// Puts the localized prompt into an empty name field, then focuses it.
    /// </summary>
    public void ShowJoinMenu()
    {
        ShowPrivateGameMenu();
        if (RoomName.text == "") RoomName.text = H_Localization.GetTextLang("network_enter_game_name", "");
        RoomName.Select();
    }
   
    private bool inRandomRoom;
    private bool WindowQuestWhenStartEnter;
    private double lastPhotonTime;
    public GameObject RegionList;
    public Text RegionText;
    private static PhotonView photonView;
    string[] regionNames;
    CloudRegionCode[] photonRegions;

    /// <summary>
    /// Both branches advance the same fixed-step timer, so MyFixedUpdate runs whether or not Photon
    /// reports a room.
    /// </summary>
    private void Update()
    {
        if (PhotonNetwork.inRoom)
        {
            fixedTimer += Time.deltaTime;

            if (fixedTimer >= fixedUpdateTime)
            {
                fixedTimer -= fixedUpdateTime;
                MyFixedUpdate();
            }
        }
        else
        {
            fixedTimer += Time.deltaTime;

            if (fixedTimer >= fixedUpdateTime)
            {
                fixedTimer -= fixedUpdateTime;
                MyFixedUpdate();
            }
        }

        // Records on Enter press whether a message or result window was open. When Enter closes
        // such a window, its release does not also open or send chat.
        if (Input.GetKeyDown(KeyCode.Return))
            WindowQuestWhenStartEnter = H_Message.singletone.MsgWin.activeSelf || M_Event_ResultWin.singletone.MySelf.activeSelf;

        // In a room, releasing Enter toggles chat. With the input open it sends non-empty text
        // (unless it is still the prompt) and closes the input. With the input closed it opens the
        // chat, prefills the prompt and focuses the field.
        if (InRoom && Input.GetKeyUp(KeyCode.Return) && !WindowQuestWhenStartEnter)
        {
            if (NewControlling.zoom)
            {
                NewControlling.SetZoom(false);
            }

            if (NewChatInput.gameObject.activeSelf)
            {
                if (NewChatInput.text.Length > 0 && NewChatInput.text != H_Localization.GetTextLang("network_enter_message", ""))
                {
                    NewSay(NewChatInput.text, true, false);
                }

                NewChatInput.gameObject.SetActive(false);
                return;
            }

            if (!NewChatText.gameObject.activeSelf || !NewChatInput.gameObject.activeSelf)
            {
                NewChatBG.SetActive(true);
                NewChatText.gameObject.SetActive(true);
                NewChatInput.gameObject.SetActive(true);
                ChatHideTimer = 5.0f;
                NewChatInput.text = H_Localization.GetTextLang("network_enter_message", "");
                NewChatInput.ActivateInputField();
                NewChatInput.Select();
            }
        }
    }

    public void ToggleRegionList()
    {
        RegionList.SetActive(!RegionList.activeSelf);
    }

    /// <summary>
    /// Stores the new region and drops the connection. If a command is pending, the next
    /// ConnectPhoton call uses the new region.
    /// </summary>
    public void ChangeRegion(int ID)
    {
        RegionList.SetActive(false);
        SetRegion(ID);
        PhotonNetwork.Disconnect();
        SetChatButtonActivityMobile(false);
    }

    /// <summary>
    /// The label changes only for an index within regionNames, but the id is saved either way.
    /// ConnectPhoton treats 0 and any out-of-range id as best-region.
    /// </summary>
    private void SetRegion(int id)
    {
        if (id >= 0 && id < regionNames.Length)
        {
            RegionText.text = regionNames[id];
        }

        SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion = id;
    }

    /// <summary>
    /// Seconds until the chat panel hides. It counts down only while the chat input is closed.
    /// </summary>
    private float ChatHideTimer;
    /// <summary>
    /// Grows by one step each MyFixedUpdate while connected with no pending connection. It is reset
    /// to 0 on disconnect and in LeaveRoom.
    /// </summary>
    private float idleDisconnectTimer;
    [SerializeField]
    private float idleDisconnectTimeoutSec = 30f;

    /// <summary>
    /// Fixed-step worker. Until the game client is initialized and the user is signed in, it hides
    /// both main buttons and returns, so no chat timer, autofind, connect attempt or broadcast
    /// runs. Once signed in, it shows the buttons again.
    /// </summary>
    private void MyFixedUpdate()
    {

        if (!Assets.GameClients.GenericGameClient.IsInitialized() || !Assets.GameClients.GenericGameClient.IsUserSigned())
        {
            if (MAIN_button.activeSelf || MAIN_button_region.activeSelf)
            {
                MAIN_button.SetActive(false);
                MAIN_button_region.SetActive(false);
            }

            return;
        }
        else if (!MAIN_button.activeSelf || !MAIN_button_region.activeSelf)
        {
            MAIN_button.SetActive(true);
            MAIN_button_region.SetActive(true);
        }


        // Chat hides once the timer, counting only while the input is closed, drops to zero or
        // below.
        if (ChatHideTimer > 0.0f)
        {
            if (!NewChatInput.gameObject.activeSelf)
            {
                ChatHideTimer -= fixedUpdateTime;
                if (ChatHideTimer <= 0.0f)
                {
                    NewChatBG.SetActive(false);
                    NewChatText.gameObject.SetActive(false);
                    NewChatInput.gameObject.SetActive(false);
                }
            }
        }

        // Autofind: once gameplay is running, the 2 s countdown set in Start fires a single random
        // join.
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAutofind)
        {
            if (H_Core.Main_Gameplay && TimeToConnect > 0.0f)
            {
                TimeToConnect -= fixedUpdateTime;
                if (TimeToConnect <= 0)
                {
                    BTN_JoinRandomGme();
                }
            }
        }

        int id = SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion;

        // A pending command takes priority: ConnectPhoton is called every step until a connect
        // callback runs the command.
        if (isConnectionRequired)
        {
            ConnectPhoton();
        }
        else if (isConnectedPhoton)
        {
            idleDisconnectTimer += fixedUpdateTime;
        }

        // In a room, SendFrec1 is set back to 0 rather than reduced, so each Shp broadcast comes
        // slightly after its period: with 1.0 s and 0.02 s steps, about every 51 steps.
        if (InRoom)
        {
            SendFrec1 += fixedUpdateTime;
            if (SendFrec1 > SendDataFrequency1)
            {
                SendFrec1 = 0.0f;

                // A client that has the MeetDev achievement sends its name each period; receivers
                // count each name once in DevMeterMeet.
                if (H_Achieves.singletone.IsAchUnlocked(Achievement.MeetDev))
                {
                    photonView.RPC("DevMeterMeet", PhotonTargets.Others, H_profile.SENDPlayerName);
                }

                // Only the master client sends tornado rotations, so all clients follow the
                // master's tornadoes.
                if (PhotonNetwork.isMasterClient)
                {
                    photonView.RPC("Torn1", PhotonTargets.Others, torn1.globalRootation);
                    photonView.RPC("Torn2", PhotonTargets.Others, torn2.globalRootation);
                }
			if(!TournamentSpectator)
			{
                if (T_Core.MyShip != null)
                {
                    // Positions go out as local position plus NewGlobalMap.OFFSET, and receivers
                    // subtract their own offset, so all clients share one frame. On the global
                    // map, the map point times SCALE_COORD is sent instead; receivers divide by
                    // SCALE_COORD to place map icons.
                    Vector3 mycrd = T_Core.MyShip.transform.position + NewGlobalMap.OFFSET;
                    float ROT = T_Core.MyShip.Ship_RotationCurr360;
                    if (NewGlobalMap.MapShowed)
                    {
                        mycrd = NewGlobalMap.singletone.ShipPointVirtual * NewGlobalMap.SCALE_COORD;
                        ROT = (-NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z) + 90.0f;
                    }
                    // The argument order must match the Shp handler's parameters exactly. The
                    // first argument (LinkParam) identifies the ship template. The last argument
                    // is true when the ally-to-all setting is on or the local ship is in layer 11.
                    photonView.RPC("Shp", PhotonTargets.Others,
                        ConfigPanel.__SHIP_FROM_LIST,
                        T_Core.MyShip.UniqueID,
                        mycrd,
                        ROT,
                        NewGlobalMap.MapShowed,
                        SavesManager.Profile.map.currentMapNumber,
                        T_Core.MyShip.PoisonTimer,
                        T_Core.MyShip.FireOnShip,
                        T_Core.MyShip.BlindTimer,
                        T_Core.MyShip.ESC_SURREND,
                        T_Core.MyShip.FlagIndex,
                        T_Core.MyShip.FracIndex,
                        T_Core.MyShip.HerbIndex,
                        T_Core.MyShip.CaseColor,
                        T_Core.MyShip.Max_HP_case.Get(),
                        T_Core.MyShip.Max_HP_parus.Get(),
                        T_Core.MyShip.Max_HP_team.Get(),
                        ConfigPanel.__Def_case,
                        ConfigPanel.__Def_pars,
                        ConfigPanel.__Def_team,
                        T_Core.MyShip.DecoInx_Aura,
                        T_Core.MyShip.DecoInx_Bort,
                        T_Core.MyShip.DecoInx_Nose,
                        T_Core.MyShip.DecoInx_Path,
                        T_Core.MyShip.DecoInx_Watr,
                        H_profile.SENDPlayerName,
                        SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly || T_Core.MyShip.gameObject.layer == 11
                        );
                }

                // Each client also broadcasts its own AI ships. Undefeated ships are sent, and
                // towers are sent even when defeated, but only while they have at most one shoot
                // point. An empty name and a false ally flag tell receivers these are not players.
                for (int i = 0; i < Ship.ShipsArray.Length; i++)
                {
                    Ship _ship = Ship.ShipsArray[i].GetComponent<Ship>();
                    if (_ship.is_AI)
                    {
                        if (_ship.DEFEATED == false || _ship.IsTower)
                        {
                            if (_ship.IsTower)
                            {
                                if (_ship.MyShootPoints.childCount <= 1)
                                {
                                    photonView.RPC("Shp", PhotonTargets.Others,
                                      _ship.ParamsLink.MyArrayNumber,
                                      _ship.UniqueID,
                                      _ship.transform.position + NewGlobalMap.OFFSET,
                                      _ship.Ship_RotationCurr360,
                                      NewGlobalMap.MapShowed,
                                      SavesManager.Profile.map.currentMapNumber,
                                      _ship.PoisonTimer,
                                      _ship.FireOnShip,
                                      _ship.BlindTimer,
                                      _ship.ESC_SURREND,
                                      _ship.FlagIndex,
                                      _ship.FracIndex,
                                      _ship.HerbIndex,
                                      _ship.CaseColor,
                                      _ship.Max_HP_case.Get(),
                                      _ship.Max_HP_parus.Get(),
                                      _ship.Max_HP_team.Get(),
                                      _ship.DefenceCase,
                                      _ship.DefenceParus,
                                      _ship.DefenceTeam,
                                      _ship.DecoInx_Aura,
                                      _ship.DecoInx_Bort,
                                      _ship.DecoInx_Nose,
                                      _ship.DecoInx_Path,
                                      _ship.DecoInx_Watr,
                                      "", false);
                                }
                            }
                            else
                                photonView.RPC("Shp", PhotonTargets.Others,
                                        _ship.ParamsLink.MyArrayNumber,
                                        _ship.UniqueID,
                                        _ship.transform.position + NewGlobalMap.OFFSET,
                                        _ship.Ship_RotationCurr360,
                                        NewGlobalMap.MapShowed,
                                        SavesManager.Profile.map.currentMapNumber,
                                        _ship.PoisonTimer,
                                        _ship.FireOnShip,
                                        _ship.BlindTimer,
                                        _ship.ESC_SURREND,
                                        _ship.FlagIndex,
                                        _ship.FracIndex,
                                        _ship.HerbIndex,
                                        _ship.CaseColor,
                                        _ship.Max_HP_case.Get(),
                                        _ship.Max_HP_parus.Get(),
                                        _ship.Max_HP_team.Get(),
                                        _ship.DefenceCase,
                                        _ship.DefenceParus,
                                        _ship.DefenceTeam,
                                        _ship.DecoInx_Aura,
                                        _ship.DecoInx_Bort,
                                        _ship.DecoInx_Nose,
                                        _ship.DecoInx_Path,
                                        _ship.DecoInx_Watr,
                                        "", false);
                        }
                    }
                }
            }
			}
            // Second, lighter broadcast (ShpHPcrd): position, HP, target speed, artefacts and the
            // boarding partner. It is sent on its own timer, reset to 0 like the first.
            SendFrec2 += fixedUpdateTime;
            if (SendFrec2 > SendDataFrequency2)
            {
                SendFrec2 = 0.0f;
                int idUs = 0;
				if(!TournamentSpectator)
				{
					if (T_Core.MyShip != null)
					{
						Vector3 mycrd = T_Core.MyShip.transform.position + NewGlobalMap.OFFSET;
						float ROT = T_Core.MyShip.Ship_RotationCurr360;
						if (NewGlobalMap.MapShowed)
						{
							mycrd = NewGlobalMap.singletone.ShipPointVirtual * NewGlobalMap.SCALE_COORD;
							ROT = (-NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z) + 270.0f;
						}

						// idUs carries the boarding partner's UniqueID only while both ships are
						// undefeated; otherwise 0 is sent with a false boarding flag.
						if (T_Core.MyShip.UnderAbordage != null && T_Core.MyShip.DEFEATED == false && T_Core.MyShip.UnderAbordage.DEFEATED == false)
						{
							idUs = T_Core.MyShip.UnderAbordage.UniqueID;
						}

						// The last argument is the local ship's is_Me value; receivers use it to
						// move this client's icon on the global map.
						photonView.RPC("ShpHPcrd", PhotonTargets.Others, T_Core.MyShip.UniqueID, T_Core.MyShip.UnderAbordage != null && T_Core.MyShip.DEFEATED == false && T_Core.MyShip.UnderAbordage.DEFEATED == false, idUs, mycrd, ROT, NewGlobalMap.MapShowed, SavesManager.Profile.map.currentMapNumber, T_Core.MyShip.case_HP.Get(), T_Core.MyShip.parus_HP.Get(), T_Core.MyShip.team_HP.Get(), T_Core.MyShip.Ship_TargetSpeed, T_Core.MyShip.ArtefactOnBoard[0], T_Core.MyShip.ArtefactOnBoard[1], T_Core.MyShip.ArtefactOnBoard[2], T_Core.MyShip.ArtefactOnBoard[3], T_Core.MyShip.is_Me);
					}
				


					for (int i = 0; i < Ship.ShipsArray.Length; i++)
					{
						Ship _ship = Ship.ShipsArray[i].GetComponent<Ship>();
						if (_ship.is_AI)
						{
							// idUs is reset for every AI ship so one ship's boarding partner is
							// not sent for the next.
							idUs = 0;
							if (_ship.UnderAbordage != null && _ship.DEFEATED == false && _ship.UnderAbordage.DEFEATED == false)
							{
								idUs = _ship.UnderAbordage.UniqueID;
							}

							photonView.RPC("ShpHPcrd", PhotonTargets.Others, _ship.UniqueID, _ship.UnderAbordage != null && _ship.DEFEATED == false && _ship.UnderAbordage.DEFEATED == false, idUs, _ship.transform.position + NewGlobalMap.OFFSET,
								_ship.Ship_RotationCurr360, NewGlobalMap.MapShowed, SavesManager.Profile.map.currentMapNumber, _ship.case_HP.Get(), _ship.parus_HP.Get(),
								_ship.team_HP.Get(), _ship.Ship_TargetSpeed, _ship.ArtefactOnBoard[0], _ship.ArtefactOnBoard[1], _ship.ArtefactOnBoard[2],  _ship.ArtefactOnBoard[3], _ship.is_Me);

						}
					}
			}
			}
        }
        else
        {
            // Outside a room, releasing Enter only closes an open chat input and hides the chat
            // after 3 s.
            if (Input.GetKeyUp(KeyCode.Return) && !WindowQuestWhenStartEnter)
            {
                if (NewChatInput.gameObject.activeSelf)
                {
                    NewChatInput.gameObject.SetActive(false);

                    ChatHideTimer = 3.0f;
                }
            }
        }
    }

    /// <summary>
    /// Both this callback and OnJoinedLobby mark the client connected and run the pending command.
    /// </summary>
    public void OnConnectedToMaster()
    {
        isConnectedPhoton = true;
        Debug.Log("OnConnectedToMaster");

        ExecuteUserCommand();
    }
    
    public void OnJoinedLobby()
    {
        Debug.Log("OnJoinedLobby");
        isConnectedPhoton = true;
        ExecuteUserCommand();
    }

    /// <summary>
    /// Does nothing while Photon is connecting or connected. With no probes left, it drops the
    /// pending request, shows the main menu and posts a no-connection line. Otherwise it waits
    /// ReconectrFrequencySec, counted in Time.fixedDeltaTime per step, between attempts. With 3
    /// probes there are three attempts, then it gives up on the next call once Photon is idle.
    /// </summary>
    private void ConnectPhoton()
    {
        if (PhotonNetwork.connecting || PhotonNetwork.connected)
            return;

        if (Reconnect_Probes <= 0)
        {
            isConnectionRequired = false;
            ShowMainMenu();
            NewSay("no_internet_connection", false, true);
            return;
        }
        else
        {
            ReconnectTimer += Time.fixedDeltaTime;
            if (ReconnectTimer > ReconectrFrequencySec)
            {

                ReconnectTimer = 0;
                string gameversion = GameVersionByPlatform;               

                // The "t" suffix gives tournament clients a different version string than normal
                // clients.
                if(TournamentMode) gameversion += "t";

                // Regions 1 to 5 connect to that region; 0 (automatic) or any other value uses the
                // best cloud server.
                if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion > 0 && 
                    SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion < photonRegions.Length)
                {
                    PhotonNetwork.ConnectToRegion(photonRegions[SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkRegion],gameversion);
                    
                }
                else
                {
                    PhotonNetwork.ConnectToBestCloudServer(gameversion);
                }
                Reconnect_Probes--;

                Debug.Log("Connecting photon. Probes=" + Reconnect_Probes);
            }
        }


    }
    
    /// <summary>
    /// Gates are identified by rounded x and z coordinates; OpenDoor on receivers matches
    /// Mathf.RoundToInt of each gate's position.
    /// </summary>
    public static void SetOpenDoor(int crdx, int crdz)
    {
        if (InRoom)
            photonView.RPC("OpenDoor", PhotonTargets.Others, crdx, crdz);
    }

    /// <summary>
    /// Receivers place the colossus only if their own ship is near the given shared-frame
    /// coordinate.
    /// </summary>
    public static void CallCollosus(Vector3 coord, int cntAttak)
    {
        if (InRoom)
            photonView.RPC("Collosus", PhotonTargets.Others, coord, cntAttak);
    }

    /// <summary>
    /// Rain is sent only while the local client is not on the global map.
    /// </summary>
    public static void SendRain()
    {
        if (InRoom && !NewGlobalMap.MapShowed)
            photonView.RPC("Rain", PhotonTargets.Others, (bool)WeatherController.RAIN);
    }
    

    /// <summary>
    /// Applies the master client's tornado rotation.
    /// </summary>
    [PunRPC]
    void Torn1(float rot)
    {
        torn1.globalRootation = rot;
    }

    [PunRPC]
    void Torn2(float rot)
    {        
        torn2.globalRootation = rot;
    }


    /// MULTIPLAYER! 
    [PunRPC]
    void OpenDoor(int crdx, int crdz)
    {
        // Searches all Gates in the scene on every call and opens every gate whose rounded
        // position matches, e.g. a gate at (10.4, 0, -3.6) matches 10 and -4.
        foreach (Gates _gate in Gates.FindObjectsOfType(typeof(Gates)))
        {
            if (Mathf.RoundToInt(_gate.transform.position.x) == crdx && Mathf.RoundToInt(_gate.transform.position.z) == crdz)
            {
                _gate.Opened = true;
            }
        }
    }

    /// <summary>
    /// Shows the chat for 7 s. Before appending, everything up to and including the first newline
    /// is removed, so once the text has lines it stays a rolling window: a\nb\nc becomes b\nc and
    /// then b\nc\nX. The appended phrase is the text of quick-chat entry say.
    /// </summary>
    [PunRPC]
    void Chat(string sayString, int say)
    {
        ChatHideTimer = 7;

        string p = NewChatText.text;
        for (int i = 0; i < p.Length; i++)
        {
            if (p[i] == '\n')
            {
                p = p.Remove(0, i + 1);
                NewChatText.text = p;
                break;
            }
        }
        p = NEW_UI_aditional.singletne.UI_chat_list.GetChild(say).GetChild(0).GetComponent<Text>().text;

        NewChatText.text += "\n" + sayString + p;

        NewChatText.gameObject.SetActive(true);
        NewChatBG.SetActive(true);
    }

    /// <summary>
    /// Receives chat from NewSay, and NewSay and the failure callbacks also call it directly. The
    /// greedy pattern replaces everything from the first opening tag to the last closing tag with
    /// the translation of the captured key. For [Name]
    /// &lt;localization&gt;key&lt;/localization&gt;, the result is [Name] followed by the text for
    /// key. Every message then passes through AntiBlackword and trims the oldest line as in Chat.
    /// </summary>
    [PunRPC]
    void NewChat(string message)
    {
        Match ma = Regex.Match(message, "<localization>(?<localization>.+)</localization>");
        if (ma.Success)
        {
            message = Regex.Replace(message, "<localization>(?<localization>.+)</localization>", H_Localization.GetTextLang(ma.Groups["localization"].Value, ""));
        }

        message = H_Localization.AntiBlackword(message);

        ChatHideTimer = 5;

        string p = NewChatText.text;
        for (int i = 0; i < p.Length; i++)
        {
            if (p[i] == '\n')
            {
                p = p.Remove(0, i + 1);
                NewChatText.text = p;
                break;
            }
        }

        NewChatText.text += "\n" + message;

        NewChatText.gameObject.SetActive(true);
        NewChatBG.SetActive(true);
    }

    [PunRPC]
    void Collosus(Vector3 coord, int cntAttack)
    {
        if (!NewGlobalMap.MapShowed)
        {
            // The coordinate is converted back by subtracting OFFSET. The attack is placed only
            // within 50 units of the local ship (squared distance below 2500), with AttackCount
            // one below the sent count and a 15 s timer.
            if ((T_Core.MyShip.transform.position - (coord - NewGlobalMap.OFFSET)).sqrMagnitude < 2500.0f)
            {
                ColossusAttack.AttackCount = cntAttack - 1;
                ColossusAttack.collosus_attack_timer = 15;
                SynchromizeIT_collosus.PutCollosus(coord - NewGlobalMap.OFFSET);
            }
        }
    }

    /// <summary>
    /// Broadcast of a left-side volley. Receivers replay it in ShootL with the same shooter,
    /// target, cannon index, zone, precision and volley count.
    /// </summary>
    public static void ShootRPC_call_Left(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int ZoneTeleg, float Precission, int countZalp)
    {
        if (InRoom)
            photonView.RPC("ShootL", PhotonTargets.Others, UniqueID_from, UniqueID_to, CanonTovarIndx, ZoneTeleg, Precission, countZalp);
    }

    public static void ShootRPC_call_Right(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int ZoneTeleg, float Precission, int countZalp)
    {
        if (InRoom)
            photonView.RPC("ShootR", PhotonTargets.Others, UniqueID_from, UniqueID_to, CanonTovarIndx, ZoneTeleg, Precission, countZalp);
    }

    /// <summary>
    /// One pass finds shooter and target by UniqueID. Because of the else-if, equal IDs never set
    /// the target, so nothing fires. CanonTovarIndx indexes the loaded goods list. The target goes
    /// into slot 0 of the left telegraph, the shot runs through CTRL_Shoot, then the telegraph is
    /// hidden and the left cooldown set to 7.
    /// </summary>
    [PunRPC]
    void ShootL(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int TargZone, float Precission, int ZalpCount)
    {
        Ship ShootingShip = null;
        Ship ShootingShipTarget = null;
        for (int i = 0; i < Ship.ShipsArray.Length; i++)
        {
            Ship ShipInSome = Ship.ShipsArray[i].GetComponent<Ship>();
            if (ShipInSome.UniqueID == UniqueID_from)
            {
                ShootingShip = ShipInSome;
                if (ShootingShipTarget != null)
                    break;
            }
            else if (ShipInSome.UniqueID == UniqueID_to)
            {
                ShootingShipTarget = ShipInSome;
                if (ShootingShip != null)
                    break;
            }
        }
        if (ShootingShip != null && ShootingShipTarget != null)
        {
            Tovar q = ConfigPanel.Singleton.TowarListLoad.Tovars[CanonTovarIndx];
            ShootingShip.Telegraph_LEFT.MyTargets[0] = ShootingShipTarget;
            ShootingShip.Telegraph_LEFT.MyTargZone[0] = TargZone;
            ShootingShip.CTRL_Shoot(q, true, false, 1.0f, false, Precission, ZalpCount);
            ShootingShip.Telegraph_LEFT.SetVisible(false);
            ShootingShip.telegrCulldownL = 7.0f;
        }
    }

    /// <summary>
    /// Same as ShootL but for the right side, using the right telegraph and the right cooldown.
    /// </summary>
    [PunRPC]
    void ShootR(int UniqueID_from, int UniqueID_to, int CanonTovarIndx, int TargZone, float Precission, int ZalpCount)
    {
        Ship ShootingShip = null;
        Ship ShootingShipTarget = null;
        for (int i = 0; i < Ship.ShipsArray.Length; i++)
        {
            Ship ShipInSome = Ship.ShipsArray[i].GetComponent<Ship>();
            if (ShipInSome.UniqueID == UniqueID_from)
            {
                ShootingShip = ShipInSome;
                if (ShootingShipTarget != null)
                    break;
            }
            else if (ShipInSome.UniqueID == UniqueID_to)
            {
                ShootingShipTarget = ShipInSome;
                if (ShootingShip != null)
                    break;
            }
        }
        if (ShootingShip != null && ShootingShipTarget != null)
        {
            Tovar q = ConfigPanel.Singleton.TowarListLoad.Tovars[CanonTovarIndx];
            ShootingShip.Telegraph_RIGHT.MyTargets[0] = ShootingShipTarget;
            ShootingShip.Telegraph_RIGHT.MyTargZone[0] = TargZone;
            ShootingShip.CTRL_Shoot(q, false, true, 1.0f, false, Precission, ZalpCount);
            ShootingShip.Telegraph_RIGHT.SetVisible(false);
            ShootingShip.telegrCulldownR = 7.0f;
        }
    }

    /// <summary>
    /// Lighter per-ship update. If the sender marked it as its own ship and it is on this client's
    /// map, the matching map icon interpolates over 0.5 s to coord / SCALE_COORD with rotation
    /// -Rotation + 180. Ship updates are applied only when the sender is not on the global map.
    /// </summary>
    [PunRPC]
    void ShpHPcrd(int UniqueID, bool IsUnderAbordage, int UnderAbordID, Vector3 coord, float Rotation, bool ON_MAP, int mapindex, int HP1, int HP2, int HP3, float speedT, int ArtefIndex1, int ArtefIndex2, int ArtefIndex3, int ArtefIndex4, bool IsMe)
    {
        if (IsMe && mapindex == SavesManager.Profile.map.currentMapNumber)
        {
            for (int i = 0; i < Ship.MapShipsArray.Length; i++)
            {
                MapShip ShipInSome = Ship.MapShipsArray[i].GetComponent<MapShip>();
                if (ShipInSome.UniquieID == UniqueID)
                {
                    ShipInSome.OwnerOnMap = ON_MAP;
                    ShipInSome.OSM_PrevMustBeHere = ShipInSome.transform.position;
                    ShipInSome.OSM_MustBeHere = coord / NewGlobalMap.SCALE_COORD;
                    ShipInSome.OSM_SyncTime = 0.5f;

                    ShipInSome.OSM_PrevMustBeRotation = ShipInSome.transform.localRotation.eulerAngles.z;
                    ShipInSome.OSM_MustBeRotation = (-Rotation + 180);

                    break;
                }
            }
        }

        if (ON_MAP == false)
        {
            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            {
                Ship ShipInSome = Ship.ShipsArray[i].GetComponent<Ship>();
                if (ShipInSome.UniqueID == UniqueID)
                {
                    bool ScipCall = true;
                    
                    float bidiLimitMax = 1650;

                    // ScipCall is true when the sender is more than 1650 units, in 2D, from the
                    // local ship in the shared frame. Shp spawns copies only within 1600, so a
                    // spawned ship is kept until it passes 1650.
                    ScipCall = (H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x, T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z), new Vector2(coord.x, coord.z)) > bidiLimitMax);
                    

                    // For towers, an update that would raise case HP above the local value is
                    // ignored.
                    if (ShipInSome.IsTower)
                    {
                        if (ShipInSome.IsTower == true)
                            if (HP1 > ShipInSome.case_HP.Get())
                            {
                                break;
                            }
                    }
                    // Same map and within range: interpolate position and rotation over 0.5 s and
                    // apply boarding, speed, HP and artefacts. Far or on another map: a non-tower
                    // copy is destroyed; a tower is left as it is.
                    if (mapindex == SavesManager.Profile.map.currentMapNumber && !ScipCall)
                    {
                        ShipInSome.SyncTime = 0.5f;
                        ShipInSome.PrevMustBeHere = ShipInSome.transform.position;
                        ShipInSome.MustBeHere = coord - NewGlobalMap.OFFSET;
                        ShipInSome.MustBeRotation = Rotation;
                        if (IsUnderAbordage)
                        {
                            // A boarding link is made only if the remote ship has none yet and
                            // both ships are undefeated. If the partner is the local ship and it
                            // is not boarding, both views switch to Boarding first.
                            if (ShipInSome.UnderAbordage == null)
                                for (int ii = 0; ii < Ship.ShipsArray.Length; ii++)
                                {
                                    Ship ShipInSome2 = Ship.ShipsArray[ii].GetComponent<Ship>();
                                    if (ShipInSome2.UniqueID == UnderAbordID)
                                        if (ShipInSome2.DEFEATED == false && ShipInSome.DEFEATED == false)
                                        {
                                            if (ShipInSome2 == T_Core.MyShip && T_Core.MyShip.UnderAbordage == null)
                                            {

                                                ShipInSome.UnderAbordage = ShipInSome2;
                                                ShipInSome2.UnderAbordage = ShipInSome;
                                                T_Core.MyShip.SetShipView(Ship.ViewType.Boarding);
                                                ShipInSome.SetShipView(Ship.ViewType.Boarding);
                                            }
                                            ShipInSome.UnderAbordage = ShipInSome2;
                                            ShipInSome2.UnderAbordage = ShipInSome;

                                            ShipInSome.BoardingArea1.SetActive(false);
                                            ShipInSome.BoardingArea2.SetActive(false);
                                            ShipInSome2.BoardingArea1.SetActive(false);
                                            ShipInSome2.BoardingArea2.SetActive(false);

                                            break;
                                        }
                                }
                        }
                        else
                        {
                            ShipInSome.UnderAbordage = null;
                        }
                        ShipInSome.Ship_TargetSpeed = speedT;
                        ShipInSome.case_HP.Set(HP1);
                        ShipInSome.parus_HP.Set(HP2);
                        ShipInSome.team_HP.Set(HP3);

                        // Visible boarding areas are hidden once sail HP is at least 15% of its
                        // maximum, e.g. 15 or more of 100.
                        if (ShipInSome.BoardingArea1 != null && ShipInSome.BoardingArea2 != null)
                            if (ShipInSome.BoardingArea1.activeSelf || ShipInSome.BoardingArea2.activeSelf)
                            {
                                if (ShipInSome.parus_HP.Get() >= (ShipInSome.Max_HP_parus.Get() * 0.15f))
                                {
                                    ShipInSome.BoardingArea1.SetActive(false);
                                    ShipInSome.BoardingArea2.SetActive(false);
                                }
                            }

                        ShipInSome.ArtefactOnBoard[0] = ArtefIndex1;
                        ShipInSome.ArtefactOnBoard[1] = ArtefIndex2;
                        ShipInSome.ArtefactOnBoard[2] = ArtefIndex3;
                        ShipInSome.ArtefactOnBoard[3] = ArtefIndex4;
						ShipInSome.ResetMyArtefacts ();
                        // Called with all zeros after the new HP and artefacts are set.
                        ShipInSome.DamageShip(0, 0, 0, 0, true);
                        break;
                    }
                    else
						if (ShipInSome.IsTower == false)
                    {
                            Debug.Log("call destruction");
                        Destroy(ShipInSome.gameObject);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Acts only on a change. Starting rain lowers the precision offset by 0.15, sets fire time to
    /// 3 and adds 0.015 to the fog target; stopping rain only clears the flag here. Particle
    /// emission on the current camera's first child follows the flag, if that child exists.
    /// </summary>
    [PunRPC]
    void Rain(bool setter)
    {
        if (WeatherController.RAIN != setter)
        {
            WeatherController.RAIN = setter;

            if (setter == true) WeatherController.WEA_PrecissinOffset -= 0.15f;
            if (setter == true) WeatherController.WEA_FireTime = 3.0f;
            if (setter == true) WeatherController.FogPowerTarg += 0.015f;

            if (H_camera.CurCamera.transform.childCount != 0)
                H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = setter;
        }
    }

	/// <summary>
	/// Each role is resolved on its own and keeps the first ship with a matching UniqueID. A target
	/// ID of 50777 is never matched, so that target stays null. Nothing runs unless the user ship
	/// is found.
	/// </summary>
	[PunRPC]
	void Artef_USE(int WhoUseID, int slotUse, float power, int OctTargID, int LotTargID, int flameTargID)
	{
		Ship MeUseIT = null;
		Ship ITargetIT = null;
		Ship LotTargetIT = null;
		Ship FlameTarg = null;
		for (int i = 0; i < Ship.ShipsArray.Length; i++)
		{
			Ship _ship = Ship.ShipsArray [i].GetComponent<Ship> ();

			if (MeUseIT == null) {
				if (_ship.UniqueID == WhoUseID) {
					MeUseIT = _ship;
				}
			}

			if (ITargetIT == null) {
				if (_ship.UniqueID == OctTargID && OctTargID != 50777) {
					ITargetIT = _ship;
				}
			}

			if (LotTargetIT == null) {
				if (_ship.UniqueID == LotTargID && LotTargID != 50777) {
					LotTargetIT = _ship;
				}
			}

			if (FlameTarg == null) {
				if (_ship.UniqueID == flameTargID && flameTargID != 50777) {
					FlameTarg = _ship;
				}
			}
		}

		if (MeUseIT != null) {
			MeUseIT.RunArtefact(slotUse, power, ITargetIT, LotTargetIT, FlameTarg, false, false);
		}
	}

	/// <summary>
	/// Applies case and team HP and the defeated flag to the first matching ship. The local ship is
	/// skipped, so remote clients cannot overwrite its values this way.
	/// </summary>
	[PunRPC]
	void ShpHPfromClient(int UniqueID, int HPmx_c, int HPmx_t, bool defeated)
	{
		for (int i = 0; i < Ship.ShipsArray.Length; i++)
		{
			if (Ship.ShipsArray [i] != T_Core.MyShip.gameObject) {
				Ship _ship = Ship.ShipsArray [i].GetComponent<Ship> ();

				if(_ship.UniqueID == UniqueID)
				{
					_ship.case_HP.Set(HPmx_c);
					_ship.team_HP.Set(HPmx_t);
					_ship.DEFEATED = defeated;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Sends the XP amount with the local ship's ID; receivers grant a share in giveXP.
	/// </summary>
	public static void GainXP_call(int cnt)
	{
		if (InRoom)
			photonView.RPC("giveXP", PhotonTargets.Others, cnt, T_Core.MyShip.UniqueID);
	}

	/// <summary>
	/// Grants XP only while the fight UI is active and the sender's ship exists locally as a ship
	/// other than the local one. Amounts above 1 are halved, with a minimum of 1: 7 gives 3, 3
	/// gives 1 and 2 gives 1. Values of 1 or less pass through unchanged.
	/// </summary>
	[PunRPC]
	void giveXP(int cnt, int ID)
	{
		if (NEW_UI_aditional.singletne.UI_fight.activeSelf) {
			bool isHe = false;
			for (int i = 0; i < Ship.ShipsArray.Length; i++)
			{
				if (Ship.ShipsArray [i] != T_Core.MyShip.gameObject) {
					Ship _ship = Ship.ShipsArray [i].GetComponent<Ship> ();

					if (_ship.UniqueID == ID) {
						isHe = true;
						break;
					}
				}
			}

			if (isHe) {
				if (cnt > 1) {
					cnt /= 2;

					if (cnt <= 1)
						cnt = 1;
				}

				SavesManager.Profile.ChangeXpPoints(cnt, true);
			}
		}
	}

    [PunRPC]
    void DevMet() {
        if (H_Achieves.singletone.IsAchUnlocked(Achievement.MeetDev))
        {
            H_Achieves.singletone.UnlockAchieve(Achievement.MeetDev);
        }
    }

    /// <summary>
    /// Static, so each sender name counts toward MeetDev only once for as long as the list lives,
    /// across rooms.
    /// </summary>
    static List<string> reciverNames = new List<string>();
    [PunRPC]
    void DevMeterMeet(string nameYouMeet)
    {
        if (reciverNames.Contains(nameYouMeet)) return;
        reciverNames.Add(nameYouMeet);       
        SavesManager.Profile.achievements.UpdateAchievement(Achievement.MeetDev, 1);
    }

    /// <summary>
    /// Full per-ship state; the parameter order mirrors both Shp calls in MyFixedUpdate. KiiD keeps
    /// the raw faction for flags. Below 500, up to three hundreds are stripped (315 gives 15).
    /// Unless the local ship is in layer 11, the sender is ally-to-all, or the factions match, 100
    /// is added to mark a foe. A named player is spared the 100 when the local ally-to-all setting
    /// is on. Example: remote 3 and local 5 gives 103.
    /// </summary>
    [PunRPC]
	void Shp(int LinkParam, int UniqueID, Vector3 coord, float rot, bool ONMAP, int MapIndex, float Poison, bool FireShip, float Blindness, bool Surrender, 
		int FlagIndex, int FracIndex, int HerbIndex, int CaseColor, int HPmx_c, int HPmx_p, int HPmx_t, int dCase, int dPars, int dTeam, int DecoInx_Aura, int DecoInx_Bort, int DecoInx_Nose, int DecoInx_Path, int DecoInx_Watr, string NaME, bool AllayToAll)
    {
        int KiiD = FracIndex;
        if (FracIndex < 500)
        {
            if (FracIndex > 100)
                FracIndex -= 100;
            if (FracIndex > 100)
                FracIndex -= 100;
            if (FracIndex > 100)
                FracIndex -= 100;
            if (T_Core.MyShip.gameObject.layer != 11 && FracIndex != T_Core.MyShip.FracIndex && !AllayToAll)
			{
				if (NaME.Length > 1 && SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly) {
				}
				else
					FracIndex += 100;
            }
        }

        // Names longer than one character are players. A new name takes the first empty slot from
        // 1 to 10 and the list is redrawn.
        if (NaME.Length > 1)
        {
            bool GotName = false;
            for (int i = 1; i < PlayersNameList.Length; i++)
            {
                if (PlayersNameList[i] == NaME)
                {
                    GotName = true;
                    break;
                }
            }

            if (!GotName)
            {
                for (int i = 1; i < PlayersNameList.Length; i++)
                {
                    if (PlayersNameList[i] == null || PlayersNameList[i] == "")
                    {
                        PlayersNameList[i] = NaME;
                        break;
                    }
                }
                RefreshPlayerList();
            }
        }

        // On the same map, a player's map icon is updated or created. A new icon is placed at
        // coord / SCALE_COORD under the map ship point's parent, and MapShipsArray grows by one to
        // hold it.
        if (NaME.Length > 1 && MapIndex == SavesManager.Profile.map.currentMapNumber)
        {
            bool onThemap = false;
            for (int i = 0; i < Ship.MapShipsArray.Length; i++)
            {
				if (T_Core.MyShip.UniqueID != UniqueID) {
					MapShip ShipInSome = Ship.MapShipsArray [i].GetComponent<MapShip> ();
					if (ShipInSome.UniquieID == UniqueID) {
						onThemap = true;
						ShipInSome.Fraction = FracIndex;
						ShipInSome.transform.GetChild (0).GetChild (3).GetComponent<H_Flag> ().SetFlag (KiiD);
						ShipInSome.transform.GetChild (0).GetChild (4).GetComponent<H_Flag> ().SetFlag (KiiD);

						ShipInSome.OwnerOnMap = ONMAP;

						break;
					}
				}
            }

            if (onThemap == false && MapIndex == SavesManager.Profile.map.currentMapNumber)
            {
                GameObject newObj = Instantiate(OtherShipOnMap_Prefab, coord / NewGlobalMap.SCALE_COORD, H_math.ZeroAngle) as GameObject;
                newObj.transform.parent = NewGlobalMap.singletone.ShipPoint.parent;
                newObj.transform.localRotation = H_math.ZeroAngle;

                int id_new = Ship.MapShipsArray.Length + 1;
                Array.Resize(ref Ship.MapShipsArray, id_new);
                Ship.MapShipsArray[id_new - 1] = newObj;

                MapShip ShipInSome = newObj.GetComponent<MapShip>();
                ShipInSome.UniquieID = UniqueID;
                ShipInSome.Fraction = FracIndex;
                ShipInSome.OwnerOnMap = ONMAP;
                ShipInSome.WasFraction = FracIndex - 1;
                // Three leading newlines push the name below the icon.
                ShipInSome.PlayerName.text = "\n\n\n" + NaME;
                ShipInSome.transform.GetChild(0).GetChild(3).GetComponent<H_Flag>().SetFlag(KiiD);
                ShipInSome.transform.GetChild(0).GetChild(4).GetComponent<H_Flag>().SetFlag(KiiD);
            }

        }

        // Sender is in the 3D world. A known copy is refreshed when on the same map and destroyed
        // otherwise; an unknown ship is spawned only when within 1600 units and on the same map.
        if (ONMAP == false)
        {
            bool HEIsMy = false;
            bool BisFar = true;     
		
            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            {
                if (Ship.ShipsArray[i] != T_Core.MyShip.gameObject)
                {
                    Ship _ship = Ship.ShipsArray[i].GetComponent<Ship>();

                    if (_ship.UniqueID == UniqueID)
                    {
                        HEIsMy = true;

                        if (MapIndex == SavesManager.Profile.map.currentMapNumber)
                        {
                            _ship.ESC_SURREND = Surrender;
                            _ship.PoisonTimer = Poison;
                            _ship.FireOnShip = FireShip;
                            _ship.BlindTimer = Blindness;
                            _ship.Max_HP_case.Set(HPmx_c);
                            _ship.Max_HP_parus.Set(HPmx_p);
                            _ship.Max_HP_team.Set(HPmx_t);
                            _ship.DefenceCase = dCase;
                            _ship.DefenceParus = dPars;
                            _ship.DefenceTeam = dTeam;
                            _ship.SetFlag(FlagIndex, false);
                            // When the faction changes, the marker is rebuilt. Factions below 100
                            // (friends) get blue marker colors; foes have marker child 6 hidden.
                            if (_ship.FracIndex != FracIndex)
                            {
                                if (_ship.MyMarker != null) Destroy(_ship.MyMarker);
                                _ship.MyMarker = Instantiate(T_Core.MySelf.Marker) as GameObject;
                                _ship.MyMarker.transform.SetParent(_ship.transform);
                                _ship.MyMarker.transform.localPosition = Vector3.zero;
                                if (FracIndex < 100)
                                {
                                    _ship.MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(85, 208, 255, 155);
                                    _ship.MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(13, 88, 176, 144);
                                    _ship.MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = new Color32(68, 177, 255, 152);
                                }
                                else
                                {
                                    _ship.MyMarker.transform.GetChild(6).gameObject.SetActive(false);
                                }

                                if (_ship.MyMarker.transform.GetChild(8).GetComponent<Text>() != null)
                                    _ship.MyMarkerLabel = _ship.MyMarker.transform.GetChild(8).GetComponent<Text>();
                                _ship.SetFlag(FracIndex, true);
                            }
                            _ship.SetHerb(HerbIndex);
                            _ship.SetCaseColor(CaseColor);
                            _ship.SetDecor_Aura(DecoInx_Aura);
                            _ship.SetDecor_Bort(DecoInx_Bort);
                            _ship.SetDecor_Nose(DecoInx_Nose);
                            _ship.SetDecor_Patch(DecoInx_Path);
                            _ship.SetDecor_Water(DecoInx_Watr);
                            _ship.MultiplayerName = NaME;
                            // A named sender is marked as not AI. MyFixedUpdate only rebroadcasts
                            // is_AI ships, so this client does not send other players' ships as
                            // its own.
                            if (NaME.Length > 1 && _ship.MyMarker != null)
                            {
                                _ship.MyMarkerLabel.gameObject.SetActive(true);
                                _ship.MyMarkerLabel.text = NaME;
                                _ship.is_AI = false;
                            }
                        }
                        else
                        {
                            Debug.Log("call destruction");
                            Destroy(_ship.gameObject);
                        }

                        break;
                    }

                }
            }

            BisFar = true;
            if (!HEIsMy)
            {
                BisFar = (H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x, T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z), new Vector2(coord.x, coord.z)) > 1600);

            }

            if (BisFar == false && HEIsMy == false && MapIndex == SavesManager.Profile.map.currentMapNumber)
            {
                ShipParams s;

                // LinkParam 0 or above is passed as a template index to InitShipAsPlayer. A
                // negative value selects an enemy template: -3 gives index 2.
                if (LinkParam >= 0)
                {
                    s = null;
                }
                else
                {
                    s = ShipListLoader.SingletoneEnemy.ShipParams[(-LinkParam) - 1];
                }

                if (s != null)
                {
                    // For these monster templates nothing is spawned. An inactive ship with the
                    // same UniqueID required by any MicroEvent is reactivated at the received
                    // position and yaw, then the ship list is recalculated. The method returns
                    // whether or not a match was found.
                    if (
                        s.ID == "SYS_kraken" ||
                        s.ID == "SYS_kraken_small" ||
                        s.ID == "SYS_unicorn" ||
                        s.ID == "SYS_crab" ||
                        s.ID == "SYS_crab_small" ||
                        s.ID == "SYS_dragon"
                        )
                    {
                        foreach (MicroEvent m in MicroEvent.FindObjectsOfType(typeof(MicroEvent)))
                        {
                            for (int k = 0; k < m.ReqToKill.Length; k++)
                                if (m.ReqToKill[k] != null)
                                    if (m.ReqToKill[k].UniqueID == UniqueID)
                                        if (!m.ReqToKill[k].gameObject.activeSelf)
                                        {
                                            m.ReqToKill[k].gameObject.SetActive(true);
                                            m.ReqToKill[k].transform.position = coord - NewGlobalMap.OFFSET;
                                            Vector3 idaev = m.ReqToKill[k].transform.rotation.eulerAngles;
                                            idaev.y = rot;
                                            m.ReqToKill[k].transform.rotation = Quaternion.Euler(idaev);
                                            Ship.RecalcShipList();

                                        }
                        }



                        return;
                    }
                }


                if (s == null)
                {
                    T_Core.MySelf.InitShipAsPlayer(LinkParam, UniqueID, FracIndex, -1, coord.x - NewGlobalMap.OFFSET.x, coord.z - NewGlobalMap.OFFSET.z, rot, false, false);
                }
                else
                {
                    T_Core.MySelf.InitShipAsPlayer(s, UniqueID, FracIndex, coord.x - NewGlobalMap.OFFSET.x, coord.z - NewGlobalMap.OFFSET.z, rot, false, false, 0.4f, false, false, KiiD, null);
                }

                // LastSpounedShip is the ship InitShipAsPlayer just created; it gets the same
                // state as an existing copy.
                Ship _ship = T_Core.LastSpounedShip;
                _ship.ESC_SURREND = Surrender;
                _ship.PoisonTimer = Poison;
                _ship.FireOnShip = FireShip;
                _ship.BlindTimer = Blindness;
                _ship.MustBeHere = coord - NewGlobalMap.OFFSET;
                _ship.SetFlag(FlagIndex, false);
                _ship.SetFlag(FracIndex, true);
                _ship.SetHerb(HerbIndex);
                _ship.DefenceCase = dCase;
                _ship.DefenceParus = dPars;
                _ship.DefenceTeam = dTeam;
                _ship.SetCaseColor(CaseColor);
                _ship.SetDecor_Aura(DecoInx_Aura);
                _ship.SetDecor_Bort(DecoInx_Bort);
                _ship.SetDecor_Nose(DecoInx_Nose);
                _ship.SetDecor_Patch(DecoInx_Path);
                _ship.SetDecor_Water(DecoInx_Watr);
                _ship.MultiplayerName = NaME;
                if (NaME.Length > 1 && _ship.MyMarker != null)
                {
                    _ship.MyMarkerLabel.gameObject.SetActive(true);
                    _ship.MyMarkerLabel.text = NaME;
                    _ship.is_AI = false;
                }
            }
        }
        else
        {
            // The sender is on the global map, so any local 3D copy with that UniqueID is
            // destroyed.
            for (int i = 0; i < Ship.ShipsArray.Length; i++)
            {
                if (Ship.ShipsArray[i] != T_Core.MyShip.gameObject)
                {
                    Ship _ship = Ship.ShipsArray[i].GetComponent<Ship>();

                    if (_ship.UniqueID == UniqueID)
                    {
                        Debug.Log("call destruction" + _ship.gameObject.name);
                        Destroy(_ship.gameObject);
                    }
                }
            }
        }
    }

    //Event message
    public void TournInfoMsg()
    {
        H_Message.ShowMessage("Tournament_Info", "Close", (System.Action)null, null);
    }

    /// <summary>
    /// Entering turns off ally-to-all and shows the spectator button, then does the rest behind the
    /// black screen. GLOBAL_SAVE runs there before any tournament change, followed by event
    /// visuals, fight bars, a disconnect so the next connection uses the tournament version, and
    /// totem buff reset. Leaving clears spectator state, shows the ship, disconnects and calls
    /// STRICT_LOAD.
    /// </summary>
    public void ToggleTournament()
    {
        ON_SpactatorBTN.SetActive(false);
		if (!TournamentMode) {
			SingletonMonoBehaviour<SavesManager>.Instance.Settings.networkAllAlly = false;
			ON_allies.SetActive (false);
			ON_alliesBTN.SetActive (false);
			ON_Spactator.SetActive(false);
			ON_SpactatorBTN.SetActive(true);
			MAIN_List.SetActive (false);
			H_blackScreen.CallBlackScreen (() => {
				H_Core.GLOBAL_SAVE (true, true, true, true);

				TournamentMode = true;
				Tournament_V.SetActive (true);


				foreach (NewEvent ne in Events.Singletone.NewEventsList) {
					if (ne.ENABLE.Get () == 1) {
						CommandTypes commThis;
						CommandTypes commNext;
						// Visuals are hidden from each enabled event's current step onward. Town
						// and Fort steps are kept, and so is an IfVisitLocationInOpenWorld step
						// followed by LoadMap. Children 3 and 4 are hidden on any visual with at
						// least five children.
						for (int i = ne.EXE.Get (); i < ne.SCR.Count; i++) {
							commThis = ne.SCR [i].type;
							commNext = CommandTypes.None;
							if (commThis == CommandTypes.IfVisitLocationInOpenWorld) {
								// The next command is read only when at least two more steps
								// follow; otherwise commNext stays None.
								if (i + 2 < ne.SCR.Count) {
									commNext = ne.SCR [i + 1].type;
								}
							}

							if (ne.SCR [i].visualComponent != null
									&& commNext != CommandTypes.LoadMap
									&& commThis != CommandTypes.Town
									&& commThis != CommandTypes.Fort) {
								ne.SCR [i].visualComponent.SetActive (false);
							}

							if (ne.SCR [i].visualComponent != null) {
								if (ne.SCR [i].visualComponent.transform.childCount >= 5) {
									ne.SCR [i].visualComponent.transform.GetChild (3).gameObject.SetActive (false);
									ne.SCR [i].visualComponent.transform.GetChild (4).gameObject.SetActive (false);
								}
							}
						}
					}
				}

				// Each visible fight bar is hidden and its appear target is set to -145.
				for (int i = 0; i < 3; i++) {
					if (Events.Singletone.FightBAR [i].activeSelf) {
						Events.Singletone.FightBAR_appearTARG [i] = -145.0f;
						Events.Singletone.FightBAR [i].SetActive (false);
					}
				}

				MAIN_List.SetActive (true);
				if (PhotonNetwork.connected)
					PhotonNetwork.Disconnect ();
				
				for (int i = 0; i < SavesManager.Profile.totemBuffs.Length; i++)
					SavesManager.Profile.totemBuffs [i] = 0;
				ConfigPanel.Singleton.RefreshBufs ();
			});
        }
		else
		{
			TournamentSpectator = false;
			ON_Spactator.SetActive(false);
			T_Core.MyShip.gameObject.SetActive(true);
			T_Core.MyShip.DEFEATED = false;
			MAIN_List.SetActive (false);
            TournamentMode = false;
			ON_alliesBTN.SetActive (true);
			Tournament_V.SetActive (false);
            ON_Spactator.SetActive(false);
            if (PhotonNetwork.connected)
				PhotonNetwork.Disconnect();
            H_Core.STRICT_LOAD (false, false, true);
        }
    }

    /// <summary>
    /// Lists each stored name longer than two characters, one per line. Shp stores names of length
    /// two, but they are not shown, e.g. Al.
    /// </summary>
    public void RefreshPlayerList()
    {
        players_name.text = "";
        for (int i = 0; i < PlayersNameList.Length; i++)
        {
            if (PlayersNameList[i] != null && PlayersNameList[i].Length > 2)
                players_name.text += PlayersNameList[i] + "\n";
        }
    }

	/// <summary>
	/// Static wrapper that returns PhotonNetwork.isMasterClient for callers.
	/// </summary>
	public static bool IsMasterClient()
	{
        if (PhotonNetwork.isMasterClient)
            return true;
        else
            return false;
	}
}
