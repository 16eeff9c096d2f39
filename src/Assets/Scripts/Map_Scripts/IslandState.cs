// Island.state: Unloaded (no instance), Loaded (instance hidden), Shown (instance active).
public enum IslandState
{
    Unloaded,
    Loaded,
    Shown
}
