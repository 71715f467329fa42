using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.treasure
{
    /// <summary>On a card whose icon is drawn in a colour, e.g. an avatar colour card.</summary>
    public class CardIconColor : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>Tints the picture in the card's icon colour; white for a card without one.</summary>
        public static void ApplyColor(Image picture, GameObject card)
        {
            CardIconColor iconColor = card.GetComponent<CardIconColor>();
            picture.color = iconColor != null ? iconColor.color : Color.white;
        }
    }
}
