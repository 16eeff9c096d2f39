// Stand-in for PUN classic's PhotonNetwork: no server is reached; this machine answers, and a room holds only this player.
using System;
using ExitGames.Client.Photon;

public static class PhotonNetwork
{
    public static ServerSettings PhotonServerSettings = new ServerSettings();
    static readonly PhotonPlayer player = new PhotonPlayer();

    public static bool connected { get; private set; }
    public static bool connecting { get; private set; }
    public static Room room { get; private set; }
    public static bool inRoom => room != null;
    // Alone in its room, this player is its master client.
    public static bool isMasterClient => inRoom;
    /// <summary>
    /// Counts only this client, 1 while connected, unlike PUN, which reports every player using the
    /// application.
    /// </summary>
    public static int countOfPlayers => connected ? 1 : 0;
    public static PhotonPlayer[] playerList => inRoom ? new[] { player } : new PhotonPlayer[0];

    static bool onMaster => connected && !inRoom;

    // No region can be pinged here: the preferred one is kept, else the first.
    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        if (PhotonHandler.BestRegionCodeInPreferences == CloudRegionCode.none)
            PhotonHandler.BestRegionCodeInPreferences = CloudRegionCode.eu;
        return Connect();
    }

    /// <summary>
    /// The region is ignored here, unlike PUN, which connects to it; both connect calls also ignore
    /// gameVersion, which PUN uses to keep versions apart.
    /// </summary>
    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        return Connect();
    }

    public static bool OverrideBestCloudServer(CloudRegionCode region)
    {
        PhotonHandler.BestRegionCodeInPreferences = region;
        return true;
    }

    static bool Connect()
    {
        if (connected || connecting) return false;
        connecting = true;
        PhotonHandler.Later(() =>
        {
            connecting = false;
            connected = true;
            PhotonHandler.Send("OnConnectedToPhoton");
            PhotonHandler.Send("OnConnectedToMaster");
        });
        return true;
    }

    public static void Disconnect()
    {
        if (!connected && !connecting) return;
        PhotonHandler.Later(() =>
        {
            bool wasInRoom = inRoom;
            room = null;
            connected = connecting = false;
            if (wasInRoom) PhotonHandler.Send("OnLeftRoom");
            PhotonHandler.Send("OnDisconnectedFromPhoton");
        });
    }

    // No other room exists, so there is none to join.
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!onMaster) return false;
        PhotonHandler.Later(() => PhotonHandler.Send("OnPhotonRandomJoinFailed", (short)32760, "No match found"));
        return true;
    }

    /// <summary>
    /// Always fails on a later frame, unlike PUN, which joins the named room when it exists.
    /// </summary>
    public static bool JoinRoom(string roomName)
    {
        if (!onMaster) return false;
        PhotonHandler.Later(() => PhotonHandler.Send("OnPhotonJoinRoomFailed", (short)32758, "Game does not exist"));
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!onMaster) return false;
        PhotonHandler.Later(() =>
        {
            room = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions == null || roomOptions.IsVisible);
            PhotonHandler.Send("OnCreatedRoom");
            PhotonHandler.Send("OnJoinedRoom");
        });
        return true;
    }

    // Leaving brings the client back to the master server.
    public static bool LeaveRoom()
    {
        if (!inRoom) return false;
        PhotonHandler.Later(() =>
        {
            room = null;
            PhotonHandler.Send("OnLeftRoom");
            PhotonHandler.Send("OnConnectedToMaster");
        });
        return true;
    }
}
