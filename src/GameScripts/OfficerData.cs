/// <summary>
/// Holds an officer item, its profile entry index and the index of the slot it is equipped in, or
/// -1 if it is not equipped.
/// </summary>
public class OfficerData
{
    public Tovar Tovar { get; set; }
    public int TovIndex { get; set; }
    public int SlotIndex { get; set; }
    public OfficerData(Tovar tovar, int tovIndex, int slotIndex)
    {
        Tovar = tovar;
        TovIndex = tovIndex;
        SlotIndex = slotIndex;
    }
}
