using System;

namespace Assets.Scripts.Common_Scripts
{
    /// <summary>
    /// One hand's wager, as it is posted to the server.
    /// </summary>
    public class InsertWager
    {
        public Guid Id { get; set; }
        public int BetAmount { get; set; }
        public DateTime BetTime { get; set; }
        public string GameId { get; set; }
        public string MemberId { get; set; }
        public string MemberName { get; set; }
        public int NoOfCoins { get; set; }
        public int NoOfTicket { get; set; }
        public int WinAmount { get; set; }
        public int TicketAmount { get; set; }
    }
}
