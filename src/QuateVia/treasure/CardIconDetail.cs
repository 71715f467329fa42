using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.treasure
{
    /// <summary>On a card whose icon has a detail drawn over the picture, untinted.</summary>
    public class CardIconDetail : MonoBehaviour
    {
        const string DetailName = "Detail";

        public Sprite detailSprite;

        /// <summary>Shows the card's detail in the picture's "Detail" child (made when first needed);
        /// hides it for a card without one.</summary>
        public static void ApplyDetailSprite(Image picture, GameObject card)
        {
            CardIconDetail detail = card.GetComponent<CardIconDetail>();
            Transform child = picture.transform.Find(DetailName);
            if (child == null)
            {
                if (detail == null) return;
                child = new GameObject(DetailName).AddComponent<Image>().transform;
                child.SetParent(picture.transform, false);
            }
            child.GetComponent<Image>().sprite = detail != null ? detail.detailSprite : null;
            child.gameObject.SetActive(detail != null);
        }
    }
}
