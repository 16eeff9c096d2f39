// Stand-in for ExitGames.Client.Photon (Photon's client library): the protocol choice and its Hashtable.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol { Tcp }

    public class Hashtable : Dictionary<object, object> { }
}
