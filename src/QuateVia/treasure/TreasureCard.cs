/*
 * Drives one face-down reward card from its appear animation through reveal to exit. Awake shows
 * the hidden back and locks the button; Start plays the appear effects and schedules CardReady to
 * unlock it. A press runs the listeners from AddRevealListener, and RevealCard stores the card in
 * the player's inventory and flips it after a delay. HideCard later flies the card away and
 * destroys it, and OnDestroy stops that tween if the object goes first.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateVia.game;
using QuateVia.player;
using Prime31.GoKitLite;

using TMPro;

namespace QuateVia.treasure {
    public class TreasureCard : MonoBehaviour
    {
        [SerializeField]
        private Image picture;
        
        [SerializeField]
        private TextMeshProUGUI title, description;
        public Image cardBGImage;
        public Sprite cardBGSpriteHidden, cardBGSpriteOpen;
        public GameObject smokePuff, starParticles, cardContent, cardAppearParticles;
        public Animator animator;
        private Button button;

        [SerializeField]
        private AudioSource cardRevealSound;

        private Card card;
        /// <summary>
        /// ID of the position tween started by HideCard; 0 means none is recorded.
        /// </summary>
        private int tweenID=0;

        /// <summary>
        /// Must be called before RevealCard, which adds this stored card to the inventory.
        /// </summary>
        public void SetCard(Card card)
        {
            this.card = card;
            picture.sprite = card.picture;
            title.text = card.TranslatedTitle;
            description.text = card.TranslatedDescription;
            CardIconColor.ApplyColor(picture, card.gameObject);
            CardIconDetail.ApplyDetailSprite(picture, card.gameObject);
        }

        void Awake()
        {
            cardBGImage.sprite=cardBGSpriteHidden;
            // The Button sits on the first child, not on this object.
            button = transform.GetChild(0).GetComponent<Button>();
            button.interactable = false;
        }
        
        void Start()
        {
            animator.enabled = true;
            cardAppearParticles.SetActive(true);

            // About 1.01 s after Start the card becomes clickable; until then the button stays
            // disabled.
            EventScheduler.Instance.ScheduleEvent(CardReady, 1.01f);
        }
        
        void OnDestroy()
        {            
            // Stops the recorded position tween when the card is destroyed before it finishes.
            if(tweenID != 0 && GoKitLite.HasInstance)
                GoKitLite.instance.stopTween(tweenID,false);
        }
        
        void CardReady()
        {
            animator.enabled = false;
            cardAppearParticles.SetActive(false);
            starParticles.SetActive(true);
            button.interactable = true;
        }
        
        public void RevealCard()
        {
            AddCardToPlayerProfile(card);

            cardRevealSound.Play();
            
            starParticles.SetActive(false);
            // Disabling the button keeps a further press from adding the card again.
            button.interactable = false;
            
            smokePuff.SetActive(true);
            
            // The face sprite and content switch in 0.4 s after the smoke puff starts.
            EventScheduler.Instance.ScheduleEvent(()=>{
                cardBGImage.sprite = cardBGSpriteOpen;
                cardContent.SetActive(true);
            }, 0.4f);
        }

        void AddCardToPlayerProfile(Card card)
        {
            // With no current player the card is stored nowhere and the avatar buttons are not
            // refreshed.
            if (player.PlayerHandler.CurrentPlayer != null)
            {
                player.PlayerProgress progress = player.PlayerHandler.CurrentPlayer.progress;
                PlayerInventory inventory = progress.GetSetting(ProgressID.playerInventory, new PlayerInventory());
                // The inventory is saved back only when AddCard returns true; the avatar buttons
                // are refreshed either way.
                if(inventory.AddCard(card, false))
                {
                    progress.SetSetting(ProgressID.playerInventory, inventory, DataChangeImportance.Normal);
                }
                AvatarButtonManager.UpdateButtonsAvailability();
            }
        }

        public void HideCard(Vector3 targetPosition)
        {
            // Unity's overloaded null check on the transform makes this do nothing once the object
            // is destroyed.
            if(transform)
            {
                float duration = 1f;
                float scaleFactor = 0.01f;
                GoKitLite.instance.scaleTo(transform, duration, new Vector3(scaleFactor,scaleFactor,scaleFactor), false).setEaseFunction(GoKitLiteEasing.Quadratic.EaseIn);
                
                GoKitLite.instance.rotationTo(transform, duration, new Vector3(0,0,720), true).setEaseFunction(GoKitLiteEasing.Quadratic.EaseIn);

                // Scale, rotation and position tweens all last 1 s; only the position tween's
                // completion destroys the object, and only its ID is kept.
                GoKitLite.Tween tween = GoKitLite.instance.positionTo(transform, duration, targetPosition, false).setEaseFunction(GoKitLiteEasing.Exponential.EaseIn);
                tween.setCompletionHandler((trans) => {
                    tweenID=0;
                    Destroy(gameObject);
                });
                tweenID = tween.getId();
            }
        }

        /// <summary>
        /// Each call adds one more button handler, and all of them run on every press.
        /// </summary>
        public void AddRevealListener(DefaultDelegate defaultDelegate)
        {
            button.onClick.AddListener(() => {
                defaultDelegate();
            });
        }
    }
}
