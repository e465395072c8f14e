using UnityEngine;

namespace Assets.Scripts.Common_Scripts
{
    /// <summary>
    /// The player's settings, loaded from and saved to PlayerPrefs.
    /// </summary>
    public static class Game
    {
        // The wager server's base address: the server stand-in on this machine (stubs/WagerServer).
        public static string ApiBaseUrl = "http://localhost:5123/";
        public static int noOfCoinsLeft;
        public static int noOfTicketLeft;
        public static int SpinNo;
        public static string memberId;
        public static string MemberName;

        public static void LoadGameSettings()
        {
            // A new player with no saved coins starts with 1000, so that a first bet can be placed.
            noOfCoinsLeft = PlayerPrefs.GetInt("noOfCoinsLeft", 1000);
            noOfTicketLeft = PlayerPrefs.GetInt("noOfTicketLeft", 0);
            SpinNo = PlayerPrefs.GetInt("SpinNo", 0);
            memberId = PlayerPrefs.GetString("memberId", "");
            MemberName = PlayerPrefs.GetString("MemberName", "");
        }

        public static void SaveGameSettings()
        {
            PlayerPrefs.SetInt("noOfCoinsLeft", noOfCoinsLeft);
            PlayerPrefs.SetInt("noOfTicketLeft", noOfTicketLeft);
            PlayerPrefs.SetInt("SpinNo", SpinNo);
            PlayerPrefs.SetString("memberId", memberId);
            PlayerPrefs.SetString("MemberName", MemberName);
        }
    }
}
