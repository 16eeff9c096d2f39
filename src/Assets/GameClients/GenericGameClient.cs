namespace Assets.GameClients
{
    // The platform's player sign-in. The service is not here: the player of this machine is signed in.
    public static class GenericGameClient
    {
        public static bool IsInitialized()
        {
            return true;
        }

        public static bool IsUserSigned()
        {
            return true;
        }

        // The signed-in player's name: this machine's user.
        public static string Uname()
        {
            return System.Environment.UserName;
        }
    }
}
