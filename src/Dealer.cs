/*
 * Holds the dealer's single Hand, with nothing else kept for the dealer.
 */
namespace Assets.Scripts.Common_Scripts
{
    public class Dealer
    {
        public Hand hand;
    }
}
