// Values of SaveDataProfile.itemWhere: where an item lies.
public static class Itemtypes
{
    // In the ship's hold.
    public const int trum = 0;
}
