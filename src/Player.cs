/*
 * Tracks the player's hands, split hands included, and the index of the hand in play. A hand
 * counts as busted once its best value passes 21.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Common_Scripts;
 
public class Player {
    public List<Hand> hands;
    public int currentHand;

    public Player() {
        hands = new List<Hand>();
        currentHand = 0;
    }

    public bool IsCurrentHandBlackJack() {
        return hands[currentHand].GetBestValue() == 21;
    }

    public bool AllHandIsBusted() {
        return !hands.Any(x => x.GetBestValue() <= 21);
    }

}
