/// <summary>
/// Icon of an event point on the map (an int param of the command), see New_Event_Loader.GetEventIcon.
/// </summary>
public enum EventIcons
{
    Map,
    Fort
}
