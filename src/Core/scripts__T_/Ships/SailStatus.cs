//Status of one sail: furled, changing, or set (full height)
public enum SailStatus
{
    Furled,
    Setting,
    Set
}
