/*
 * Tests the hand, player and deck rules directly, without loading a scene. It covers ace counting,
 * busted and twenty-one checks across two hands, and a deck's 52 deals.
 */
using System.Linq;
using Assets.Scripts.Common_Scripts;
using Xunit;

/// <summary>The rules that the round's classes carry.</summary>
public class RulesTests
{
    /// <summary>
    /// Builds a hand of spades only, so rank alone decides its value.
    /// </summary>
    static Hand Cards(params int[] ranks)
    {
        var hand = new Hand();
        hand.AddRange(ranks.Select(rank => new Card(rank, "S")));
        return hand;
    }

    /// <summary>
    /// Example: 1, 6, 10 counts the ace as one, since eleven would give 27; 1, 1, 9 counts one ace
    /// as eleven for 21; 10, 12, 2 has no ace and stays at 22.
    /// </summary>
    [Theory]
    [InlineData(new[] { 1, 13 }, 21)]
    [InlineData(new[] { 1, 6, 10 }, 17)]
    [InlineData(new[] { 1, 1, 9 }, 21)]
    [InlineData(new[] { 10, 12, 2 }, 22)]
    public void BestValueCountsOneAceAsElevenWhereItStaysAtTwentyOneOrBelow(int[] ranks, int value)
    {
        Assert.Equal(value, Cards(ranks).GetBestValue());
    }

    [Fact]
    public void PlayerKnowsBustedHandsAndTwentyOne()
    {
        var player = new Player();
        player.hands.Add(Cards(10, 12, 5));
        Assert.True(player.AllHandIsBusted());
        player.hands.Add(Cards(1, 11));
        Assert.False(player.AllHandIsBusted());
        // currentHand starts at 0, the busted hand, so only moving it to the ace-jack hand makes
        // this true.
        Assert.False(player.IsCurrentHandBlackJack());
        player.currentHand = 1;
        Assert.True(player.IsCurrentHandBlackJack());
    }

    [Fact]
    public void DeckDealsFiftyTwoDifferentCards()
    {
        var deck = new Deck();
        // Keyed by rank plus suit, so any repeat in 52 deals lowers the distinct count.
        var cards = Enumerable.Range(0, 52).Select(i => deck.Deal()).Select(card => card.Rank + card.Suit).ToList();
        Assert.Equal(52, cards.Distinct().Count());
    }
}
