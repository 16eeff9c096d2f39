// Values of UI_Hold.WindowType: 0 - Trum (sell or throw away), 1 - Market (buy, crafted from components), 2 - Storage.
public static class E_HoldType
{
    public const int Sell = 0;
    public const int Craft = 1;
    public const int Rubilnik = 2;
}
