/*
 * Places one chip image under a panel at (x, y) with a sprite loaded by name. It slides the chip
 * in from height fromY with iTween and keeps the end position in Xpos and Ypos.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Common_Scripts
{
    /// <summary>
    /// One chip of the stake stack on the coin panel.
    /// </summary>
    public class CoinBlackJack
    {
        public int Xpos;
        public int Ypos;

        public void SetCardToDeck(GameObject panel, string name, int fromY, int x, int y, float time, string spriteName)
        {
            var coinObject = new GameObject(name);
            coinObject.transform.parent = panel.transform;
            coinObject.AddComponent<Image>().sprite = Resources.Load<Sprite>(spriteName);
            coinObject.transform.position = new Vector3(x, y, 0);
            iTween.MoveFrom(coinObject, new Vector3(x, fromY, 0), time);
            Xpos = x;
            Ypos = y;
        }
    }
}
