using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common_Scripts
{
    /// <summary>
    /// One playing card: Rank 1 is the ace, 11 to 13 the jack, queen and king.
    /// </summary>
    public class Card
    {
        public int Rank;
        public string Suit;
        public int Xpos;
        public int Ypos;
        public bool IsConcealed;
        private Image cardImage;

        public Card(int rank, string suit)
        {
            Rank = rank;
            Suit = suit;
        }

        public int getValue()
        {
            return Rank > 10 ? 10 : Rank;
        }

        /// <summary>
        /// Puts the card under the panel at (x, y), sliding in from the height that Ypos holds.
        /// </summary>
        public void SetCardToDeck(GameObject panel, string name, int x, int y, bool isConcealed = false, float time = 0.3f)
        {
            var cardObject = new GameObject(name);
            cardObject.transform.parent = panel.transform;
            cardImage = cardObject.AddComponent<Image>();
            IsConcealed = isConcealed;
            ShowSprite();
            var fromY = Ypos;
            MoveCardToDeck(x, y);
            iTween.MoveFrom(cardObject, new Vector3(x, fromY, 0), time);
        }

        public void ShowConcealCard()
        {
            IsConcealed = false;
            ShowSprite();
        }

        public void MoveCardToDeck(int x, int y)
        {
            cardImage.transform.position = new Vector3(x, y, 0);
            Xpos = x;
            Ypos = y;
        }

        private void ShowSprite()
        {
            var rankName = Rank == 1 ? "A" : Rank > 10 ? "JQK".Substring(Rank - 11, 1) : Rank.ToString();
            cardImage.sprite = Resources.Load<Sprite>(IsConcealed ? "Cards/Back" : "Cards/" + rankName + Suit);
        }
    }
}
