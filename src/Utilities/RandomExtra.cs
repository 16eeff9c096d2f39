using UnityEngine;

public class RandomExtra
{
    public static int Range1To100Int()
    {
        return Random.Range(1, 101); // max range is exclusive, so i must be (0, 101] or [1, 101)
    }

    public static float Range1To100Float()
    {
        // The float range includes both ends, so 100 can be returned.
        return Random.Range(1f, 100f);
    }

}
