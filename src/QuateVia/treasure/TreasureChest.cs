/*
 * Runs a treasure chest from opening through card reveal to closing. GiveCards starts a coroutine
 * that switches to the cards menu, gets a card list from it, opens the chest and places one
 * TreasureCard per non-empty entry. Each reveal counts down until the close button is shown. That
 * button leads to Close, which flies the cards to the avatar button, then notifies ClosedListeners
 * and returns to the previous menu. SetAlreadyOpened sets the chest's look and clickability for
 * its saved state.
 */
using UnityEngine;

using QuateVia.game;
using QuateVia.ui.menus;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace QuateVia.treasure {
    /// <summary>
    /// Serializable so each chest's reward setup can be set in the Inspector through the
    /// treasureContents field.
    /// </summary>
    [Serializable]
    public class TreasureContents
    {
        public Card[] predeterminedCards; //Cards that are always given in this chest

        public int totalCards; //How many cards are given in this chest in total
    }

    public class TreasureChest : MonoBehaviour
    {
        public GameObject cardPrefab;

        [SerializeField]
        private TreasureContents treasureContents;

        /// <summary>
        /// Index-aligned with treasureCards; a null card leaves a null TreasureCard at the same
        /// index.
        /// </summary>
        private List<Card> cards;

        private TreasureCard[] treasureCards;
        /// <summary>
        /// Starts at the card count and drops once per reveal or empty slot.
        /// </summary>
        private int unrevealedCardsCount=0;

        public AudioSource unlockSound, creakSound;

        public Animator animator;

        public Camera treasureCamera;

        public Camera chestCamera;

        public Transform chestTransform;

        [SerializeField] private GameObject lockImage;

        [SerializeField] private GameObject fluff;

        public delegate void TreasureChestHandler(TreasureChest chest);
        public event TreasureChestHandler ClosedListeners;
        public event DefaultDelegate openListener;
        private TreasureCardsMenu cardsMenu;

        private void Awake()
        {
            // Cameras fall back to the main camera and the animator to this object's Animator when
            // unassigned.
            if (treasureCamera == null)
                treasureCamera = Camera.main;

            if (animator == null)
                animator = GetComponent<Animator>();

            if (chestCamera == null)
                chestCamera = Camera.main;
        }

        public void GiveCards()
        {
            GetComponent<TestRobotClickable>().ClickProbability = 0;
            StartCoroutine(GiveCardsRoutine());
        }

        IEnumerator GiveCardsRoutine()
        {
            //Show menu
            GameObject menuObject = MenuManager.Instance.SwitchMenu("TreasureCardsMenu", null);
            cardsMenu = menuObject.GetComponent<TreasureCardsMenu>();
            // InvokeCloseListener calls this, which starts the close sequence.
            cardsMenu.closeListener = Close;

            //Create cards
            cards = cardsMenu.PrepareCards(treasureContents);

            if(fluff!=null)
                fluff.SetActive(false);

            unrevealedCardsCount = cards.Count;
        
            treasureCards = new TreasureCard[unrevealedCardsCount];

            // Waits until the end of the frame after the menu switch before opening, then 1 s
            // after opening before cards appear.
            yield return new WaitForEndOfFrame();

            OpenChest();

            yield return new WaitForSeconds(1f);

            for (int c = 0; c < cards.Count; c++)
            {
                Card card = cards[c];
                // An empty slot has nothing to reveal, so it counts as revealed at once.
                if (card == null)
                {
                    CardRevealed();
                    continue;
                }

                GameObject cardInstance = Instantiate(cardPrefab);
                cardInstance.transform.SetParent(cardsMenu.cardsHolder, false);
                TreasureCard treasureCard = cardInstance.GetComponent<TreasureCard>();
                treasureCard.SetCard(card);
                treasureCards[c] = treasureCard;

                // Each card's button press counts as one reveal.
                treasureCard.AddRevealListener(CardRevealed);
            }

            // After one frame for the layout to place the new cards, the fitter and layout group
            // are turned off, so they no longer set the card positions that HideCard's tweens
            // move.
            yield return null;

            cardsMenu.cardsHolder.GetComponent<ContentSizeFitter>().enabled = false;
            cardsMenu.cardsHolder.GetComponent<LayoutGroup>().enabled = false;
        }

        void CardRevealed()
        {
            // Counts every prepared entry, empty ones as they are dealt; the close button appears
            // only after the count reaches zero.
            unrevealedCardsCount--;

            if (unrevealedCardsCount <= 0)
            {
                Debug.Log("All cards revealed");
                cardsMenu.closeButton.interactable = true;
                cardsMenu.closeButton.gameObject.SetActive(true);
            }
        }

        [ContextMenu("Open Chest")]
        public void OpenChest()
        {
            if (openListener != null)
                openListener();

            //Play sound effect
            if(unlockSound != null) unlockSound.PlayDelayed(0.01f);
            if(creakSound != null) creakSound.PlayDelayed(0.22f);
            
            // A CrossFade time of 0 switches to the state at once.
            animator.CrossFade("Open", 0);
        }

        [ContextMenu("Close Chest")]
        public void CloseChest()
        {
            animator.CrossFade("Close", 0);
        }

        /// <summary>
        /// Opened chests show the open state and cannot be clicked; closed chests show the lock
        /// only when they cannot be opened and are clickable only when they can.
        /// </summary>
        public void SetAlreadyOpened(bool alreadyOpened, bool canOpen) {
            if (alreadyOpened)
            {
                Debug.Log("Chest already opened!");
                fluff.SetActive(false);
                animator.CrossFade("Opened", 0);
                lockImage.SetActive(false);
                GameObjectExtensions.SetClickable(chestTransform.gameObject, false);
            }
            else
            {
                lockImage.SetActive(!canOpen);
                fluff.SetActive(canOpen);
                animator.CrossFade("Closed", 0);
                GameObjectExtensions.SetClickable(chestTransform.gameObject, canOpen);

            }
        }

        public void Close()
        {
            StartCoroutine(CloseRoutine());
        }

        IEnumerator CloseRoutine()
        {
            WaitForSeconds waitFor = new WaitForSeconds(0.2f);

            // The target is the avatar button's position, or the world origin if no object has
            // that name.
            GameObject avatarButton = GameObject.Find("AvatarButton");
            Vector3 targetPos = Vector3.zero;
            if (avatarButton != null)
            {
                targetPos = avatarButton.transform.position;
            }

            //For each card, tween the card to the avatar button and then destroy the card
            for (int c = 0; c < treasureCards.Length; c++)
            {

                TreasureCard treasureCard = treasureCards[c];
                if (treasureCard == null)
                    continue;
                // Cards leave 0.2 s apart; empty slots add no wait.
                treasureCard.HideCard(targetPos);

                yield return waitFor;
            }

            // HideCard's tweens last 1 s, so after 1.1 s more the last card has finished before
            // listeners are notified.
            yield return new WaitForSeconds(1.1f);

            NotifyClosing();
        }

        void NotifyClosing()
        {
            if(this.ClosedListeners!=null)
                this.ClosedListeners(this);

            // Listeners run before the menu is left and the menu reference is cleared.
            cardsMenu.closeButton.gameObject.SetActive(false);
            cardsMenu.BackToPreviousMenu();
            cardsMenu = null;
        }

        internal void ClearOpenListeners() {
            openListener=null;
        }
    }
}
