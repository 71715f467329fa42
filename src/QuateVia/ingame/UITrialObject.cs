using QuateVia.adaptation;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.ingame
{
    /// <summary>
    /// A trial item as a UI button: its picture and its text. Hidden, it keeps its place in the
    /// layout; disabled, the button no longer answers.
    /// </summary>
    [RequireComponent(typeof(Image), typeof(Button), typeof(CanvasGroup))]
    public class UITrialObject : TrialObject
    {
        public Image itemImage;
        public TMP_Text text;

        public override TrialItem Item
        {
            get { return base.Item; }
            set
            {
                base.Item = value;
                if (value == null) return;
                text.text = value.RichText;
                if (itemImage != null) itemImage.sprite = value.Image != null ? Resources.Load<Sprite>(value.Image) : null;
            }
        }

        protected override void Activate()
        {
            base.Activate();
            GetComponent<CanvasGroup>().alpha = 1;
            GetComponent<Button>().interactable = true;
        }

        protected override void Deactivate()
        {
            GetComponent<CanvasGroup>().alpha = 0;
            GetComponent<Button>().interactable = false;
        }

        protected override void Disable()
        {
            GetComponent<Button>().interactable = false;
        }

        public override void ResetTrialObject()
        {
            base.ResetTrialObject();
            gameObject.SetActive(false);
        }
    }
}
