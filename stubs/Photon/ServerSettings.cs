// Stand-in for PUN classic's ServerSettings (PhotonServerSettings): the connection settings, only held.
using ExitGames.Client.Photon;

public class ServerSettings
{
    public enum HostingOption { BestRegion }

    public ConnectionProtocol Protocol;
    public string AppID;
    public HostingOption HostType;
}
