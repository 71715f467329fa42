/*
 * Shows each trial as a grid of clickable picture and/or text cells. The item-type module
 * parameter decides whether images, text, or both are visible, and whether images fade out. Start
 * records the grid spacing, clears placeholder children and, with template backgrounds, starts the
 * first trial. GenerateTrial then builds and resets the cells for each trial through the UI
 * factory and wires each button to itemBehaviour. Fade tweens are tracked by id, so they can be
 * stopped before the next trial and when the object is destroyed.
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
	public class PictureMatchingGame : BaseTrialGame {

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

		[Header("PictureMatchingGame")]

		public RectTransform contentGrid;
		[SerializeField] private GameObject levelCanvas;
		private MatchingItemType itemType;
		/// <summary>
		/// Spacing as set at Start. Scaling always starts from this value, so the spacing does not
		/// shrink further on every trial: (20,20) becomes (5,5) each time, not 5 and then 1.25.
		/// </summary>
		private Vector2 gridSpacing;

		public override GameLevel GetLevelForTesting() {
			GameLevel level = new GameLevel("PictureMatchingGame");

			level.settings.trialSettings.soundFolder = GameSettings.defaultSoundFolder;

			level.contentRawData.Add("takki");
			level.contentRawData.Add("lusikka");
			level.contentRawData.Add("kissa");
			level.contentRawData.Add("kukka");
			level.contentRawData.Add("makkara");
			level.contentRawData.Add("päärynä");
			level.contentRawData.Add("potta");

			return level;
		}

		protected override void Start() {
			base.Start();

			itemType = this.adaptation.levelSettings.moduleSettings.GetModuleParam(ModuleParams.ItemType, MatchingItemType.TextAndImage);
			gridSpacing = contentGrid.GetComponent<GridLayoutGroup>().spacing;

			// Clean up the old ones from Editor.
			for (int i = contentGrid.childCount - 1; i >= 0; i--) {
				Destroy(contentGrid.GetChild(i).gameObject);
			}


			// Only template backgrounds make Start begin the trial itself.
			if(backgroundScenes == QuateVia.levels.GameLevelSettings.BackgroundScenes.Template) {
				UseTemplateBackground();
				PlayLevelInstructionsAndStartTrial(0.2f);
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			StopImageFadeTweens();
		}

		protected internal override List<TrialItem> GenerateTrial()
		{
			List<TrialItem> trialItems = this.activeTrial.Items;

			GridLayoutGroup grid = contentGrid.GetComponent<GridLayoutGroup>();
			grid.enabled = true;

			levelCanvas.SetActive(true);
			UIItemFactory uIFactory = (UIItemFactory)trialItemFactory;

			// The previous trial's fades are stopped before the list is rebuilt, so they cannot
			// keep changing the new cells.
			StopImageFadeTweens();
			itemsToFade.Clear();
			List<UITrialObject> trialObjects = uIFactory.GenerateGridTrial(trialItems, grid, false);
			List<TMP_Text> textItems = new List<TMP_Text>(trialObjects.Count);

			// Full auto, no fixes and effects
			
			// Hack: If there's many objects, we should start to scale down the size of spacing
			// between objects. If the user has tailored this value, we need to be careful
			// not to mess their tuned value, thus the modifier should be something like 25% or so
			// of the spacing the grid had at Start.
			if(grid.constraintCount > 2) grid.spacing = gridSpacing * 0.25f; 

			// Applies the new spacing and cell layout immediately instead of waiting for the next
			// layout pass.
			LayoutRebuilder.ForceRebuildLayoutImmediate(contentGrid);

			for (int i = 0; i < trialObjects.Count; i++) {
				UITrialObject trialObject = trialObjects[i];
				var trialImage = trialObject.GetComponent<Image>();
				// Colours and enabled flags are reset here because a finished fade leaves the
				// image transparent and disabled.
				trialImage.color = Color.white;

				if (trialObject.itemImage != null) {
					trialObject.itemImage.enabled = true;
					trialObject.itemImage.color = Color.white;
					trialObject.itemImage.gameObject.SetActive(itemType != MatchingItemType.Text);
				}

				// With no visible image, the text stretches over the whole cell, inset by 25 units
				// on each side.
				if (trialObject.itemImage == null || !trialObject.itemImage.gameObject.activeSelf) {
					var rect = trialObject.text.rectTransform;
					rect.anchorMax = new Vector2(1, 1);
					rect.anchorMin = new Vector2(0, 0);
					rect.offsetMin = new Vector2(25, 25);
					rect.offsetMax = new Vector2(-25, -25);
				}

				if (trialObject.Item != null) {
					if(itemType != MatchingItemType.Image) {
						textItems.Add(trialObject.text);
					} else { // if you see image, there's no text. no reason to hide it.
						trialObject.text.enabled = false;
						var rect = trialObject.itemImage.rectTransform;
						rect.offsetMin = new Vector2(25, 25);
						rect.offsetMax = new Vector2(-25, -25);
					}
				}

				trialObject.gameObject.StopPulseAnimation();
				// Every cell needs a CanvasGroup; its alpha is restored to fully visible.
				trialObject.gameObject.GetComponent<CanvasGroup>().alpha = 1;
				var button = trialObject.GetComponent<Button>();
				// Clearing the listeners first means that a cell used again gets exactly one click
				// handler.
				button.onClick.RemoveAllListeners();
				// trialObject is declared inside the loop, so each lambda reports its own cell.
				button.onClick.AddListener(() => this.ItemClicked(trialObject));
				if (itemType == MatchingItemType.TextAndImageFading) {
					itemsToFade.Add(trialObject);
				}
			}

			SetTrialInstruction();
			PlayTrialInstruction();
			ItemTextResizer.NormalizeTextSize(textItems);

			// Starts only after every fading cell has been collected in the loop above.
			if (itemType == MatchingItemType.TextAndImageFading) {
				FadeImagesDelayed(imageFadeDelay);
			}

			return trialItems;
		}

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
				// Fades the image to transparent white linearly over one second after the delay.
				// On completion, the Image on the tween's target is disabled.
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
