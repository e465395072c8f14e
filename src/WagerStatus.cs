namespace Assets.Scripts.Common_Scripts
{
    /// <summary>
    /// A settled hand's outcome; a push stays pending.
    /// </summary>
    public enum WagerStatus
    {
        pending,
        win,
        lose
    }
}
