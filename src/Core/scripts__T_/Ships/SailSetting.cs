//Sail setting applied to the whole ship
public enum SailSetting
{
    Off,
    Furled,
    Battle,
    Full
}
