/*
 * Builds a drag-and-drop placement task in which items are placed on a grid of background slots,
 * and a trial is scored when a target item lands on a target background. Start sizes the grid and
 * pads the background list to fill it. It then creates one slot object per background and puts
 * each item into a random empty slot. Finally it asks the fitter to size the cells and starts the
 * trial. Dragging, handled by PictureLocationGameItem, ends in LocateItem, which moves or swaps
 * items between slots. On a correct placement, LocateItem ends the trial and locks the item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateVia.levels;
using UnityEngine.UI;
using TMPro;
using QuateVia.game;
using QuateVia.adaptation;
using Prime31.GoKitLite;

namespace QuateVia.ingame
{
	public class PictureLocationGame : BaseTrialGame {

		public enum MatchingItemType {
			Image,
			TextAndImage,
			TextAndImageFading,
			Text
		}

		private const float IMAGE_FADE_DURATION = 1f;

		public enum ModuleParams {
		    [Template(typeof(MatchingItemType))]
			ItemType,
		}

		private List<UITrialObject> itemsToFade = new List<UITrialObject>();
		private List<int> imageFadeTweens = new List<int>();

		[SerializeField] [Range(0f, 10f)] private float imageFadeDelay = 3.0f;

		[Header("PictureLocationGame")]

		public RectTransform			contentGrid;
		public PictureLocationContents	contentFitter;
		[SerializeField] private GameObject			levelCanvas;

		public GameObject BackgroundElement;
		public GameObject ItemElement;
		public TextMeshProUGUI trialInstruction;

		
		private MatchingItemType itemType;
		private PictureLocationGameAdaptation locationAdaptation;

		public List<PictureLocationGameBackground> backs = new List<PictureLocationGameBackground>();

		/// <summary>
		/// Links a background model to its instantiated slot object and to the item currently in
		/// it; itemInSlot is null while the slot is empty.
		/// </summary>
		public class PictureLocationGameBackground{
			public PictureLocationGameAdaptation.LocationBackground model;
			public GameObject gameObject;

			public PictureLocationGameItem itemInSlot;
		}
		

		public override GameLevel GetLevelForTesting() {
			GameLevel level = new GameLevel("PictureLocationGame");

			level.settings.trialSettings.soundFolder = GameSettings.defaultSoundFolder;

			level.settings.adaptationSettings.trialCount = 3;

			level.contentRawData.Add("backgrounds=levels/placement_task_backgrounds");
			level.contentRawData.Add("items=levels/placement_task_items");

			return level;
		}

		protected override void Start() {
			base.Start();
			locationAdaptation = adaptation as PictureLocationGameAdaptation;
			// Backgrounds are copied into a new list so that padding and shuffling below work on a
			// local list.
			List<PictureLocationGameAdaptation.LocationBackground> backgrounds = new List<PictureLocationGameAdaptation.LocationBackground>(locationAdaptation.GetBackgrounds());
			List<PictureLocationGameAdaptation.LocationItem> items = locationAdaptation.GetLocationItems();

			itemType = this.adaptation.levelSettings.moduleSettings.GetModuleParam(ModuleParams.ItemType, MatchingItemType.TextAndImage);

			BackgroundElement.SetActive(false);
			ItemElement.SetActive(false);

			int rowsX;
			int rowsY;

			// Random.Range with ints excludes the maximum, so 4 to 9 extra cells are requested on
			// top of the real backgrounds.
			int bgCount = backgrounds.Count + UnityEngine.Random.Range(4, 10);
			// For example, in an 800-wide, 600-high rect with 12 cells: rowsY =
			// ceil(sqrt(600*12/800)) = 3 and rowsX = ceil(12/3) = 4.
			contentFitter.GuessGridCount(bgCount, out rowsX, out rowsY);

			// Pads with random backgrounds until there is one per grid cell, so 5 backgrounds in a
			// 4x3 grid become 12 slots.
			while(backgrounds.Count < rowsX * rowsY) {
				backgrounds.Add(locationAdaptation.getRandomBackground());
			}

			backgrounds.Shuffle();
			foreach(PictureLocationGameAdaptation.LocationBackground background in backgrounds) {
				GameObject currentBackground = Instantiate(BackgroundElement);
				//Load the picture
				currentBackground.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>(background.pictures[UnityEngine.Random.Range(0, background.pictures.Count)]);

				currentBackground.transform.SetParent(contentGrid);
				currentBackground.transform.localScale = new Vector3(1f, 1f, 1f);
				currentBackground.SetActive(true);
				PictureLocationGameBackground back = new PictureLocationGameBackground();
				back.model = background;
				back.gameObject = currentBackground;

				backs.Add(back);
			}

			items.Shuffle();
			foreach(PictureLocationGameAdaptation.LocationItem item in items ) {
				GameObject currentItem = Instantiate(ItemElement);
				PictureLocationGameItem itemGameObject = currentItem.GetComponent<PictureLocationGameItem>();

				//Load the picture
				//This random usage makes it so that the index 0 has now higher probability of occuring. 
				itemGameObject.itemImage.sprite = Resources.Load<Sprite>(item.pictures[UnityEngine.Random.Range(0, item.pictures.Count)]);

				itemGameObject.itemModel = item;

				// Only empty slots are returned, so each item gets its own slot as long as there
				// are at least as many slots as items.
				PictureLocationGameBackground background = FindSuitableRandomBackground(backs, item);

				// checkCorrect is false, so the initial layout is never scored; a new item has no
				// former slot, so no slot is cleared.
				LocateItem(background, currentItem, false);
			}

			// Runs after every slot has been instantiated and activated, because Fit sizes the
			// cells from the count of active grid children.
			contentFitter.Fit();

			
			PlayLevelInstructionsAndStartTrial(0.2f);

		}


		/// <summary>
		/// Moves an item into a slot. If another movable item occupies that slot, the two items
		/// trade places. When checkCorrect is set, the placement is also scored against the active
		/// trial's target items.
		/// </summary>
		public void LocateItem(PictureLocationGameBackground back, GameObject itemObject, bool checkCorrect){
			PictureLocationGameItem item = itemObject.GetComponent<PictureLocationGameItem>();
			PictureLocationGameItem swapItem = null;

			// Captured before item.slot is overwritten, so the displaced item can be sent to the
			// slot this item came from.
			PictureLocationGameBackground formerSlot = item.slot;

			//If there's currently an item on the wanted slot, swap their places
			if(back.itemInSlot != null){
				swapItem = back.itemInSlot;
				// A locked occupant blocks the move, and the dragged item snaps back to the centre
				// of its previous slot.
				if(!swapItem.movable) { //If the other item is inmovable, leave the item in it's former position before beginning
					itemObject.transform.SetParent(item.slot.gameObject.transform, true);
					itemObject.transform.position = itemObject.transform.parent.position;
					return;
				}
			}

			//Setup
			item.transform.SetParent(back.gameObject.transform);
			item.transform.localPosition = new Vector3(0f,0f,0f);
			item.transform.localScale = new Vector3(1f, 1f, 1f);

			RectTransform itemTransform = item.transform as RectTransform;
			// Stretching the anchors over the whole parent makes the item fill its slot.
			itemTransform.anchorMin = new Vector2(0, 0);
			itemTransform.anchorMax = new Vector2(1, 1);
			itemTransform.pivot = new Vector2(0.5f, 0.5f);
			itemObject.SetActive(true);

			//Black magic on the slots:
			item.slot = back;
			// The model's CurrentlyOnBackground and both slot links are kept in step, so that each
			// slot refers to its item and each item to its slot.
			item.itemModel.CurrentlyOnBackground = back.model;
			back.itemInSlot = item;

			//Switch the slots for the previous item:
			if(swapItem != null){
				swapItem.transform.SetParent(formerSlot.gameObject.transform);
				swapItem.transform.localPosition = new Vector3(0f,0f,0f);

				swapItem.slot = formerSlot;
				swapItem.itemModel.CurrentlyOnBackground = formerSlot.model;
				formerSlot.itemInSlot = swapItem;

			} else if(formerSlot != null) { //if we left an empty spot where this item was (formerSlot is null when it's first dragged out)
				formerSlot.itemInSlot = null;
			}


			if(checkCorrect){
				bool backgroundCondition = false;

				bool itemCondition = false;

				// The two conditions are checked independently across all target items, so one
				// target can match the background and another the item.
				foreach(TrialItem trialItem in this.activeTrial.Items){
					if(trialItem.isTarget){
						if(trialItem.name == back.model.name) {
							backgroundCondition = true;
						}

						if(trialItem.name == item.itemModel.name) {
							itemCondition = true;
						}
					}
				}
				if(backgroundCondition && itemCondition) {
					Debug.Log("Correct!");
					// After a correct placement the background is marked used up, the result is
					// recorded and the trial ends. The item is also locked, so it can no longer be
					// dragged or swapped out by the check above.
					back.model.usedUp = true;
					UpdateTrialResult(true);
					CorrectClicked(item.gameObject, 1, true, Vector3.zero);
					trialBehaviour.EndTrial();
					item.movable = false;
				}
			} 

		}

		/// <summary>
		/// Shuffles the given list in place, which is the shared backs list, and returns the first
		/// empty slot. It returns null if every slot is full.
		/// </summary>
		private PictureLocationGameBackground FindSuitableRandomBackground(List<PictureLocationGameBackground> backgrounds, PictureLocationGameAdaptation.LocationItem item) {
			backgrounds.Shuffle();
			for(int i = 0; i < backgrounds.Count; i++) {
				{
					if(backgrounds[i].itemInSlot == null) { //OK! this will do
						return backgrounds[i];
					}
				}
			}

			//Last resort

			return null;
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			StopImageFadeTweens();
		}

		

		/// <summary>
		/// The layout is built once in Start, so each trial only updates the instruction text and
		/// hands back the trial's items.
		/// </summary>
		protected internal override List<TrialItem> GenerateTrial()
		{
			
			trialInstruction.text = activeTrial.TextInstruction;

			return this.activeTrial.Items;
		}

		/// <summary>
		/// Does nothing without a GoKitLite instance; otherwise it stops every recorded tween and
		/// forgets its id.
		/// </summary>
		private void StopImageFadeTweens() {
			if (!GoKitLite.HasInstance)
				return;
			foreach (var tween in imageFadeTweens) {
				GoKitLite.instance.stopTween(tween);
			}
			imageFadeTweens.Clear();
		}

		private void FadeImagesDelayed(float delay) {
			foreach(var item in itemsToFade) {
				var tween = GoKitLite.instance.GraphicColorTo(item.itemImage, IMAGE_FADE_DURATION, new Color(1,1,1,0));
				tween.setDelay(delay)
					.setEaseFunction(GoKitLiteEasing.Linear.EaseNone)
					.setCompletionHandler((tr) => {
						var im = tr.GetComponent<Image>();
						if(im != null)
							im.enabled = false; 
					});
				imageFadeTweens.Add(tween.getId());
			}
		}

		private void ItemClicked(UITrialObject trialObject) {
			BaseEvent ev = new BaseEvent();
			ev.sender = trialObject.gameObject;
			itemBehaviour.ItemClicked(ev);
		}
	}
}
