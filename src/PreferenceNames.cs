namespace Assets.Scripts.Common_Scripts
{
    /// <summary>
    /// PlayerPrefs keys of the tutorials' done flags.
    /// </summary>
    public static class PreferenceNames
    {
        public const string InstructgameBlackJack = "InstructgameBlackJack";
        public const string InstructgameLobby = "InstructgameLobby";
    }
}
