// Stand-in for PUN classic's small types: PhotonPlayer, Room, RoomOptions, TypedLobby, the PunRPC attribute, PhotonTargets, CloudRegionCode.
using System;

public class PhotonPlayer { }

public class Room
{
    internal Room(string name, bool isVisible) { Name = name; IsVisible = isVisible; }
    public string Name { get; }
    public bool IsVisible { get; set; }
}

public class RoomOptions
{
    public bool IsVisible { get; set; } = true;
    public byte MaxPlayers;
}

public class TypedLobby { }

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others }

public enum CloudRegionCode { eu, us, asia, jp, none, au }
