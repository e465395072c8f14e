/*
 * Builds 52 cards, thirteen ranks in each of four suits, and shuffles them once in the
 * constructor. It then deals from the end of the list.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Common_Scripts
{
    /// <summary>
    /// The 52 cards, shuffled with the engine's Random.
    /// </summary>
    public class Deck
    {
        private List<Card> cards = new List<Card>();

        public Deck()
        {
            foreach (var suit in new[] { "S", "H", "D", "C" })
            {
                for (var rank = 1; rank <= 13; rank++)
                {
                    cards.Add(new Card(rank, suit));
                }
            }
            // Each position, from the last one down, swaps with a random index from 0 to i,
            // because Range excludes its upper bound.
            for (var i = cards.Count - 1; i > 0; i--)
            {
                var j = UnityEngine.Random.Range(0, i + 1);
                var card = cards[i];
                cards[i] = cards[j];
                cards[j] = card;
            }
        }

        /// <summary>
        /// Takes the top card.
        /// </summary>
        public Card Deal()
        {
            // On an empty deck the index is -1, and the list throws.
            var card = cards[cards.Count - 1];
            cards.RemoveAt(cards.Count - 1);
            return card;
        }
    }
}
