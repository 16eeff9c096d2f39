public static class AccumDmgRefresh
{
    // Open-sea music, played on leaving a town or the map. Track 0 is assumed: no other caller plays it.
    public static void Play_Discover_Music()
    {
        H_Sound_Music.playTrack(0);
    }
}
