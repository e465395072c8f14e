/*
 * Plays whole rounds on the table scene and checks balances, result texts, card panels, saved
 * preferences and the wager posts a local listener receives. The constructor resets preferences,
 * the failed-wager queue, the API base URL and the screen height before each test. Parallel runs
 * are off for the assembly, since these values are static and shared. Open reseeds Unity's random
 * generator before loading, so a seed fixes the hands. Play follows each command with three
 * seconds of run time, so animations and callbacks finish.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Assets.Scripts.Common_Scripts;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The table's jobs, through the BlackJack scene as the example builds it; the seeds pick the hands.</summary>
public class TableTests
{
    /// <summary>
    /// Used both as the game's API base URL and as the HttpListener prefix, so wager posts reach
    /// Receive.
    /// </summary>
    const string Listener = "http://localhost:5199/";

    public TableTests()
    {
        PlayerPrefs.DeleteAll();
        GamePlay.FailedWagerData.Clear();
        Game.ApiBaseUrl = Listener;
        Screen.height = 600;
        Engine.sceneLoader = Scenes.Load;
    }

    internal static GamePlay Open(int seed = 0)
    {
        // Seeded before the load, so the hands dealt depend only on the seed.
        UnityEngine.Random.InitState(seed);
        SceneManager.LoadScene(Scenes.BlackJack);
        Scenes.Run(0.05f);
        return Scenes.Table;
    }

    internal static void Play(params string[] commands)
    {
        foreach (var command in commands)
        {
            Scenes.Command(command);
            // Three seconds is more than the 2.6 the deal test needs before the action buttons
            // show.
            Scenes.Run(3);
        }
    }

    /// <summary>Answers one post at the listener's address with the reply and returns its body.</summary>
    static Task<string> Receive(string reply = "{\"id\":\"\"}")
    {
        // Started before the round is played, so it is already listening when the post goes out.
        // GetContext blocks on a pool thread until one request arrives, and the listener closes
        // after that single reply.
        var listener = new HttpListener();
        listener.Prefixes.Add(Listener);
        listener.Start();
        return Task.Run(() =>
        {
            var context = listener.GetContext();
            var body = new StreamReader(context.Request.InputStream).ReadToEnd();
            context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply));
            context.Response.Close();
            listener.Close();
            return body;
        });
    }

    /// <summary>
    /// Joins the children's sprite names with spaces. A child with no Image or sprite adds an empty
    /// entry.
    /// </summary>
    static string Cards(GameObject panel)
    {
        var names = new StringBuilder();
        for (var i = 0; i < panel.transform.childCount; i++)
            names.Append(panel.transform.GetChild(i).GetComponent<UnityEngine.UI.Image>()?.sprite?.name + " ");
        return names.ToString().Trim();
    }

    [Fact]
    public void StartShowsSavedCoinsTutorialByFlagAndRowsByScreenHeight()
    {
        var table = Open();
        Assert.Equal("1000", table.txtBalance.text);
        Assert.True(table.PnlTutorial.activeSelf);

        // With 500 saved and the tour flag set, a bet of 100 leaves 400 and the tutorial panel
        // stays hidden.
        PlayerPrefs.SetInt("noOfCoinsLeft", 500);
        PlayerPrefs.SetInt(PreferenceNames.InstructgameBlackJack, 1);
        Screen.height = 320;
        table = Open();
        Play("bet 100", "deal");
        Assert.Equal("400", table.txtBalance.text);
        Assert.False(table.PnlTutorial.activeSelf);
        Assert.Equal(100, table.PnlPlayer.transform.GetChild(0).position.y);
        Assert.Equal(220, table.PnlDealer.transform.GetChild(0).position.y);
    }

    [Fact]
    public void BetMovesCoinsToTheStakeAndRefusesMoreThanTheBalance()
    {
        var table = Open();
        // The stake is 100 + 50 = 150 and the balance 1000 − 150 = 850, with one chip sprite for
        // each bet.
        Play("bet 100", "bet 50");
        Assert.Equal("150", table.txtBetInput.text);
        Assert.Equal("850", table.txtBalance.text);
        Assert.Equal("cp100 cp50", Cards(table.PnlCoins));

        // 1000 is more than the 850 left, so the bet is refused and stake and balance stay
        // unchanged.
        Play("bet 1000");
        Assert.Equal("Coin anda tidak cukup.", table.txtResult.text);
        Assert.Equal("150", table.txtBetInput.text);
        Assert.Equal("850", table.txtBalance.text);
    }

    [Fact]
    public void DealHidesTheDealersSecondCardAndShowsActionsAfterTheAnimation()
    {
        var table = Open(12);
        Play("bet 100");
        Scenes.Command("deal");
        // At 2.4 seconds the actions are still hidden; by 2.6 they show.
        Scenes.Run(2.4f);
        Assert.False(table.btnHit.activeSelf);
        Scenes.Run(0.2f);
        Assert.True(table.btnHit.activeSelf && table.btnStand.activeSelf && table.btnDouble.activeSelf);
        Assert.False(table.btnSplit.activeSelf);
        // Child 2 of the panel holds the value text: king and five give 15.
        Assert.Equal("Cards/KC Cards/5H 15", Cards(table.PnlPlayer) + " " + table.PnlPlayer.transform.GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Contains("Cards/Back", Cards(table.PnlDealer));
        Assert.Equal("8", table.PnlDealer.transform.GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void StartingTwentyOneSettlesAtOnce()
    {
        var table = Open(22);
        Play("bet 100", "deal");
        // With seed 22 the deal makes twenty-one: 1000 − 100 stake + 200 paid = 1100.
        Assert.Equal("Anda Menang 200 coins !! BlackJack!", table.txtResult.text.Trim());
        Assert.Equal("1100", table.txtBalance.text);
    }

    [Fact]
    public void HitThenStandRevealsDealerDrawsAndPaysTheWin()
    {
        var table = Open(12);
        Play("bet 100", "deal", "hit", "stand");
        Assert.DoesNotContain("Cards/Back", Cards(table.PnlDealer));
        Assert.Equal(4, table.PnlDealer.transform.childCount);
        // 1000 − 100 + 200 = 1100, which is also saved, and the round counter goes to 1.
        Assert.Equal("Anda Menang 200 coins", table.txtResult.text.Trim());
        Assert.Equal("1100", table.txtBalance.text);
        Assert.Equal(1100, PlayerPrefs.GetInt("noOfCoinsLeft"));
        Assert.Equal(1, PlayerPrefs.GetInt("SpinNo"));
    }

    /// <summary>
    /// Seed 1 busts and loses the stake (900). Seed 32 pushes and returns it (1000). Seed 50 loses
    /// to the dealer (900).
    /// </summary>
    [Theory]
    [InlineData(1, "hit", "Anda Kalah !!", "900")]
    [InlineData(32, "stand", "Permainan Seri.", "1000")]
    [InlineData(50, "stand", "Bankir Menang!", "900")]
    public void BustPushAndLossSettle(int seed, string action, string message, string balance)
    {
        var table = Open(seed);
        Play("bet 100", "deal", action);
        Assert.Equal(message, table.txtResult.text.Trim());
        Assert.Equal(balance, table.txtBalance.text);
    }

    [Fact]
    public void TapsWhileACallbackIsPendingNeitherSettleTwiceNorCutTheSettlementShort()
    {
        var table = Open(1);
        Play("bet 100", "deal");
        // Both commands are sent with no run time between them, yet one loss and SpinNo 1 show
        // that the round settles only once.
        Scenes.Command("hit");
        Scenes.Command("stand");
        Scenes.Run(3);
        Assert.Equal("Anda Kalah !!", table.txtResult.text.Trim());
        Assert.Equal(1, Game.SpinNo);

        table = Open(12);
        Play("bet 100", "deal", "hit");
        // Commands sent while the stand is pending still let the win settle in full.
        foreach (var command in new[] { "stand", "ok", "rebet", "bet 50" })
            Scenes.Command(command);
        Scenes.Run(3);
        Assert.Equal("Anda Menang 200 coins", table.txtResult.text.Trim());
        // 900 saved after the lost round, less the stake of 100, plus the win of 200.
        Assert.Equal("1000", table.txtBalance.text);
    }

    [Fact]
    public void DoubleDoublesTheStakeTakesOneCardAndSettles()
    {
        var table = Open(6);
        Play("bet 100", "deal");
        Scenes.Command("double");
        // The second 100 moves at once, before any run time: stake 200, balance 800.
        Assert.Equal("200", table.txtBetInput.text);
        Assert.Equal("800", table.txtBalance.text);
        Scenes.Run(3);
        // Minus one for the value child, leaving three cards: two dealt and one for the double.
        Assert.Equal(3, table.PnlPlayer.transform.childCount - 1);
        Assert.Equal("Anda Menang 400 coin", table.txtResult.text.Trim());
        Assert.Equal("1200", table.txtBalance.text);
    }

    /// <summary>
    /// Seed 8 deals a hand that can be split; one stand is played for each hand.
    /// </summary>
    internal static GamePlay PlaySplitRound()
    {
        var table = Open(8);
        Play("bet 100", "deal", "split", "stand", "stand");
        return table;
    }

    [Fact]
    public void SplitPlaysTwoHandsInTurnAndSettlesEachOnItsLine()
    {
        var table = PlaySplitRound();
        Assert.Equal("kartu 1 Anda Menang 200 coin" + System.Environment.NewLine + "kartu 2 Anda Menang 200 coin", table.txtResult.text.Trim());
        // Two stakes of 100, each paid 200: 1000 − 200 + 400 = 1200.
        Assert.Equal("1200", table.txtBalance.text);
    }

    [Fact]
    public void RebetPlacesTheSameStakeAndOkGivesTheStakeBack()
    {
        var table = Open(50);
        // The rebet takes 100 from the 900 left after the loss and clears the dealer's panel; ok
        // returns it and removes the chips.
        Play("bet 100", "deal", "stand", "rebet");
        Assert.Equal("100", table.txtBetInput.text);
        Assert.Equal("800", table.txtBalance.text);
        Assert.Equal(0, table.PnlDealer.transform.childCount);

        Play("ok");
        Assert.Equal("0", table.txtBetInput.text);
        Assert.Equal("900", table.txtBalance.text);
        Assert.Equal(0, table.PnlCoins.transform.childCount);
    }

    [Fact]
    public void EscapeGoesToTheLobby()
    {
        Open();
        Play("esc");
        Assert.Null(Scenes.Table);
        Assert.Contains("infoText: Selamat datang!", Engine.Render());
    }

    [Fact]
    public async Task EachHandsWagerReachesTheServerWithTheBalanceAfterSettlement()
    {
        // The listener starts before the round. Each split hand posts its own wager, and both
        // carry 1200, the balance after both hands settle.
        var body = Receive();
        PlaySplitRound();
        var wagers = JArray.Parse(await body);
        Assert.Equal(2, wagers.Count);
        foreach (var wager in wagers)
        {
            Assert.Equal("BlackJack", (string)wager["GameId"]);
            Assert.Equal(100, (int)wager["BetAmount"]);
            Assert.Equal(200, (int)wager["WinAmount"]);
            Assert.Equal(1200, (int)wager["NoOfCoins"]);
        }
        Assert.Empty(GamePlay.FailedWagerData);
    }

    [Fact]
    public async Task WithNoServerTheBatchIsQueuedAndPostedWhenTheTableIsLeft()
    {
        Open(50);
        // With no listener the post fails and its batch is queued once; Engine.Clear then posts
        // the queue.
        Play("bet 100", "deal", "stand");
        Assert.Single(GamePlay.FailedWagerData);

        var body = Receive();
        Engine.Clear();
        Assert.Equal(100, (int)JArray.Parse(await body)[0]["BetAmount"]);
    }

    [Fact]
    public async Task AnErrorPageQueuesTheBatchAndAConfirmedResendTakesItOut()
    {
        var table = Open(50);
        // An error page counts as a failure, so the batch is queued. The resend's reply then takes
        // it out after a short run.
        var reply = Receive("<html>Server Error</html>");
        Play("bet 100", "deal", "stand");
        await reply;
        Assert.Single(GamePlay.FailedWagerData);

        var body = Receive();
        table.SendBulkWagerData();
        await body;
        Scenes.Run(0.05f);
        Assert.Empty(GamePlay.FailedWagerData);
    }

    [Fact]
    public void CoinsAndRoundCounterAreReadBackOnTheNextStart()
    {
        Open(50);
        Play("bet 100", "deal", "stand");
        // Zeroed, so the next Open can only show 900 and round 1 by reading them back from
        // preferences.
        Game.noOfCoinsLeft = 0;
        Game.SpinNo = 0;
        var table = Open();
        Assert.Equal("900", table.txtBalance.text);
        Assert.Equal(1, Game.SpinNo);
    }
}
