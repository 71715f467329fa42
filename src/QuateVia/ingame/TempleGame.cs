/*
 * Runs a grid-based trial game in which the player stands on a square map of floor tiles and picks
 * the correct symbol from items laid out on nearby tiles. Start builds the tile grid, places the
 * player and a goal tile, and then sinks some tiles. GenerateTrial spirals outward from the player
 * to collect usable tiles, puts the first target on the tile closest to the goal, and links each
 * tile to its trial object in both directions. Both answer animations turn the player and flash a
 * coloured light, and a correct answer also moves the player onto the chosen tile and sinks tiles
 * again. Update eases the tiles each frame, while LateUpdate moves the camera and turns the
 * billboards toward it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuateVia.adaptation;
using QuateVia.avatar;
using QuateVia.game;
using QuateVia.levels;
using Prime31.GoKitLite;
using TMPro;
using UnityEngine;


namespace QuateVia.ingame
{
	public class TempleGame : BaseTrialGame
	{
		[Header("TempleGame")]
		[SerializeField] private TempleGameItemCollection symbolCollection = null;
		[SerializeField] private Transform playerWrapper = null;
		/// <summary>
		/// Maps a tile's normalised distance from the player to the chance that the tile sinks; see
		/// MakeSomeTilesUnusable.
		/// </summary>
		[SerializeField] private AnimationCurve unusableTilesSpread = null;
		[SerializeField] private GameObject banner = null;
		[SerializeField] private TMP_Text bannerText = null;

		[Header("Dynamic Light")]
		[SerializeField] private Light dynamicLight = null;
		[SerializeField] private Color lightColorCorrect = Color.green;
		[SerializeField] private Color lightColorWrong = Color.red;
		[SerializeField] private float lightFadeDuration = 1.0f;
		[SerializeField] private float lightFadeDelay = 0.0f;

		[Header("Camera")]
		[SerializeField] private Camera movingCamera = null;
		[SerializeField] private float cameraTrackingSmooth = 0.3f;
		/// <summary>
		/// Bounds for the camera's world x and z, where the Vector2's y is the world z; only those
		/// two axes are clamped.
		/// </summary>
		[SerializeField] private Vector2 cameraExtentsMin = default;
		[SerializeField] private Vector2 cameraExtentsMax = default;
		[SerializeField] private Vector3 cameraOffsetFromPlayer = default;
		/// <summary>
		/// Carried between frames by SmoothDamp; it is reset to zero whenever the camera snaps.
		/// </summary>
		private Vector3 cameraVelocity = default;
		/// <summary>
		/// Player position the camera follows; the offset is added when the camera is updated.
		/// </summary>
		private Vector3 cameraTargetPos = default;

		[Header("Tiles")]
		[SerializeField] private GameObject[] tilePrefabs = null;
		[SerializeField] private Transform tileHolder = null;
		/// <summary>
		/// Width and height of the square grid; tiles are centred on the origin, so 16 gives world
		/// x and z from -8 to 7.
		/// </summary>
		[SerializeField] private int mapSizeInTiles = 16;
		[SerializeField] [Range(0.0f, 1.0f)] private float heightVariation = 0.5f;	// How much tiles should vary in height (in units)
		[SerializeField] private float heightNoiseScale = 1.0f;						// Scale for low heights vs high (larger -> more high)
		[SerializeField] private float rotationVariation = 5.0f;
		[SerializeField] [Range(0.0f, 2.0f)] private float floorTileAnimDuration = 1.0f;

		/// <summary>
		/// Stored row-major (y outer, x inner), so tile (x, y) is tiles[y * mapSizeInTiles + x].
		/// </summary>
		private List<TempleTile> tiles = new List<TempleTile>();
		/// <summary>
		/// Buffer that FindNearTiles clears and refills.
		/// </summary>
		private List<TempleTile> nearTiles = new List<TempleTile>();
		/// <summary>
		/// Trial objects of the current trial in placement order; LateUpdate turns their billboards
		/// every frame.
		/// </summary>
		private List<TempleTrialObject> trialSymbols = new List<TempleTrialObject>();

		private AnimatorLookAtTarget lookAt = null;
		private TempleGameAdaptation templeAdaptation;

		/// <summary>
		/// lastPlayerX/Y is the start tile until the first move, and after that the tile the player
		/// most recently left; FindNearTiles never puts items there and RandomGoalPosition measures
		/// from it.
		/// </summary>
		private int lastPlayerX = 0, lastPlayerY = 0;
		private int goalTileX = 0, goalTileY = 0;
		/// <summary>
		/// Number of correct answers left before the goal moves; it is checked before decrementing,
		/// so a value of 2 moves the goal on the third correct answer.
		/// </summary>
		private int newGoalTimer = 0;
		private const int NEW_GOAL_BETWEEN_TRIALS_MIN = 2;
		private const int NEW_GOAL_BETWEEN_TRIALS_MAX = 4;

		/// <summary>
		/// -1 means no light fade is running.
		/// </summary>
		private int lightTweenID = -1;
		/// <summary>
		/// Intensity read at Start; each flash starts from this value and fades to zero.
		/// </summary>
		private float dynamicLightIntensity = 0.0f;

		/// <summary>
		/// Level with eleven item names as content; each name needs an entry in symbolCollection,
		/// because GenerateTrial looks symbols up by item name.
		/// </summary>
		public override GameLevel GetLevelForTesting()
		{
			GameLevel testLevel = new GameLevel("TempleGame");
			testLevel.settings.adaptationSettings.AddAdaptationParam<string>(
				TempleGameAdaptation.AdaptationParams.contentFile, "levels/TempleGameContent.txt");
			testLevel.settings.trialSettings.soundFolder = GameSettings.defaultSoundFolder;

			testLevel.contentRawData.Add("worm");
			testLevel.contentRawData.Add("apple");
			testLevel.contentRawData.Add("umbrella");
			testLevel.contentRawData.Add("ball");
			testLevel.contentRawData.Add("sun");
			testLevel.contentRawData.Add("hammer");
			testLevel.contentRawData.Add("tree");
			testLevel.contentRawData.Add("butterfly");
			testLevel.contentRawData.Add("bat");
			testLevel.contentRawData.Add("bird");
			testLevel.contentRawData.Add("bee");
			return testLevel;
		}

		protected override void Start()
		{
			base.Start();

			// ADAPTATION
			this.templeAdaptation = this.adaptation as TempleGameAdaptation;
			// The cast assumes the level's adaptation is a TempleGameAdaptation, and later calls
			// such as GetCurrentHintText rely on it.
			this.templeAdaptation.VerifySymbolDefinitions(this.symbolCollection);

			SetBannerVisible(false);
			HideDynamicLight();
			// Read after HideDynamicLight, which only deactivates the light and leaves its
			// intensity untouched.
			dynamicLightIntensity = dynamicLight.intensity;

			// Adds a look-at/IK helper to the player's animator with no look target and the left
			// hand drawn toward "Torch IK Target" at weight 0.75.
			Animator playerAnimator = playerWrapper.GetComponentInChildren<Animator>();
			lookAt = playerAnimator.gameObject.AddComponent<AnimatorLookAtTarget>();
			lookAt.animator = playerAnimator;
			lookAt.target = null;
			lookAt.leftHandIKTarget = GameObject.Find("Torch IK Target").transform;
			lookAt.leftHandIKWeight = 0.75f;

			// Order matters: the grid must exist before the player is placed, the goal is measured
			// from the player's tile, and sinking tiles reads the player position to keep its tile
			// usable and start nearer tiles first.
			GenerateTileMap();
			RandomPlayerPosition();
			RandomGoalPosition();
			StartCoroutine(AnimateFloorTiles());
			PlayLevelInstructionsAndStartTrial(0.2f);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			HideDynamicLight();
		}


		/// <summary>
		/// Animate hiding some floor tiles -> Use the "un-usable" tiles
		/// </summary>
		IEnumerator AnimateFloorTiles()
		{
			// levelAnimPlaying stays true for floorTileAnimDuration seconds while the tiles move.
			levelAnimPlaying = true;

			MakeSomeTilesUnusable(true);

			yield return new WaitForSeconds(floorTileAnimDuration);

			levelAnimPlaying = false;
		}

		/// <summary>
		/// Generate a new trial
		/// </summary>
		protected internal override List<TrialItem> GenerateTrial()
		{
			// Shuffles a copy, so the active trial's own list keeps its order; the returned list
			// is in placement order, with item i on nearTiles[i].
			List<TrialItem> trialItems = new List<TrialItem>(activeTrial.Items);
			trialItems.Shuffle();
			trialSymbols.Clear();

			// Find the nearest usable tile to player & place a target item there
			FindNearTiles(playerWrapper.position, ref nearTiles, 4, sortByDistance: true, includeOnlyUsableTiles: true, 
				preferHorizontalLayout: trialItems.Count > 4);      // Prefer spreading items out horizontally if showing more than one row

            // When no tiles are found nothing is placed, but the banner is still set and all items
            // are returned.
            if (nearTiles.Count <= 0)
			{
				Debug.LogError("Didn't find any usable tiles near player, pos: " + playerWrapper.position);
            }
            else
            {
                // Put items to found near tiles
                int itemsInTotal = Mathf.Min(trialItems.Count, nearTiles.Count);

				// We always want to place the target item the closest to its goal, so find closest one
				// & make it the first item so it will be placed first
				// NOTE: Requires FindNearTiles to sort found tiles by distance
				Vector3 goalPos = GetWorldPosForTile(goalTileX, goalTileY, 0.0f);
                int firstTargetIndex = trialItems.IndexOf(activeTrial.firstTarget);

                // Only tiles 0 to itemsInTotal-1 receive items, so only they are searched, by
                // squared distance in the x-z plane; the strict comparison keeps the earlier,
                // nearer-to-player tile on a tie.
                float closestDist = float.MaxValue;
                int closestTileIndex = 0;
                for (int i = 0; i < itemsInTotal; i++)
				{
                    // 2D distance between nearTile & goalPos
                    Vector3 dist = (nearTiles[i].OriginalPos - goalPos);
                    dist.y = 0.0f;

                    float sqrDist = dist.sqrMagnitude;
                    if (sqrDist < closestDist)
					{
                        closestDist = sqrDist;
                        closestTileIndex = i;
					}
				}
                
                // The swap puts the first target at the index of that tile, and the displaced item
                // takes the target's old index, so every item stays in the list exactly once.
                if (firstTargetIndex != closestTileIndex)
				{
                    // Move found first target to the closest index
                    TrialItem tmp = trialItems[closestTileIndex];
                    trialItems[closestTileIndex] = trialItems[firstTargetIndex];
                    trialItems[firstTargetIndex] = tmp;

					// Draws a line from the goal to the chosen tile in the editor's scene view for
					// two seconds.
					Debug.DrawLine(goalPos, nearTiles[closestTileIndex].OriginalPos, Color.red, 2.0f);
				}



				// Assign items to found tiles
                for (int i = 0; i < itemsInTotal; i++)
                {
                    TrialItem item = trialItems[i];

                    TempleTile tile = nearTiles[i];
                    
                    // SetSymbol symbol with a matching name into this item
                    TempleGameItemDef symbol = symbolCollection.GetItem(item.name);

                    // Create UI object
                    TempleTrialObject tto = trialItemFactory.CreateItem(item) as TempleTrialObject;
                    // The factory result is cast to TempleTrialObject, so the item prefab needs
                    // that component.
                    tto.Item = item;

                    tto.AddClickHandler(ItemClicked);
                    tto.SetSymbol(symbol);

                    // Set tile for this item
                    tto.Tile = tile;
                    // The tile and its trial object point at each other; the item behaviour later
                    // reads Tile to find where to move or which tile to sink.
                    tile.Item = tto;

                    // Add to list
                    trialSymbols.Add(tto);
                }

				// Items beyond the number of found tiles get no trial object but remain in the
				// returned list.
				if (nearTiles.Count < trialItems.Count)
				{
					Debug.LogError("Didn't find usable tiles for all trial items: " + nearTiles.Count + " vs " + trialItems.Count + "!");
				}
			}

			// Update banner
			TrialItem firstTarget = null;
			List<TrialItem> distractors = new List<TrialItem>();
			// Only the first target found goes into firstTarget. Every other item, including any
			// further target, goes into distractors.
			foreach (TempleTrialObject item in trialSymbols)
            {
				if (item.Item.isTarget && firstTarget == null)
				{
					firstTarget = item.Item;
				}
				else
				{
					distractors.Add(item.Item);
				}
			}

			// The hint is built from the first placed target and all other placed items; if no
			// target was placed, firstTarget is null.
			bannerText.text = templeAdaptation.GetCurrentHintText(firstTarget, distractors);
			SetBannerVisible(true);

            return trialItems;
		}

		/// <summary>
		/// Also callable from the component's context menu. It picks any tile, keeps the wrapper's
		/// current height, records the tile as lastPlayerX/Y and snaps the camera without
		/// smoothing.
		/// </summary>
		[ContextMenu("Randomize Player Position")]
        private void RandomPlayerPosition()
        {
            // Randomize player position
            lastPlayerX = Random.Range(0, mapSizeInTiles);
			lastPlayerY = Random.Range(0, mapSizeInTiles);
            playerWrapper.position = GetWorldPosForTile(lastPlayerX, lastPlayerY, playerWrapper.position.y);

            cameraTargetPos = playerWrapper.position;
            UpdateCamera(smoothly: false);
        }

        /// <summary>
        /// Generate a goal at a random point in the level
        /// </summary>
        private void RandomGoalPosition()
        {
            // Re-generate goal position until it has some decent distance to player's last position
            int tries = 0;
			int dist;
			// The minimum distance is 40% of the map size, rounded and then squared: size 16 gives
			// round(6.4) = 6, so the goal must be at least 36 away in squared tiles.
			int minDist = Mathf.RoundToInt(mapSizeInTiles * 0.4f);
			minDist *= minDist;		// Use squared distance
			do
			{
				goalTileX = Random.Range(0, mapSizeInTiles);
				goalTileY = Random.Range(0, mapSizeInTiles);

				int distX = lastPlayerX - goalTileX;
				int distY = lastPlayerY - goalTileY;
				dist = (distX * distX) + (distY * distY);

			} while (++tries < 100 && dist < minDist);
			// After 100 draws the last one is kept even if it is too close. The timer gets 2, 3 or
			// 4, because the int overload of Random.Range excludes its upper bound.
			newGoalTimer = Random.Range(NEW_GOAL_BETWEEN_TRIALS_MIN, NEW_GOAL_BETWEEN_TRIALS_MAX + 1);
        }

        /// <summary>
        /// Hiding is immediate; showing goes through ActivateBannerRoutine.
        /// </summary>
        public void SetBannerVisible(bool visible)
		{
			if (!visible)
			{
				banner.SetActive(false);
			}
			else
			{
				StartCoroutine(ActivateBannerRoutine());
			}
		}

		/// <summary>
		/// Activates the banner with its CanvasGroup at alpha 0 for one frame and then makes it
		/// fully opaque; the banner needs a CanvasGroup.
		/// </summary>
		private IEnumerator ActivateBannerRoutine()
		{
			banner.SetActive(true);
			CanvasGroup canvasGroup = banner.GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0.0f;
			yield return null;
			canvasGroup.alpha = 1.0f;
		}

		protected override void Update()
		{
			base.Update();

			// Update tiles
			foreach (TempleTile tile in tiles)
			{
				// Each tile's delay countdown and height easing run from here once per frame;
				// TempleTile has no Update of its own.
				tile.UpdateTile();
			}
		}

		private void LateUpdate()
		{
			// Runs after all Updates, so the camera follows this frame's player position and the
			// billboards turn toward the camera after it has moved.
			UpdateCamera(smoothly: true);
			
			Transform camTr = movingCamera.transform;
			foreach (TempleTrialObject item in trialSymbols)
			{
				item.UpdateBillboard(camTr);
			}
		}

		private void UpdateCamera(bool smoothly = true)
		{
			// Get target camera position
			Transform cameraTransform = movingCamera.transform;

			// The target is the followed position plus the fixed offset, clamped on x and z; y is
			// not clamped.
			Vector3 absorbedCameraTarget = cameraTargetPos + cameraOffsetFromPlayer;
			Vector3 minPos = new Vector3(cameraExtentsMin.x, 0.0f, cameraExtentsMin.y);
			Vector3 maxPos = new Vector3(cameraExtentsMax.x, 0.0f, cameraExtentsMax.y);
			absorbedCameraTarget.x = Mathf.Clamp(absorbedCameraTarget.x, minPos.x, maxPos.x);
			absorbedCameraTarget.z = Mathf.Clamp(absorbedCameraTarget.z, minPos.z, maxPos.z);

			// Update
			if (smoothly)
			{
				cameraTransform.position = Vector3.SmoothDamp(cameraTransform.position, absorbedCameraTarget,
					ref cameraVelocity, cameraTrackingSmooth);
			}
			else
			{
				// Snapping zeroes the velocity so the next smooth update carries no old motion.
				cameraVelocity = Vector3.zero;
				cameraTransform.position = absorbedCameraTarget;
			}
		}

		/// <summary>
		/// Collects tiles in the square of searchRadius around pos's tile, skipping that tile and
		/// lastPlayerX/Y, and optionally keeping only usable tiles; the list is left empty when pos
		/// is off the map.
		/// </summary>
		private void FindNearTiles(Vector3 pos, ref List<TempleTile> nearTiles, 
			int searchRadius, bool sortByDistance = true, bool includeOnlyUsableTiles = true, bool preferHorizontalLayout = true)
		{
            nearTiles.Clear();

			// Get tile for the point
            if (!GetTileForWorldPos(pos, out int tileX, out int tileY)) { return; }

			// Search nearby tiles in a spiral-like pattern
			int spiralX = 1;            // Spiral pattern
			int spiralY = 0;
			int spiralLength = 1;

            MapBorders borders = MapBorders.NONE;
            int i = tileX, j = tileY;
            int count = 0;
            // Square spiral: the direction turns (x,y) to (-y,x), that is right, up, left, down,
            // and the leg length grows after each turn back to horizontal, giving legs
            // 1,1,2,2,3,3. From (0,0) the steps are
            // (1,0),(1,1),(0,1),(-1,1),(-1,0),(-1,-1),(0,-1). The first step outside the radius
            // comes only after the whole square has been visited, so radius 4 gives up to 80
            // tiles.
            while (true)
            {
                i += spiralX;
                j += spiralY;

                // Check if exceeded search radius
                if (Mathf.Abs(i - tileX) > searchRadius || Mathf.Abs(j - tileY) > searchRadius)
                {
                    break;
                }

                TempleTile tile = GetTile(i, j);
                // The turn is counted before the skip checks below, so skipped tiles still advance
                // the spiral.
                if (++count == spiralLength)
                {
                    count = 0;
                    int tmp = spiralX;
                    spiralX = -spiralY;
                    spiralY = tmp;

                    if (spiralY == 0)
                    {
                        spiralLength++;
                    }
                }

				// Check if hitting map borders (= no point in continuing anymore in that direction)
				if (i < 0)
				{
                    borders |= MapBorders.LEFT;
                }
				else if (i >= mapSizeInTiles)
				{
                    borders |= MapBorders.RIGHT;
                }

				if (j < 0)
				{
                    borders |= MapBorders.DOWN;
                }
				else if (j >= mapSizeInTiles)
				{
                    borders |= MapBorders.UP;
                }

				// Check if found all points
				if ((borders & MapBorders.ALL) == MapBorders.ALL)
				{
					// All four flags can only be set when the search square reaches past both
					// pairs of opposite map edges; otherwise the radius check ends the walk.
					break;
				}

				// Check if this is a point to ignore
				if (i == tileX && j == tileY || i == lastPlayerX && j == lastPlayerY)
				{
					// The spiral never returns to its start, so in practice this skips the tile
					// the player last left.
					continue;
				}

				// Check if it's an usable tile
				if (tile == null || includeOnlyUsableTiles && !tile.Usable)
				{
					// Off-map positions give a null tile from GetTile and are skipped here.
					continue;
				}

                // Found a usable tile -> Add to list
                nearTiles.Add(tile);
			}

			if (sortByDistance)
			{
				// Shuffling first puts tiles at equal distance in random order.
				nearTiles.Shuffle();

				// Sort nearTiles by distance
				// Note: Assuming squre extents always when check nearby points!
				float verticalPenalty = preferHorizontalLayout ? 1.5f : 1.0f;
				// Distance is the larger of the x offset and the scaled y offset, in tiles,
				// recomputed from the rounded world x and z, which ignore animated height. With
				// the 1.5 penalty, offset (2,0) scores 2, (0,2) scores 3 and (1,1) scores 1.5, so
				// rows fill sideways first.
				nearTiles.Sort((TempleTile a, TempleTile b) =>
				{
					GetTileForWorldPos(a.transform.position, out int tileAX, out int tileAY);
					GetTileForWorldPos(b.transform.position, out int tileBX, out int tileBY);

					float distA = Mathf.Max(Mathf.Abs(tileAX - tileX), Mathf.Abs(tileAY - tileY) * verticalPenalty);
					float distB = Mathf.Max(Mathf.Abs(tileBX - tileX), Mathf.Abs(tileBY - tileY) * verticalPenalty);

					return distA.CompareTo(distB);
				});
			}
		}

        /// <summary>
        /// Destroys every child of tileHolder with DestroyImmediate, which also runs from the
        /// editor context menu, then builds the grid in GetTile's row-major order.
        /// </summary>
        [ContextMenu("Rebuild Tilemap")]
		private void GenerateTileMap()
		{
			tiles.Clear();

			// Destroy old tiles
			for (int i = tileHolder.childCount - 1; i >= 0; i--)
            {
				DestroyImmediate(tileHolder.GetChild(i).gameObject);
			}

			// Generate noise parameters
			float noiseStartX = Random.Range(-10, 10);
			float noiseStartY = Random.Range(-10, 10);

			// Generate new tiles
			float baseY = -mapSizeInTiles / 2;
			for (int y = 0; y < mapSizeInTiles; y++, baseY += 1.0f)
			{
				float baseX = -mapSizeInTiles / 2;
				for (int x = 0; x < mapSizeInTiles; x++, baseX += 1.0f)
				{
					GameObject newTileObj = Instantiate(GetTilePrefab());
					TempleTile tile = newTileObj.GetComponent<TempleTile>();
					newTileObj.name = string.Format("Tile_{0},{1}", x, y);

					float noiseX = noiseStartX + (baseX * heightNoiseScale);
					float noiseY = noiseStartY + (baseY * heightNoiseScale);
					float heightNoise = Mathf.PerlinNoise(noiseX, noiseY);
					// PerlinNoise stays roughly within 0 to 1, so each tile is lowered by up to
					// heightVariation units.
					float height = heightVariation * heightNoise;

					// Place in the grid
					Vector3 tilePos = new Vector3(baseX, -height, baseY);
					newTileObj.transform.position = tilePos;
                    // TileHeight must be set before Usable below, because the Usable setter
                    // derives the tile's target height from it.
                    tile.TileHeight = -height;
					newTileObj.transform.SetParent(tileHolder, true);

                    // Randomize rotation
                    tile.tileMesh.localEulerAngles = new Vector3(0.0f, 90.0f * Random.Range(0, 4), 0.0f);

					if (rotationVariation > 0.0f)
					{
						newTileObj.transform.eulerAngles = new Vector3(0.0f, Random.Range(-rotationVariation, rotationVariation), 0.0f);
					}

					// Mark as a target tile so it's used when placing items
					tile.Usable = true;
					tiles.Add(tile);
				}
			}
		}

		/// <summary>
		/// Decides for each tile whether it stays usable and when it starts moving; the sinking
		/// itself happens in TempleTile.UpdateTile.
		/// </summary>
		private void MakeSomeTilesUnusable(bool avoidNearPlayer = false, bool usableOnlyNearPlayer = false)
        {
			// Hide tiles
			foreach (TempleTile tile in tiles)
			{
				if (avoidNearPlayer)
				{
					// Make fewer tiles unusable when near player
					Vector3 distToPlayer = (tile.transform.position - playerWrapper.position);
					distToPlayer.y = 0.0f;

					// Squared ground distance divided by map size: with size 16, a tile 2 units
					// away gives 4/16 = 0.25, and any tile 4 or more units away gives 1.
					float normalizedDist = Mathf.Clamp01(distToPlayer.sqrMagnitude / mapSizeInTiles);
					// The curve value is the chance that the tile sinks; in usableOnlyNearPlayer
					// mode, only tiles whose value is below 0.1 stay up.
					float usableTileThreshold = unusableTilesSpread.Evaluate(normalizedDist);

					if (usableOnlyNearPlayer)
                    {
						// Only show tiles near player
						tile.Usable = usableTileThreshold < 0.1f;
					}
					else
                    {
						tile.Usable = Random.value >= usableTileThreshold;
					}
					
					// Have closer tiles animate faster
					normalizedDist = distToPlayer.magnitude;
					tile.AnimationDelay = (normalizedDist * 0.1f) +		// Distance to player -> close to further
						(Random.value * 0.05f);									// Small variation
				}
				else
				{
					// Without the player filter, about 80% of tiles stay usable and all of them
					// move at once.
					tile.Usable = Random.value > 0.2f;
					tile.AnimationDelay = 0.0f;
				}
			}

			// Make sure the starting tile under player is usable
			if (GetTileForWorldPos(playerWrapper.position, out int tileX, out int tileY))
			{
				// The player's own tile is forced usable with no delay in every mode; nothing is
				// forced when the player is off the grid.
				TempleTile playerTile = GetTile(tileX, tileY);
				playerTile.Usable = true;
				playerTile.AnimationDelay = 0.0f;
			}
		}

		/// <summary>
		/// The sender is always replaced by its parent object before it is passed to the item
		/// behaviour.
		/// </summary>
		private void ItemClicked(MouseClickedEvent e)
		{
			// Sometimes the clicked item will be child of the UI object so we need to get actual UI object here
			e.sender = e.sender.transform.parent.gameObject;
			itemBehaviour.ItemClicked(e);
		}

		/// <summary>
		/// Do pretty player animation on correct answer!
		/// </summary>
		public void PlayCorrectAnswerAnim(TempleTrialObject item, Vector3 targetPos)
        {
			StartCoroutine(CorrectAnswerAnimRoutine(item, targetPos));
		}

		private IEnumerator CorrectAnswerAnimRoutine(TempleTrialObject item, Vector3 targetPos)
        {
			FacePlayer(targetPos);

			// The light sits half a unit above the clicked tile.
			ShowDynamicLightAt(targetPos + new Vector3(0.0f, 0.5f, 0.0f), lightColorCorrect, lightFadeDuration, lightFadeDelay);

			yield return new WaitForSeconds(1.0f);

			// Move player to target tile
			GetTileForWorldPos(playerWrapper.position, out lastPlayerX, out lastPlayerY);

			// lastPlayerX/Y now holds the tile being left, so the next trial places no item back
			// on it. The move keeps the wrapper's height, and the camera eases to the new position
			// in LateUpdate.
			playerWrapper.position = new Vector3(targetPos.x, playerWrapper.position.y, targetPos.z);
			cameraTargetPos = playerWrapper.position;

			// Maybe move goal elsewhere
			if (newGoalTimer-- <= 0)
            {
				RandomGoalPosition();
			}

			// Move tiles
			yield return StartCoroutine(AnimateFloorTiles());
		}

		/// <summary>
		/// Do player animation on wrong answer
		/// </summary>
		public void PlayWrongAnswerAnim(TempleTrialObject item, Vector3 targetPos)
		{
			StartCoroutine(WrongAnswerAnimRoutine(item, targetPos));
		}

		private IEnumerator WrongAnswerAnimRoutine(TempleTrialObject item, Vector3 targetPos)
		{
			FacePlayer(targetPos);

			ShowDynamicLightAt(targetPos + new Vector3(0.0f, 0.5f, 0.0f), lightColorWrong, lightFadeDuration, lightFadeDelay);

			// A wrong answer leaves the player on its current tile.
			yield break;
		}


        protected override IEnumerator PlayEndingAnimationRoutine()
        {
			yield return new WaitForSeconds(floorTileAnimDuration);

			// Leaves only a patch of tiles around the player standing.
			MakeSomeTilesUnusable(avoidNearPlayer: true, usableOnlyNearPlayer: true);

			yield return new WaitForSeconds(floorTileAnimDuration * 2.0f);

			// Turns the player to yaw 180 before the base ending runs.
			playerWrapper.eulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
			yield return StartCoroutine(base.PlayEndingAnimationRoutine());
		}


        private void FacePlayer(Vector3 target)
		{
			// Force to always face towards the target (even if not facing in player forward)
			Vector3 direction = target - playerWrapper.position;
			direction.y = 0.0f;
			playerWrapper.forward = direction.normalized;
			// Also points the avatar's EyeFollower at the target; the avatar needs one among its
			// children.
			playerAvatar.GetComponentInChildren<EyeFollower>().lookAtPosition = target;
		}

		private GameObject GetTilePrefab()
		{
			return tilePrefabs[Random.Range(0, tilePrefabs.Length)];
		}

		/// <summary>
		/// Inverse of GetTileForWorldPos: with size 16, tile (0,0) is at world (-8, height, -8) and
		/// tile (15,15) is at (7, height, 7).
		/// </summary>
		private Vector3 GetWorldPosForTile(int tileX, int tileY, float height = 0.0f)
		{
			int rad = mapSizeInTiles / 2;
			return new Vector3(-rad + tileX, height, -rad + tileY);
		}

		/// <summary>
		/// Rounds world x and z to the nearest tile, and the out values are set even when false is
		/// returned. With size 16, x = 7.4 gives column 15, while x = 7.6 rounds to 8, gives column
		/// 16 and is off the map.
		/// </summary>
		private bool GetTileForWorldPos(Vector3 pos, out int tileX, out int tileY)
		{
			int rad = mapSizeInTiles / 2;
			tileX = Mathf.RoundToInt(pos.x) + rad;
			tileY = Mathf.RoundToInt(pos.z) + rad;
			return tileX >= 0 && tileX < mapSizeInTiles && tileY >= 0 && tileY < mapSizeInTiles;
		}

		/// <summary>
		/// Returns null before the grid is complete or for coordinates off the map.
		/// </summary>
		private TempleTile GetTile(int tileX, int tileY)
		{
            if (tiles == null || tiles.Count < mapSizeInTiles * mapSizeInTiles ||
                tileX < 0 || tileX >= mapSizeInTiles || tileY < 0 || tileY >= mapSizeInTiles)
			{
				return null;
			}

			return tiles[tileY * mapSizeInTiles + tileX];
		}

        /// <summary>
        /// Stops any running fade first, so only one flash exists at a time. Each flash restarts
        /// from the stored intensity, eases to zero after the delay, then deactivates the light and
        /// clears lightTweenID.
        /// </summary>
        private void ShowDynamicLightAt(Vector3 pos, Color color, float fadeDuration, float delay = 0.0f)
        {
			HideDynamicLight();

			dynamicLight.gameObject.SetActive(true);
			dynamicLight.transform.position = pos;
			dynamicLight.intensity = dynamicLightIntensity;
			dynamicLight.color = color;

			FloatTweenProperty tweenProperty = new FloatTweenProperty(dynamicLight, "intensity", 0.0f);
			GoKitLite.Tween tween = GoKitLite.instance.propertyTween(dynamicLight.transform, tweenProperty, fadeDuration);
			tween.setDelay(delay);
			tween.setEaseFunction(GoKitLiteEasing.Cubic.EaseIn);

			this.lightTweenID = tween.getId();
			tween.setCompletionHandler(tr => {
				tr.gameObject.SetActive(false);
				this.lightTweenID = -1; });
        }

		private void HideDynamicLight()
        {
			// The tween is stopped only while a GoKitLite instance exists; the light is
			// deactivated either way if it is assigned.
			if (lightTweenID >= 0 && GoKitLite.HasInstance)
            {
				GoKitLite.instance.stopTween(lightTweenID);
				lightTweenID = -1;
			}

			if (dynamicLight != null) { dynamicLight.gameObject.SetActive(false); }
        }

		public override void PlayVictorySequence(bool playMusic, Animator avatarAnimator = null, string animationTriggerName = "Dance", bool showLevelSummary = true)
		{
			// Lowers the left-hand IK weight from 0.75 to 0.5 before the base sequence runs.
			lookAt.leftHandIKWeight = 0.5f;
			base.PlayVictorySequence(playMusic, avatarAnimator, animationTriggerName, showLevelSummary);
		}

        /// <summary>
        /// Bit flags for the map edges the spiral has stepped past.
        /// </summary>
        private enum MapBorders : byte
        {
			NONE		= 0,
			UP			= 1 << 0,
			DOWN		= 1 << 1,
			LEFT		= 1 << 2,
			RIGHT		= 1 << 3,
			ALL			= UP | DOWN | LEFT | RIGHT
		}
	}
}
