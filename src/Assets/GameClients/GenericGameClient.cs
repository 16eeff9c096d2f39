namespace Assets.GameClients
{
    // The platform's player sign-in. The service is not here: no player is ever signed in.
    public static class GenericGameClient
    {
        public static bool IsInitialized()
        {
            return true;
        }

        public static bool IsUserSigned()
        {
            return false;
        }

        // The signed-in player's name; there is none.
        public static string Uname()
        {
            return null;
        }
    }
}
