namespace Assets.Scripts.Common_Scripts
{
    /// <summary>
    /// The states that GamePlay.GameStatus takes through a round.
    /// </summary>
    public static class BlackJackGameState
    {
        public const int INITIALIZING_GAME = 0;
        public const int PLAYER_PLACING_BET = 1;
        public const int WAITING_USER_ACTION = 2;
        public const int DEALING_TO_DEALER = 3;
        public const int ROUND_FINISHED = 4;
    }
}
