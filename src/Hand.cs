using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Common_Scripts
{
    /// <summary>
    /// One hand's cards, its stake and outcome, and its card value popup.
    /// </summary>
    public class Hand : List<Card>
    {
        public int BetAmount;
        public int WinAmount;
        public WagerStatus status;
        private TextValueCardPopup textCard;

        public int GetBestValue()
        {
            return BestValue(this);
        }

        /// <summary>
        /// The sum of getValue, with one ace counted as 11 where the sum stays at 21 or below.
        /// </summary>
        private static int BestValue(IEnumerable<Card> cards)
        {
            var sum = cards.Sum(x => x.getValue());
            return cards.Any(x => x.getValue() == 1) && sum + 10 <= 21 ? sum + 10 : sum;
        }

        public void AddTextCardObject(GameObject panel, GameObject prefab, int x, int y)
        {
            textCard = GameObject.Instantiate(prefab, panel.transform).GetComponent<TextValueCardPopup>();
            MoveTextCard(x, y);
            UpdateCardValue();
        }

        /// <summary>
        /// Shows the value of the cards that are face up, so a hidden card is not given away.
        /// </summary>
        public void UpdateCardValue()
        {
            textCard.TextCardValue.text = BestValue(this.Where(x => !x.IsConcealed)).ToString();
        }

        public void SetColorImage(Color32 color)
        {
            textCard.ImgBackground.color = color;
        }

        public void MoveTextCard(int x, int y)
        {
            textCard.transform.position = new Vector3(x, y, 0);
        }
    }
}
