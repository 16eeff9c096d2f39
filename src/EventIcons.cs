/// <summary>
/// Icon of an event point on the map (an int param of the command), see New_Event_Loader.GetEventIcon.
/// </summary>
public enum EventIcons
{
    Map,
    Fort,
    OurTown = 8,    // the player's own town at level 0 (OurTownScript: 8 + level; at levels 1..3 a town of as many stars)
    Town1Star,      // a town of 1..3 stars, as a share in its shop reads them (PartInShopManager: the icon less 9)
    Town2Stars,
    Town3Stars
}
