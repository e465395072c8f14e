/*
 * Holds a card popup's value text and background image references.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextValueCardPopup : MonoBehaviour
{
    public Text TextCardValue;
    public Image ImgBackground;
}
