/*
 * Runs a single-player blackjack table against a dealer. Chips build a stake, a deal gives two
 * cards to each side, and the player hits, stands, doubles or splits hand by hand before the
 * dealer draws and every hand is settled. GameStatus is the state that each click handler checks
 * first. It moves from INITIALIZING_GAME through PLAYER_PLACING_BET, WAITING_USER_ACTION and
 * DEALING_TO_DEALER to ROUND_FINISHED. Callbacks started with Invoke finish each action after a
 * delay, and GoToNextHand moves play across split hands and then into CalculateTheResult. After
 * settlement the balance is saved to Game and each hand is posted as a wager, with unparsed
 * replies queuing the batch for a resend started from OnDestroy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Linq;
using Assets.Scripts.Common_Scripts;
using Newtonsoft.Json;
using System;
using System.Text;

/// <summary>
/// The public Text, Image and GameObject fields are Unity-serialized references that Start and the
/// handlers use without null checks.
/// </summary>
public class GamePlay : MonoBehaviour {
    private Player player;
    private Dealer dealer;
    /// <summary>
    /// Coins staked this round across all hands. resetGame adds it back to totalBalance, so chips
    /// placed but never settled are refunded. CalculateTheResult zeroes it so that settled stakes
    /// are not refunded.
    /// </summary>
    private int totalBet;
    private Deck deckCard;
    /// <summary>
    /// Coins held outside the stake. Start loads it from Game.noOfCoinsLeft, and settlement writes
    /// it back there.
    /// </summary>
    private int totalBalance;
    /// <summary>
    /// Holds a BlackJackGameState constant.
    /// </summary>
    private int GameStatus;
    /// <summary>
    /// Opening stake recorded at the deal, before any double or split, and replayed by
    /// resetGame(true).
    /// </summary>
    private int PreviousTotalBet;
    /// <summary>
    /// Static, so queued wagers outlive this component. Entries leave it only when
    /// ProcessBulkWagerData gets a reply that parses.
    /// </summary>
    public static List<InsertWager> FailedWagerData = new List<InsertWager>();

    public Text txtBetInput;
    public Text txtResult;
    public Text txtBalance;
    public Image backgroundResult;

    public GameObject PnlDealer;
    public GameObject PnlPlayer;
    public GameObject pnlMain;
    public GameObject prefabCardText;
    public GameObject PnlTutorial;
    public GameObject PnlCoins;

    public GameObject btnDeal;
    public GameObject btnHit;
    public GameObject btnStand;
    public GameObject btnDouble;
    public GameObject btnSplit;
    public GameObject btnOk;
    public GameObject btnReset;

    /// <summary>
    /// Chip objects placed since the last ClearPanelbet, in order. OnBetClick reads the last one to
    /// position the next.
    /// </summary>
    private List<CoinBlackJack> CoinLists = new List<CoinBlackJack>();
    /// <summary>
    /// True only during the OnBetClick call made inside resetGame, so a replayed stake adds no chip
    /// object.
    /// </summary>
    private bool IsFromRebet;
        
    private Color32 baseColor = new Color32(0, 0, 0, 255);
    private Color32 blueColor = new Color32(41, 98, 255, 255);
    private Color32 GreenColor = new Color32(3, 151, 0, 180);
    private Color32 transparent = new Color32(0, 0, 0, 0);
    /// <summary>
    /// Endpoint for both the per-round post and the bulk resend.
    /// </summary>
    private string uri = Game.ApiBaseUrl + "api/WagerAPI/InsertWager";
    /// <summary>
    /// Default y positions for newly dealt cards. GetPositionY replaces them in Start according to
    /// screen height.
    /// </summary>
    private int PositionYPlayerCard = 150;
    private int positionYBankerCard = 360;

    /// <summary>
    /// resetGame runs before the balance is loaded. totalBet is still 0 at that point, so its
    /// refund adds nothing, and it creates the first Player, Deck and Dealer. The tutorial panel
    /// shows only while the InstructgameBlackJack preference reads 0, which is also its value when
    /// unset.
    /// </summary>
    void Start () {
        Game.LoadGameSettings();
        resetGame();
        totalBalance = Game.noOfCoinsLeft;
        txtBalance.text = totalBalance.ToString();        
        CoinLists = new List<CoinBlackJack>();
        if (PlayerPrefs.GetInt(PreferenceNames.InstructgameBlackJack, 0) == 0)
        {
            PnlTutorial.SetActive(true);
        } else
        {
            PnlTutorial.SetActive(false);
        }
        GetPositionY();
    }

    // Update is called once per frame
    void Update () {
        // Either edge of the Escape key loads the main menu. On Android the back button reports as
        // Escape.
        if (Input.GetKeyUp(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Escape))
        {
            GoToLobby();
        }
    }

    /// <summary>
    /// Picks card heights from the screen height in pixels. For example, a 480-pixel screen gets
    /// player 150 and dealer 330, and anything above 600 gets 200 and 500.
    /// </summary>
    private void GetPositionY() {
        var height = Screen.height;
        if (height <= 320)
        {
            PositionYPlayerCard = 100;
            positionYBankerCard = 220;
        } else if (height <= 480)
        {
            PositionYPlayerCard = 150;
            positionYBankerCard = 330;
        }
        else if (height <= 600)
        {
            PositionYPlayerCard = 190;
            positionYBankerCard = 420;
        } else
        {
            PositionYPlayerCard = 200;
            positionYBankerCard = 500;
        }
    }

    /// <summary>
    /// Starts a fresh round with a new deck and empty hands, refunds any unsettled stake and hides
    /// every action button. With isrebet true it replays PreviousTotalBet through OnBetClick, which
    /// takes the coins only if the balance covers them.
    /// </summary>
    private void resetGame(bool isrebet = false) {
        GameStatus = BlackJackGameState.INITIALIZING_GAME;
        player = new Player();
        deckCard = new Deck();
        dealer = new Dealer();
        // For example, a balance of 900 with 100 staked and no settlement becomes 1000. After
        // settlement totalBet is already 0.
        totalBalance = totalBalance + totalBet;
        totalBet = 0;
        ClearPanelResultText();
        txtBetInput.text = totalBet.ToString();
        txtBalance.text = totalBalance.ToString();
        btnDeal.SetActive(false);
        btnHit.SetActive(false);
        btnStand.SetActive(false);
        btnDouble.SetActive(false);
        btnSplit.SetActive(false);
        btnOk.SetActive(false);
        btnReset.SetActive(false);
        if (isrebet) {
            IsFromRebet = isrebet;
            // The rebet path leaves PnlCoins alone, so the last round's chips still show the
            // replayed stake and no new chip is drawn.
            OnBetClick(PreviousTotalBet);
            // A refused rebet must not leave the flag set for the next chip.
            IsFromRebet = false;
        }
    }
    /// <summary>
    /// Adds a chip of the given value to the stake. After a finished round it first starts a new
    /// one, clearing the cards but not the chips. Coins move only while initializing or placing a
    /// bet. For example, with a balance of 100, a chip of 25 leaves 75 and adds 25 to totalBet,
    /// while a chip of 150 shows a message and changes nothing.
    /// </summary>
    public void OnBetClick(int coins)
    {
        ClearPanelResultText();
        if (GameStatus == BlackJackGameState.ROUND_FINISHED) {
            resetGame();
            clearAllPanel();
        }           
        if (GameStatus == BlackJackGameState.INITIALIZING_GAME
                || GameStatus == BlackJackGameState.PLAYER_PLACING_BET)
        {           
            if ((totalBalance - coins) >= 0)
            {
                totalBalance = totalBalance - coins;
                totalBet = totalBet + coins;
                txtBetInput.text = totalBet.ToString();
                txtBalance.text = totalBalance.ToString();
                GameStatus = BlackJackGameState.PLAYER_PLACING_BET;
                btnDeal.SetActive(true);
                btnOk.SetActive(true);
                btnReset.SetActive(false);
                if (IsFromRebet)
                {
                    IsFromRebet = false;
                }
                else
                {                  
                    CoinBlackJack coin = new CoinBlackJack();
                    CoinBlackJack lastBetCoin =  CoinLists.Count > 0 ? CoinLists[CoinLists.Count - 1] : null;
                    // Chips are laid in rows of ten, each row 40 units lower than the one before.
                    // For example, the eleventh chip (count 10) goes to y -40. Within a row each
                    // chip sits 15 units right of the last one. The first chip, and the first chip
                    // of a new row (found when its y differs from the last chip's), starts at x
                    // 50.
                    int newLevelY = ((CoinLists.Count / 10) * -40);
                    int newLevelX = CoinLists.Count > 0 ? lastBetCoin.Xpos  + 15: 50;
                    if (lastBetCoin != null && lastBetCoin.Ypos != newLevelY)
                    {
                        newLevelX = 50;
                    }                    
                    coin.SetCardToDeck(this.PnlCoins, "Coins1", -200, newLevelX, newLevelY, 0, "cp" + coins);
                    CoinLists.Add(coin);
                }
            } else
            {
                SetPanelResultText("Coin anda tidak cukup.");
            }
        }
    }
    /// <summary>
    /// Deals from the fresh deck in the order player, player, dealer, dealer, and records the whole
    /// stake as the first hand's bet. The play buttons appear only when OnDealCallBack runs 2.5
    /// seconds later.
    /// </summary>
    public void OnDealClick() {
        ClearPanelResultText();
        if (GameStatus == BlackJackGameState.PLAYER_PLACING_BET) {
            var card1 = deckCard.Deal(); // player card 1
            var card2 = deckCard.Deal(); // player card 2
            var card3 = deckCard.Deal(); // banker card 1
            var card4 = deckCard.Deal(); // banker card 2
           
            //players deal card
            var hand = new Hand();
            hand.BetAmount = totalBet;
            hand.Add(card1);
            card1.Ypos = 400;
            card1.SetCardToDeck(this.PnlPlayer, string.Format("Player{0}Card1", player.currentHand), -50, PositionYPlayerCard);                   
            hand.Add(card2);
            card2.Ypos = 400;
            card2.SetCardToDeck(this.PnlPlayer, string.Format("Player{0}Card2", player.currentHand), -10, PositionYPlayerCard, false, 0.5f);
            player.hands.Add(hand);
            // currentHand is set here after the add, but a new Player already starts at 0, so the
            // card names above also use 0.
            player.currentHand = 0;
            hand.AddTextCardObject(this.PnlPlayer, prefabCardText, -80, 50);
            hand.SetColorImage(blueColor);

            //dealer deal card
            dealer.hand = new Hand();
            dealer.hand.Add(card3);
            card3.Ypos = 300;
            card3.SetCardToDeck(this.PnlDealer, "dealerCard1", -20, positionYBankerCard, false, 0.5f);
            dealer.hand.Add(card4);
            card4.Ypos = 300;
            card4.SetCardToDeck(this.PnlDealer, "dealerCard2", 20, positionYBankerCard, true, 1f);
            dealer.hand.AddTextCardObject(this.PnlDealer, prefabCardText, -90 , 0);

            GameStatus = BlackJackGameState.WAITING_USER_ACTION;
            // For example, a stake of 50 that is later doubled to 100 rebets 50.
            PreviousTotalBet = totalBet;
            btnDeal.SetActive(false);          
            Invoke("OnDealCallBack", 2.5F);
        }
    }

    /// <summary>
    /// Opens play on the first hand. A starting best value of 21 or more goes straight to
    /// GoToNextHand, which with one hand turns the dealer's card and settles.
    /// </summary>
    private void OnDealCallBack() {
        //Enable the next button for player
        btnHit.SetActive(true);
        btnStand.SetActive(true);
        btnDouble.SetActive(true);
        CheckCurrentCanSplit();
        if (player.hands[player.currentHand].GetBestValue() >= 21) {
            GoToNextHand();
        }
    }

    /// <summary>
    /// Adds one card to the current hand. DEALING_TO_DEALER is accepted because OnHitCallBack sets
    /// it while the last hand is still being hit. GoToNextHand also calls this directly to deal a
    /// split hand its second card.
    /// </summary>
    public void OnHitClick() {
        ClearPanelResultText();
        if (GameStatus == BlackJackGameState.WAITING_USER_ACTION || GameStatus == BlackJackGameState.DEALING_TO_DEALER) {
            var newCard = deckCard.Deal();
            var hand = player.hands[player.currentHand];
            // The new card goes 40 units right of the hand's current last card.
            var lastCard = hand[hand.Count - 1];
            player.hands[player.currentHand].Add(newCard);
            newCard.Ypos = 400;
            newCard.SetCardToDeck(this.PnlPlayer, string.Format("Player{0}Card", player.currentHand), lastCard.Xpos + 40, PositionYPlayerCard);
            // The actions wait for the callback, so a second tap cannot play the hand twice.
            btnHit.SetActive(false);
            btnStand.SetActive(false);
            btnDouble.SetActive(false);
            btnSplit.SetActive(false);
            Invoke("OnHitCallBack", 0.5F);
        }
    }

    /// <summary>
    /// Recomputes the hand's total once the card is placed. Hit and Stand return, but Double and
    /// Split stay off after any hit. A best value of 21 or more ends this hand without a stand.
    /// </summary>
    private void OnHitCallBack()
    {               
        var hand = player.hands[player.currentHand];       
        hand.UpdateCardValue();

        // On the last hand the state becomes DEALING_TO_DEALER, which OnHitClick and OnStandClick
        // still accept, so the player can keep hitting.
        if (player.currentHand == (player.hands.Count - 1))
        {
            GameStatus = BlackJackGameState.DEALING_TO_DEALER;
        }
        btnDeal.SetActive(false);
        btnHit.SetActive(true);
        btnStand.SetActive(true);
        btnDouble.SetActive(false);
        btnSplit.SetActive(false);
        if (player.hands[player.currentHand].GetBestValue() >= 21)
        { 
            GoToNextHand();
        }
    }
   
    /// <summary>
    /// Doubles the stake, draws exactly one card and ends the hand. It is allowed only before any
    /// split and when the balance is at least twice the stake. For example, a stake of 50 with a
    /// balance of 100 becomes a stake of 100 with a balance of 50. The card is placed before it is
    /// added, so its x comes from the previous last card.
    /// </summary>
    public void OnDoubleDownClick() {
        ClearPanelResultText();
        if (this.GameStatus == BlackJackGameState.WAITING_USER_ACTION 
            && this.player.hands.Count == 1
            && this.totalBalance >= (2 * this.totalBet))
        {
            var newCard = this.deckCard.Deal();
            var hand = this.player.hands[this.player.currentHand];
            var currentBet = this.totalBet;
            this.totalBet = this.totalBet + currentBet;
            this.totalBalance = this.totalBalance - currentBet;
            hand.BetAmount = this.totalBet;
            this.txtBetInput.text = this.totalBet.ToString();
            this.txtBalance.text = this.totalBalance.ToString();
            var lastCard = hand[hand.Count - 1];
            newCard.Ypos = 400;
            newCard.SetCardToDeck(this.PnlPlayer, string.Format("Player{0}Card", player.currentHand), lastCard.Xpos + 40, PositionYPlayerCard);          
            hand.Add(newCard);
            btnHit.SetActive(false);
            btnStand.SetActive(false);
            btnDouble.SetActive(false);
            btnSplit.SetActive(false);
            Invoke("OnDoubleDownCallBack", 1F);
        }
    }

    /// <summary>
    /// There is only one hand here, so GoToNextHand goes straight to the dealer's reveal and
    /// settlement.
    /// </summary>
    private void OnDoubleDownCallBack() {    
        var hand = player.hands[player.currentHand];       
        hand.UpdateCardValue();
        GameStatus = BlackJackGameState.DEALING_TO_DEALER;
        GoToNextHand();
    }
    /// <summary>
    /// Moves to the next split hand or, on the last hand, to the dealer and settlement.
    /// </summary>
    public void OnStandClick() {
        ClearPanelResultText();
        if (GameStatus == BlackJackGameState.DEALING_TO_DEALER || GameStatus == BlackJackGameState.WAITING_USER_ACTION) {
            GoToNextHand();
        }
    }

    /// <summary>
    /// Rebet works only after a finished round. It clears the cards but keeps the chips and replays
    /// the opening stake.
    /// </summary>
    public void onresetCLick() {
        if (GameStatus == BlackJackGameState.ROUND_FINISHED)
        {
            resetGame(true);
            clearAllPanel();
        }
    }

    /// <summary>
    /// Clears the table, chips included. A stake placed but not dealt returns to the balance
    /// through resetGame.
    /// </summary>
    public void onOkCLick()
    {
        if (GameStatus == BlackJackGameState.ROUND_FINISHED
            || GameStatus == BlackJackGameState.INITIALIZING_GAME
            || GameStatus == BlackJackGameState.PLAYER_PLACING_BET)
        {
            resetGame();
            clearAllPanel();
            ClearPanelbet();
        }
    }

    /// <summary>
    /// Moves the current hand's last card into a new hand with an equal stake charged to the
    /// balance. For example, a stake of 50 with a balance of 200 gives two hands of 50, a totalBet
    /// of 100 and a balance of 150. The first hand keeps its own BetAmount.
    /// </summary>
    public void onSplitClick() {
        if (GameStatus == BlackJackGameState.WAITING_USER_ACTION && totalBalance >= totalBet)
        {
            var secondHand = new Hand();
            var lastPos = player.hands[player.currentHand].Count - 1;
            secondHand.Add(player.hands[player.currentHand][lastPos]);
            secondHand.BetAmount = totalBet;
            totalBalance = totalBalance - totalBet;
            totalBet = totalBet + totalBet;
            player.hands[player.currentHand].RemoveAt(lastPos);
            txtBalance.text = totalBalance.ToString();
            txtBetInput.text = totalBet.ToString();
            player.hands.Add(secondHand);
            secondHand.AddTextCardObject(PnlPlayer, prefabCardText, -100, 0);
            // Re-lays every hand in a grid with two hands per row, 320 units apart starting at x
            // -270. Each row sits 100 units lower starting at y 50, cards are 30 apart, and each
            // value text sits 30 left of its hand's first card.
            var xPos = -270;
            var yPos = 50;
            var counter = 0;
            foreach (var hand in player.hands) {
                var tempXpos = xPos;
                foreach(var card in hand)
                {
                    card.MoveCardToDeck(tempXpos, yPos);
                    tempXpos = tempXpos + 30;
                }
                hand.UpdateCardValue();
                hand.MoveTextCard(hand[0].Xpos - 30, hand[0].Ypos);
                counter++;
                xPos = xPos + 320;
                if ((counter % 2) == 0)
                {
                    xPos = -270;
                    yPos = yPos - 100;
                }
            }
            // The hand being played gets one card to replace the card it gave up. The second hand
            // keeps a single card until play reaches it in GoToNextHand.
            var newCard = deckCard.Deal();
            var usercurrentHand = player.hands[player.currentHand];
            var lastCard = usercurrentHand[usercurrentHand.Count-1];
            usercurrentHand.Add(newCard);
            newCard.Ypos = 400;
            newCard.SetCardToDeck(this.PnlPlayer, string.Format("Player{0}Card", player.currentHand), lastCard.Xpos + 40, PositionYPlayerCard);
            usercurrentHand.UpdateCardValue();
            btnDouble.SetActive(false);
            btnSplit.SetActive(false);
        }
    }

    /// <summary>
    /// Turns every dealer card still marked IsConcealed. It is called only just before settlement.
    /// </summary>
    private void RevealHiddenCard() {
        var concealedCards = dealer.hand.Where(x => x.IsConcealed).ToList();
        foreach(var card in concealedCards)
        {
            card.ShowConcealCard();
        }
    }

    /// <summary>
    /// On the last hand the round goes to the reveal and settlement. Otherwise the finished hand
    /// loses its highlight and the next hand is highlighted.
    /// </summary>
    private void GoToNextHand() {
        if (player.currentHand == (player.hands.Count - 1)) {
            RevealHiddenCard();
            CalculateTheResult();
        } else {
            player.hands[player.currentHand].SetColorImage(baseColor);
            player.currentHand = player.currentHand + 1;
            player.hands[player.currentHand].SetColorImage(blueColor);
            // The split hand that play reaches is dealt its second card.
            OnHitClick();
        }
    }

    /// <summary>
    /// If every hand busted, the round ends at once with no dealer draw, since the stakes already
    /// left totalBalance. Otherwise the dealer draws while under 17 and some live hand still beats
    /// the dealer's total. For example, a live 18 against a dealer 16 makes the dealer draw, but a
    /// live 15 against 16 does not. Each draw adds half a second to the settlement delay.
    /// </summary>
    private void CalculateTheResult()
    {
        var allHandIsBusted = player.AllHandIsBusted();        
        ClearPanelResultText();
        if (allHandIsBusted)
        {
            dealer.hand.UpdateCardValue();
            SetPanelResultText("Anda Kalah !!");
            GameStatus = BlackJackGameState.ROUND_FINISHED;
            Game.noOfCoinsLeft = totalBalance;
            Game.SaveGameSettings();
            SendWagerData();
        }
        else
        {
            // Only hands at 21 or under decide whether the dealer must draw.
            List<int> usersValidHand = player.hands.Where(x => x.GetBestValue() <= 21).Select(x =>  x.GetBestValue()).ToList();
            int counter = 1;
            while (dealer.hand.GetBestValue() < 17 && usersValidHand.Any(x => x > dealer.hand.GetBestValue()))
            {
                var newCard = deckCard.Deal();
                var lastCard = dealer.hand[dealer.hand.Count - 1];
                dealer.hand.Add(newCard);
                newCard.Ypos = 200;
                newCard.SetCardToDeck(this.PnlDealer, "dealerCard3", lastCard.Xpos + 40, positionYBankerCard, false, 0.3F);
                counter++;
            }
            Invoke("OnCalculateCallBack", 0.5f * counter);
        }
        // Zeroed so that the next resetGame refunds nothing. The stakes live on in each hand's
        // BetAmount for payout.
        totalBet = 0;
        txtBetInput.text = totalBet.ToString();
        btnDeal.SetActive(false);
        btnHit.SetActive(false);
        btnStand.SetActive(false);
        btnDouble.SetActive(false);
        btnSplit.SetActive(false);
        btnOk.SetActive(true);
        btnReset.SetActive(true);
        // The round is finished only once OnCalculateCallBack has paid it, so Ok, Rebet and the
        // chips wait for that.
        GameStatus = allHandIsBusted ? BlackJackGameState.ROUND_FINISHED : BlackJackGameState.DEALING_TO_DEALER;
        // Counts rounds and saves the count under the key SpinNo.
        Game.SpinNo = Game.SpinNo + 1;
        PlayerPrefs.SetInt("SpinNo", Game.SpinNo);
    }

    /// <summary>
    /// Settles each hand against the final dealer total and writes one line per hand, numbered when
    /// there are several. A win pays twice the hand's stake, so a stake of 50 adds 100 to the
    /// balance. A tie returns the stake and is recorded as pending, and a loss pays nothing. A
    /// busted hand loses even when the dealer also busts, because that case is checked first.
    /// </summary>
    private void OnCalculateCallBack() {    
        dealer.hand.UpdateCardValue();
        var resultText = String.Empty;
        int counter = 1;
        var allHandCount = player.hands.Count;
        foreach (var hand in player.hands) {
            hand.UpdateCardValue();
            if (allHandCount > 1)
            {
                resultText = resultText + "kartu " + counter.ToString() + " ";
            }
            if (hand.GetBestValue() > 21) {
                hand.status = WagerStatus.lose;
                hand.WinAmount = 0;              
                resultText = resultText + "Bankir Menang!";

            } else if (dealer.hand.GetBestValue() > 21) {
                hand.WinAmount = 2 * hand.BetAmount;
                hand.status = WagerStatus.win;
                if (hand.GetBestValue() == 21) {
                    resultText = resultText + string.Format("Anda Menang {0} coins !! BlackJack!", hand.WinAmount );
                } else {
                    resultText = resultText + "Anda Menang " + hand.WinAmount.ToString() + " coin";
                }
               
                totalBalance += hand.WinAmount;
            } else if (hand.GetBestValue() > dealer.hand.GetBestValue()) {
                hand.WinAmount = 2 * hand.BetAmount;
                hand.status = WagerStatus.win;
                if (hand.GetBestValue() == 21) {
                    resultText = resultText + string.Format("Anda Menang {0} coins !! BlackJack!", hand.WinAmount);
                } else {
                    resultText = resultText + "Anda Menang " + hand.WinAmount.ToString() + " coins";
                }
                totalBalance += hand.WinAmount;
            } else if (hand.GetBestValue() == dealer.hand.GetBestValue()) {
                totalBalance = totalBalance + hand.BetAmount;
                hand.status = WagerStatus.pending;
                hand.WinAmount = 0;
                resultText = resultText + "Permainan Seri.";
            } else if (hand.GetBestValue() < dealer.hand.GetBestValue()) {
                hand.WinAmount = 0;
                hand.status = WagerStatus.lose;
                if (dealer.hand.GetBestValue() == 21) {
                    resultText = resultText + "Bankir Menang!! Blackjack!";
                } else {
                    resultText = resultText + "Bankir Menang!";
                }
            } else {
                hand.WinAmount = 0;
                hand.status = WagerStatus.lose;
            }
            resultText = resultText + System.Environment.NewLine;
            counter++;
        }
        // Every hand adds at least a newline to resultText and this path always has a hand, so the
        // round is marked finished here.
        if (!string.IsNullOrEmpty(resultText))
        {
            SetPanelResultText(resultText);
            GameStatus = BlackJackGameState.ROUND_FINISHED;
        }
        txtBalance.text = totalBalance.ToString();
        // Saved before SendWagerData, which reports Game.noOfCoinsLeft with each wager.
        Game.noOfCoinsLeft = totalBalance;
        Game.SaveGameSettings();
        SendWagerData();
    }

    /// <summary>
    /// Destroys every child of the dealer and player panels. Chips on PnlCoins stay until
    /// ClearPanelbet runs.
    /// </summary>
    private void  clearAllPanel(){
        var childBanker = this.PnlDealer.transform.childCount;
        for (var i = childBanker - 1; i >= 0; i--)
        {
            GameObject.Destroy(this.PnlDealer.transform.GetChild(i).gameObject);
        }
        this.clearAllPlayerCard();
    }
    /// <summary>
    /// Empties the chip list as well, so the next chip starts again at x 50 on the first row.
    /// </summary>
    private void ClearPanelbet() {
        CoinLists = new List<CoinBlackJack>();
        var child = this.PnlCoins.transform.childCount;
        for (var i = child - 1; i >= 0; i--)
        {
            GameObject.Destroy(this.PnlCoins.transform.GetChild(i).gameObject);
        }
    }

    private void clearAllPlayerCard()
    {       
        var childPlayer = this.PnlPlayer.transform.childCount;
        for (var i = childPlayer - 1; i >= 0; i--)
        {
            GameObject.Destroy(this.PnlPlayer.transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Hides the result banner by making its background transparent.
    /// </summary>
    private void ClearPanelResultText() {
        backgroundResult.color = transparent;
        txtResult.text = string.Empty;
    }
    private void SetPanelResultText(string message)
    {
        backgroundResult.color = GreenColor;
        txtResult.text = message;
    }

    /// <summary>
    /// Enables Split only for a two-card hand whose cards have equal getValue, for example two
    /// eights.
    /// </summary>
    private bool CheckCurrentCanSplit() {
        btnSplit.SetActive(false);
        var hand = player.hands[player.currentHand];
        if (hand.Count == 2 && hand[0].getValue() == hand[1].getValue())
        {
            btnSplit.SetActive(true);
            return true;
        }
        return false;
    }
    public void GoToLobby() {
        SceneManager.LoadScene(SceneNames.MainMenu);
    }

    public void SendWagerData() {
        StartCoroutine(ProcessSendWagerDataResponses());
    }

    private IEnumerator ProcessSendWagerDataResponses() {
       // One wager is posted per hand, with the balance after settlement. If the reply does not
       // parse into a Member, such as an error page, the batch is queued in FailedWagerData.
       var wagerData = new List<InsertWager>();
        foreach (var item in player.hands)
        {
            // Each hand gets a new Guid, which the bulk resend keeps so that queued entries can be
            // matched and removed. Every entry carries the same balance after settlement.
            wagerData.Add(new InsertWager()
            {
                Id = Guid.NewGuid(),
                BetAmount = item.BetAmount,
                BetTime = DateTime.Now,
                GameId = "BlackJack",
                MemberId = Game.memberId,
                MemberName = Game.MemberName,
                NoOfCoins = Game.noOfCoinsLeft,
                NoOfTicket = Game.noOfTicketLeft,
                WinAmount = item.WinAmount,
                TicketAmount = 0
            });
        }
        // Json.NET writes the list as a JSON array, sent as a UTF-8 body.
        var jsonData = JsonConvert.SerializeObject(wagerData);
        byte[] formData = Encoding.UTF8.GetBytes(jsonData);
        var postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "application/json");
        // The request is yielded until it completes, and then its text is read.
        var data = WWWWithUSerKey.WebRequestWithUserKey(uri, formData, postHeader);
        yield return data;
        if (ReadMember(data.text) == null)
        {
            FailedWagerData.AddRange(wagerData);
        }
    }

    /// <summary>
    /// Leaving the scene with wagers still queued starts a bulk resend from this component.
    /// </summary>
    void OnDestroy() {
        if (FailedWagerData.Count > 0) {
            SendBulkWagerData();
        }
    }

    public void SendBulkWagerData() {
        StartCoroutine(ProcessBulkWagerData());
    }

    /// <summary>
    /// Rebuilds the queued wagers, keeping their Id, stake, time and winnings but using the current
    /// coin and ticket counts. This path encodes with MiniJSON.
    /// </summary>
    private IEnumerator ProcessBulkWagerData() {
        var wagerData = new List<InsertWager>();
        foreach (var item in FailedWagerData)
        {
            wagerData.Add(new InsertWager()
            {
                Id = item.Id,
                BetAmount = item.BetAmount,
                BetTime = item.BetTime,
                GameId = item.GameId,
                MemberId = item.MemberId,
                MemberName = item.MemberName,
                NoOfCoins = Game.noOfCoinsLeft,
                NoOfTicket = Game.noOfTicketLeft,
                WinAmount = item.WinAmount
            });
        }
        var jsonData = MiniJSON.JsonEncode(wagerData);
        byte[] formData = Encoding.UTF8.GetBytes(jsonData);
        var postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "application/json");
        var data = WWWWithUSerKey.WebRequestWithUserKey(uri, formData, postHeader);
        yield return data;
        // Once the server has taken the batch, its wagers leave the queue.
        if (ReadMember(data.text) != null)
        {
            // Removal matches on Id against this batch only, so wagers queued while the post was
            // in flight stay queued.
            FailedWagerData.RemoveAll(x => wagerData.Any(y => y.Id == x.Id));
        }
    }

    /// <summary>
    /// Returns null when Json.NET cannot parse the text as a Member, and both callers treat that as
    /// a failed post.
    /// </summary>
    private static Member ReadMember(string text) {
        try {
            return JsonConvert.DeserializeObject<Member>(text);
        } catch (JsonException) {
            return null;
        }
    }

    private void AddImageCoins()
    {
        
    }

    private void RemoveImageCoins() {
        
    }
}
