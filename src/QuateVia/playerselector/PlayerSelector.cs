/*
 * Runs the player-choice screen: it shows the current user's player group as a horizontally
 * scrolling row of avatar cards, keeps server profiles and unsent data in step, and passes the
 * chosen player on to the level selector. Start calls LoadPlayers, which shows cached players at
 * once and, for an online non-local user, fetches groups and then profiles with quadratic retry
 * delays before rebuilding the row. CreatePlayers builds cards one frame at a time,
 * UpdateSearchTerm filters them, and LateUpdate scales them by their distance from the screen
 * centre. Update drains two queues of players with unsynced game data or logs, one send at a time,
 * with a shared back-off. Choosing a card loads that player on a thread-pool thread, while
 * ModuleEndRoutine waits on selectedPlayerDataLoaded before leaving the screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using QuateVia.avatar;
using QuateVia.connection;
using QuateVia.RobotRunner;
using QuateVia.files;
using QuateVia.game;
using QuateVia.ZalnenorTools.serialization;
using QuateVia.levelselector;
using QuateVia.player;
using QuateVia.playerregistration;
using QuateVia.sound;
using QuateVia.ui.menus;
using QuateVia.user;
using QuateVia.Protobuf.User;
using Prime31.GoKitLite;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.playerselector {
	/// <summary>
	/// A scene module. Several static members (lastServerLoad, loadingStatus, highlightNewPlayer)
	/// outlive the instance, so they carry state from one visit to the next, and server callbacks
	/// may arrive after the instance is destroyed.
	/// </summary>
	public class PlayerSelector : GameModule {

		/// <summary>
		/// Progress of loading the chosen player's data. PlayerSelected writes it from a
		/// thread-pool thread. ModuleEndRoutine and PlayerAlreadySelected read it on the main
		/// thread.
		/// </summary>
		private enum PlayerDataLoadedState {
			unknown,
			loading,
			loaded,
			failed
		}

		/// <summary>
		/// Whether CreatePlayers is still adding cards. Update shows the loading icon while this is
		/// loading.
		/// </summary>
		private enum PlayerShowingStatusType {
			none,
			loading,
			loaded
		}

		/// <summary>
		/// Static, so it survives scene reloads. LoadPlayers fetches from the server again only
		/// when more than one minute has passed since this time. DateTime(0) always counts as long
		/// ago.
		/// </summary>
		static DateTime lastServerLoad = new DateTime(0);
		private const string latestPlayersFileName = "LatestPlayers";
		/// <summary>
		/// Player IDs, most recently chosen first. Loaded from the per-user file by
		/// ShowCurrentPlayerGroupPlayers, updated by SetLatestPlayer and capped at 100 entries.
		/// </summary>
		private List<long> storedLatestPlayers;
		/// <summary>
		/// Players that have been given a card, in the order AddToPlayersPanel added them.
		/// DeletePlayer and RegisterCheatPlayerCallback use an index from this list to reach the
		/// other lists.
		/// </summary>
		private List<Player> playersList;
		/// <summary>
		/// Matches for the current search term. It is only read while searchUpdated is true.
		/// </summary>
		private List<Player> searchedPlayers;

		/// <summary>
		/// Every card that exists, in display order. Cards are reused across rebuilds, and cards
		/// whose player is no longer listed are destroyed.
		/// </summary>
		private List<SelectablePlayer> allSelectablePlayers;
		/// <summary>
		/// Avatar of each card, appended in AddPlayer call order. The list is rebuilt on each
		/// ShowCurrentPlayerGroupPlayers.
		/// </summary>
		private List<PlayerAvatar> playerAvatars;

		[Header("PlayerSelector")]
		public Canvas playersCanvas;
		[SerializeField] private RectTransform playersHolder;
		[SerializeField] private ScrollRect playersScroll;
		[SerializeField] private GameObject playerGroupPanel;

		public SelectablePlayer playerPrefab;
		public GameObject avatarPrefab;
		public GameObject newPlayerParticles;
		public GameObject playerSelectedParticles;
		public GameObject spotlightSprite;
		/// <summary>
		/// Card scale at the screen edge (x) and at the centre (y). UpdateAvatarScale blends
		/// between them.
		/// </summary>
		public Vector2 minMaxSize = new Vector2(0.7f, 1.1f);

		/// <summary>
		/// Players whose game data is not yet on the server. Only the head entry is sent, and
		/// QueuePlayerDataSendIfNeeded prevents duplicates.
		/// </summary>
		private List<Player> playersWithDataToSend = new List<Player>();
		/// <summary>
		/// The same kind of queue as playersWithDataToSend, for unsent logs.
		/// </summary>
		private List<Player> playersWithLogsToSend = new List<Player>();
		/// <summary>
		/// True while a non-empty search term filters the cards.
		/// </summary>
		private bool searchUpdated;

		public Camera playersCamera;
		public Camera thumbNailCamera;
		[SerializeField] private GameObject searchField;
		[SerializeField] private GameObject newPlayerTooltipPrefab;
		[SerializeField] private Renderer background;
		public GameObject IncomingPlayerShareNotification;
		public AudioClip chosenSound;
		public RuntimeAnimatorController avatarAnimator;
		/// <summary>
		/// Longest name line before SplitName breaks the name into several lines.
		/// </summary>
		private const int MAX_TEXTLINE_CHARS = 20;
		/// <summary>
		/// Consecutive failed game-data or log sends after which both send loops stop trying. The
		/// count is shared by the two loops.
		/// </summary>
		private const int MAX_SEND_FAILURES = 20;

		/// <summary>
		/// When set, the next PlayersAdded call animates the first visible card in and shows
		/// particles, then clears the flag, so the effect plays once.
		/// </summary>
		internal static bool highlightNewPlayer;

		/// <summary>
		/// IDs of the non-archived players of the current group, in display order: most recently
		/// chosen first, then the rest in group order.
		/// </summary>
		private List<long> playerIDs;
		private float playerElementWidth;
		private PlayerDataLoadedState selectedPlayerDataLoaded;

		[SerializeField] private GameObject loadingIcon;
		/// <summary>
		/// The running CreatePlayers coroutine. It is stopped before a rebuild so two builds never
		/// add cards at once.
		/// </summary>
		private Coroutine PlayerCreationCoroutine;
		public GameObject PlayerManagerButton;
		public GameObject expirationInfo;
		private GameObject firstPlayerHint;
		public GameObject GiveLicenseCodeButton;

		[SerializeField] private ServerAnimation serverAnimation;

		/// <summary>
		/// Static progress of the profile load. MustWaitForPlayerLoad reads it from a worker
		/// thread.
		/// </summary>
		public static LoadingStatus loadingStatus { get; set; }
		/// <summary>
		/// The subset of allSelectablePlayers that is currently active, in display order. Its
		/// indices are the ones autoScroll works with.
		/// </summary>
		internal List<SelectablePlayer> visibleSelectablePlayers { get; set; }
		public ScrollRectAutoScroll autoScroll { get; private set; }
		[SerializeField] private GameObject exitInfoText;
		public GameObject unsentDataWarning;
		/// <summary>
		/// Set while profile loading is being retried. It lets MustWaitForPlayerLoad give up
		/// waiting.
		/// </summary>
		public bool UnableToLoadPlayerProfilesFromServer;
		public bool UnableToSendPlayerDataToServer;
		public bool UnableToSendLogDataToServer;
		bool SendingPlayerDataNow;
		bool SendingLogDataNow;
		/// <summary>
		/// Back-off timer shared by the game-data and log send loops. It counts down in unscaled
		/// seconds, and it is reset to zero when the internet becomes reachable again.
		/// </summary>
		float waitSecondsBeforeSendingMore;
		/// <summary>
		/// Consecutive send failures, shared by data and logs. Any successful send resets it to
		/// zero.
		/// </summary>
		int playerDataSendFailedCount;
		PlayerShowingStatusType playerShowingStatus;
		/// <summary>
		/// Last reachability seen by any retry loop or send loop. All of them share it, so only the
		/// first loop to notice a reconnect resets its own delay.
		/// </summary>
		bool internetReachableLastTime;
		float physicsDeltaTimeWas;

		/// <summary>
		/// Makes the next LoadPlayers fetch from the server, because DateTime(0) is always more
		/// than a minute ago.
		/// </summary>
		public static void ForcePlayersReload() {
			lastServerLoad = new DateTime(0);
		}

		/// <summary>
		/// Turns the test robot on or off to match the batch runner, then activates this module's
		/// scene.
		/// </summary>
		public static void StartPlayerSelector() {
			if (RobotBatchRunner.isRunning) {
				Ekapeli.EkapeliInstance.SetTestRobotActive(true);
			} else {
				Ekapeli.EkapeliInstance.SetTestRobotActive(false);
			}
			Game.Instance.ActivateModule(SceneName.PlayerSelector);
		}

		/// <summary>
		/// Shows the cached group at once with forced positions. It then either starts the server
		/// fetch or marks loading done straight away. A user with no server link, or a local user,
		/// gets Loaded at once and the new-player hint when the group is empty. Within a minute of
		/// the last fetch, only the pending-send queues are refilled.
		/// </summary>
		private void LoadPlayers() {
			loadingStatus = LoadingStatus.Loading;

			User user = UserHandler.Instance.CurrentUser;

			IncomingPlayerShareNotification.SetActive(false);

			// Runs first, so local players that belong to no group appear in the list that is
			// shown next.
			ConvertGrouplessPlayers();
			ShowCurrentPlayerGroupPlayers(true);

			TimeSpan timeBetweenLoads = DateTime.Now - lastServerLoad;

			if (GameSettings.onlineSettings.useServers) {
				if (!user.isLocal) {
					user.settings.LoadFromServer();

					if (timeBetweenLoads.TotalMinutes > 1) {
						if (playerGroupPanel != null) {
							playerGroupPanel.SetActive(true);
						}

						StartUpdatePlayerProfilesFromServer(user, 0);
					} else {
						loadingStatus = LoadingStatus.Loaded;
						if (playerGroupPanel != null) {
							playerGroupPanel.SetActive(true);
						}

						foreach (Player player in UserHandler.Instance.CurrentUser.CurrentGroup.iterablePlayers) {
							QueuePlayerDataSendIfNeeded(player);
						}
					}
				} else {
					loadingStatus = LoadingStatus.Loaded;
					ShowNewPlayerHint();
				}
			} else {
				loadingStatus = LoadingStatus.Loaded;
				ShowNewPlayerHint();
			}
		}

		/// <summary>
		/// A null user means the current user. tryCount sets the delay before the attempt, as
		/// tryCount squared seconds.
		/// </summary>
		public void StartUpdatePlayerProfilesFromServer(User user, int tryCount) {
			if (user == null) {
				user = UserHandler.Instance.CurrentUser;
			}
			StartCoroutine(UpdatePlayerProfilesFromServer(user, tryCount));
		}

		/// <summary>
		/// Waits tryCount² seconds in one-second steps, so try 3 waits 9 s. The wait ends early
		/// when the internet changes from unreachable to reachable, which also resets tryCount to 0
		/// for later retries. With no auth or game server connection it reschedules itself with
		/// tryCount + 1, and there is no upper limit on the count.
		/// </summary>
		private IEnumerator UpdatePlayerProfilesFromServer(User user, int tryCount) {
			float waitSeconds = tryCount * tryCount;
			while (waitSeconds > 0) {
				yield return new WaitForSeconds(1f);
				waitSeconds -= 1;
				if (CheckConnection.InternetReachable && !internetReachableLastTime) {
					tryCount = 0;
					waitSeconds = 0;
				}
				internetReachableLastTime = CheckConnection.InternetReachable;
			}

			if (AuthServer.ConnectionAvailable && GameServer.ConnectionAvailable) {
				Debug.Log("Fetching player groups for user " + user.UserName);
				GameServer.Instance.QueueNetworkCall(delegate () {
					GameServer.Instance.GetGroupsAndPlayers(delegate (ZalnenorStatusCode groupsResult, byte statusByte, List<Player> players, List<ProtoPlayerGroupRights> groupNames) {
						if(this == null) {
							// If server call takes too long, scene has changed or game has been exited, but server responded afterwards anyway
							return;
						}
						// Any reply, even an error reply, clears the flag. HandleGroupFetchError
						// may set it again by retrying.
						UnableToLoadPlayerProfilesFromServer = false;
						if (groupsResult == ZalnenorStatusCode.OK) {
							if((statusByte & 1 /* 1 is shareReceived */) != 0) {
								ShowIncomingShareNotification();
							}

							GroupsLoaded(user, players);
						} else {
							HandleGroupFetchError(user, groupsResult, tryCount);
						}
					}
					);
				}, 5);
			} else {
				RetryUpdatePlayerProfilesFromServer(user, tryCount);
			}
		}

		private void ShowIncomingShareNotification() {
			Debug.Log("Incoming pending shares!");
			IncomingPlayerShareNotification.SetActive(true);
		}

		/// <summary>
		/// Refreshes the group list UI, then moves on to the profile update for the returned
		/// players.
		/// </summary>
		private void GroupsLoaded(User user, List<Player> players) {
			PlayerGroupList.PopulateListStatic();

			if (playerGroupPanel != null) {
				playerGroupPanel.SetActive(true);
			}

			Debug.Log(string.Format("Loading players from server, user {0}, group {1}", user.UserName,
				user.CurrentGroup.groupName));
			OnlineIDsLoaded(players);
		}

		/// <summary>
		/// UnknownError is treated as a lost connection and retried with the next, longer delay.
		/// InvalidRefreshToken sends the user back to login. Any other code shows an error and
		/// stops with FailedFromServer, and the panel is still shown so another group can be
		/// picked.
		/// </summary>
		private void HandleGroupFetchError(User user, ZalnenorStatusCode groupsResult, int tryCount) {
			if (groupsResult == ZalnenorStatusCode.UnknownError) {
				Debug.Log("No server connection");
				RetryUpdatePlayerProfilesFromServer(user, tryCount);
			} else if (groupsResult == ZalnenorStatusCode.InvalidRefreshToken) {
				Debug.Log("Invalid refresh token, logging out");
				Ekapeli.EkapeliInstance.ActivateModule(SceneName.Login);
			} else {
				Debug.LogWarning("Failed to get player groups " + groupsResult);
				MenuManager.Instance.ShowErrorDialog(null, Language.Get("playerGroupLoadingFailed", "Servers") + "\n" + groupsResult);
				loadingStatus = LoadingStatus.FailedFromServer;

				if (playerGroupPanel != null) {
					playerGroupPanel.SetActive(true);
				}
			}
		}

		/// <summary>
		/// The flag is set after the new coroutine has started. The coroutine's first check is at
		/// least one second away, so a player selection waiting in MustWaitForPlayerLoad stops
		/// waiting.
		/// </summary>
		private void RetryUpdatePlayerProfilesFromServer(User user, int tryCount) {
			StartUpdatePlayerProfilesFromServer(user, tryCount + 1);
			UnableToLoadPlayerProfilesFromServer = true;
		}

		/// <summary>
		/// Records the fetch time, which starts the one-minute reuse window. It then queues any
		/// unsent data and starts a profile update for the returned players. Every non-local group
		/// player that is not yet registered gets registered. An exception is logged and leaves
		/// loadingStatus unchanged.
		/// </summary>
		private void OnlineIDsLoaded(List<Player> onlinePlayers) {
			try {
				lastServerLoad = DateTime.Now;
				for (int i = 0; i < onlinePlayers.Count; i++) {
					QueuePlayerDataSendIfNeeded(onlinePlayers[i]);
				}

				if (onlinePlayers.Count > 0) {
					Debug.Log("Updating " + onlinePlayers.Count + " player profiles");
					StartCoroutine(LoadPlayerProfilesFromServer(onlinePlayers, 0));
				} else {
					Debug.Log("All profiles up to date");
					loadingStatus = LoadingStatus.Loaded;
					ShowNewPlayerHint();
				}

				if (!UserHandler.Instance.CurrentUser.isLocal) {
					foreach (Player groupPlayer in UserHandler.Instance.CurrentUser.CurrentGroup.iterablePlayers) {
						if (!groupPlayer.IsRegistered) {
							groupPlayer.LoadLocalData();
							PlayerHandler.RegisterLocalPlayer(groupPlayer, groupPlayer.playerID, groupPlayer.ResearchCode, AutoRegisterLocalPlayerCallback);
						}
					}
					PlayerAdopter.OpenPlayerAdopterIfRequired(onlinePlayers.Count);
				}
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Uses the same tryCount² back-off as UpdatePlayerProfilesFromServer. On OK the row is
		/// rebuilt without forced positions. UnknownError or a missing connection retries with no
		/// upper limit. Other errors stop with FailedFromServer and set
		/// UnableToLoadPlayerProfilesFromServer.
		/// </summary>
		private IEnumerator LoadPlayerProfilesFromServer(List<Player> playersToUpdate, int tryCount) {
			float waitSeconds = tryCount * tryCount;
			while (waitSeconds > 0) {
				yield return new WaitForSeconds(1f);
				waitSeconds -= 1;
				if (CheckConnection.InternetReachable && !internetReachableLastTime) {
					tryCount = 0;
					waitSeconds = 0;
				}
				internetReachableLastTime = CheckConnection.InternetReachable;
			}
			if (AuthServer.ConnectionAvailable && GameServer.ConnectionAvailable) {
				GameServer.Instance.QueueNetworkCall(delegate () {
					GameServer.Instance.UpdatePlayerProfiles(playersToUpdate, delegate (ZalnenorStatusCode result, List<Player> updatedPlayers) {
						// Unity's == reports a destroyed component as null, so this check catches
						// a reply that arrives after the scene is gone.
						if(this == null) {
							// If server call takes too long, scene has changed or game has been exited, but server responded afterwards anyway
							return;
						}

						if (result == ZalnenorStatusCode.OK) {
							loadingStatus = LoadingStatus.Loaded;
							ShowCurrentPlayerGroupPlayers(false);
							ShowNewPlayerHint();
						} else if (result == ZalnenorStatusCode.InvalidRefreshToken) {
							Debug.Log("Invalid refresh token, logging out");
							Ekapeli.EkapeliInstance.ActivateModule(SceneName.Login);
						} else if (result == ZalnenorStatusCode.UnknownError) {
							loadingStatus = LoadingStatus.FailedFromServer;
							StartCoroutine(LoadPlayerProfilesFromServer(playersToUpdate, tryCount + 1));
							UnableToLoadPlayerProfilesFromServer = true;
						} else {
							Debug.LogError("Failed to load player profiles! " + result);
							loadingStatus = LoadingStatus.FailedFromServer;
							UnableToLoadPlayerProfilesFromServer = true;
						}
					});
				}, 10);
			} else {
				StartCoroutine(LoadPlayerProfilesFromServer(playersToUpdate, tryCount + 1));
			}
		}

		/// <summary>
		/// Adds the player to each queue whose data it lacks on the server, and never adds it
		/// twice. Update then sends from the head of each queue.
		/// </summary>
		private void QueuePlayerDataSendIfNeeded(Player localPlayer) {
			if (localPlayer.HasUnsynchedGameData() && !playersWithDataToSend.Contains(localPlayer)) {
				playersWithDataToSend.Add(localPlayer);
			}
			if (localPlayer.HasUnSynchedLogs(true) && !playersWithLogsToSend.Contains(localPlayer)) {
				playersWithLogsToSend.Add(localPlayer);
			}
		}

		/// <summary>
		/// Looks for IDs stored on disk that no group lists, loads them and adds them to the local
		/// user's current group, which is not necessarily the current user's group. The group is
		/// saved only when it is non-empty. Any failure is logged and swallowed.
		/// </summary>
		private static void ConvertGrouplessPlayers() {
			try {
				User localUser = UserHandler.Instance.GetUser(UserHandler.LocalUserID);
				IList<long> allLocalPlayers = PlayerHandler.GetAllLocalPlayerIDs();
				if (allLocalPlayers != null && allLocalPlayers.Count > 0) {
					List<long> allPlayersInGroups = PlayerGroup.GetAllPlayerIDsInGroups();
					for (int i = 0; i < allLocalPlayers.Count; i++) {
						long playerID = allLocalPlayers[i];
						if (!allPlayersInGroups.Contains(playerID)) {
							Player newPlayer = PlayerHandler.LoadPlayer(playerID);
							if (newPlayer != null) {
								localUser.CurrentGroup.AddPlayer(newPlayer);
								Debug.Log("Added player " + playerID + " to local user");
							} else {
								Debug.LogWarning("Player ID " + playerID + " was listed by PlayerGroup.GetAllPlayersInGroups but couldn't be loaded");
							}
						}
					}
					if (localUser.CurrentGroup.count > 0) {
						localUser.CurrentGroup.SaveToFile();
					}
				}
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// After a successful automatic registration, the player's local data is reloaded and sent
		/// with no completion callback.
		/// </summary>
		private void AutoRegisterLocalPlayerCallback(ZalnenorStatusCode result, Player player, long oldID, long newPlayerID) {
			if (result == ZalnenorStatusCode.OK) {
				player.LoadLocalData();
				PlayerHandler.SendPlayerData(player, false, null);
			}
		}

		/// <summary>
		/// Clears any current player before this screen starts. Any TimedAvatarScaler component
		/// still in the scene is destroyed.
		/// </summary>
		private void Awake() {
			PlayerHandler.ExitPlayer();
			PlayerAvatar.restoreScalerEffect = false;
			TimedAvatarScaler crashedTimedAvatar = FindObjectOfType<TimedAvatarScaler>();
			if (crashedTimedAvatar != null) {
				Destroy(crashedTimedAvatar);
			}
		}

		/// <summary>
		/// Rebuilds playerIDs and the cards for the current group. It does nothing once a player
		/// has been chosen. ForcePlayerPositionInList makes new cards take their playerIDs index,
		/// not the end of the row.
		/// </summary>
		private void ShowCurrentPlayerGroupPlayers(bool ForcePlayerPositionInList) {
			if (PlayerAlreadySelected()) {
				return;
			}

			playerShowingStatus = PlayerShowingStatusType.loading;

			if (PlayerCreationCoroutine != null) {
				StopCoroutine(PlayerCreationCoroutine);
			}

			List<Player> players = new List<Player>(UserHandler.Instance.CurrentUser.CurrentGroup.iterablePlayers);

			playerIDs = new List<long>(players.Count);
			PlayerManager.ResetArchivedList();
			for (int i = 0; i < players.Count; i++) {
				long id = players[i].playerID;
				if (!PlayerManager.IsArchived(id)) {
					playerIDs.Add(id);
				}
			}

			// The search field is shown only when there are more than five players.
			searchField.SetActive(playerIDs.Count > 5);

			if (allSelectablePlayers == null) {
				allSelectablePlayers = new List<SelectablePlayer>();
			}

			playersList = new List<Player>();
			searchedPlayers = new List<Player>();

			visibleSelectablePlayers = new List<SelectablePlayer>();
			playerAvatars = new List<PlayerAvatar>();

			storedLatestPlayers = LoadLatestPlayersFile();

			// Walks the latest list backwards and moves each listed ID to the front, so the most
			// recent ends up first. Example: IDs [A,B,C,D] with latest [C,A] give [A,B,C,D] after
			// A, then [C,A,B,D] after C.
			for (int i = storedLatestPlayers.Count - 1; i >= 0; i--) {
				long id = storedLatestPlayers[i];
				if (playerIDs.Contains(id)) {
					playerIDs.Remove(id);
					playerIDs.Insert(0, id);
				}
			}

			// Destroys cards whose player is no longer listed. The i-- keeps the loop on the
			// element that moved into the freed slot.
			for (int i = 0; i < allSelectablePlayers.Count; i++) {
				if (!playerIDs.Contains(allSelectablePlayers[i].PlayerData.playerID)) {
					Destroy(allSelectablePlayers[i].gameObject);
					allSelectablePlayers.RemoveAt(i);
					i--;
				}
			}

			autoScroll = playersScroll.GetComponent<ScrollRectAutoScroll>();

			// Removing before adding keeps exactly one subscription, however often the list is
			// rebuilt.
			PlayerHandler.PlayerDeletedEvent -= DeletePlayer;
			PlayerHandler.PlayerDeletedEvent += DeletePlayer;

			if (GameSettings.onlineSettings.RequireLicenseCode && !LicenseScreen.LicenseCodeSet()) {
				GiveLicenseCodeButton.SetActive(true);
			}

			ResolutionChange.Instance.AttachListener(ResolutionChanged, true);

			PlayerCreationCoroutine = StartCoroutine(CreatePlayers(ForcePlayerPositionInList));
		}

		/// <summary>
		/// Assumes playerIDs has been built by ShowCurrentPlayerGroupPlayers. It looks the button
		/// up by scene object name.
		/// </summary>
		private void ShowNewPlayerHint() {
			if (playerIDs.Count <= 0) {
				GameObject newPlayerButton = GameObject.Find("NewPlayerButton");
				AddTutorialHint(newPlayerButton.transform as RectTransform);
			}
		}

		/// <summary>
		/// Returns the hint instance, or null when no tooltip prefab is set. Callers keep the
		/// result to hide the hint later.
		/// </summary>
		private GameObject AddTutorialHint(RectTransform targetTrans) {
			if (newPlayerTooltipPrefab != null) {
				GameObject hintInstance = Instantiate(newPlayerTooltipPrefab);
				hintInstance.transform.SetParent(targetTrans, false);

				return hintInstance;
			}
			return null;
		}

		private void OnDestroy() {
			// When the game is exiting, the handler and the resolution listener are left as they
			// are.
			if (!Game.Exited) {
				PlayerHandler.PlayerDeletedEvent -= DeletePlayer;
				ResolutionChange.DetachListener(ResolutionChanged);
			}
			// Restores the physics step that Start saved, and sets the largest frame step to 20
			// times that value.
			Time.fixedDeltaTime = physicsDeltaTimeWas;
			Time.maximumDeltaTime = physicsDeltaTimeWas*20;
			// Enter / leave menus
			MenuManager.Instance.OnEnteringMenusListener -= OnEnterOrLeaveMenus;
			MenuManager.Instance.OnLeavingMenusListener -= OnEnterOrLeaveMenus;
			// Take feedback screenshot
			MenuManager.Instance.OnTakeFeedbackScreenshot -= OnTakeFeedbackScreenshot;
		}

		/// <summary>
		/// The physics step is saved before it is changed, so OnDestroy can restore it. If the
		/// expiration check ends the run, the players are not loaded and the menu listeners are not
		/// attached.
		/// </summary>
		private void Start() {
			physicsDeltaTimeWas = Time.fixedDeltaTime;
			Time.fixedDeltaTime = 10f; // There are no collisions or physics here, we don't need this FPS slowing due to physics checks.
			
			int expirationDays = GameSettings.expirationDays;
			if (expirationDays > 0) {
				expirationInfo.SetActive(true);

				TimeSpan expirationLength = new TimeSpan(expirationDays, 0, 0, 0);
				if (Ekapeli.CheckExpiration(expirationLength)) {
					return;
				}
			}

			LoadPlayers();

			// Enter / leave menus
			MenuManager.Instance.OnEnteringMenusListener += OnEnterOrLeaveMenus;
			MenuManager.Instance.OnLeavingMenusListener += OnEnterOrLeaveMenus;
			// Take feedback screenshot
			MenuManager.Instance.OnTakeFeedbackScreenshot += OnTakeFeedbackScreenshot;
		}

		/// <summary>
		/// Waits two frames, then adds one card per frame with the holder hidden until the first
		/// PlayersAdded. With more than one player, PlayersAdded runs after every card, and the
		/// layout positions are forced while fewer than three cards exist. With zero or one player,
		/// it runs once at the end. IDs that the user cannot resolve are skipped.
		/// </summary>
		private IEnumerator CreatePlayers(bool ForcePlayerPositionInList) {
			
			yield return null;
			yield return null;

			playersHolder.gameObject.SetActive(false);

			const int initialPlayers = 1;
			const int visiblePlayers = 3;

			bool wait = playerIDs.Count > initialPlayers;

			int playersCount = 0;

			for (int i = 0; i < playerIDs.Count; i++) {
				long playerID = playerIDs[i];

				Player player = UserHandler.Instance.CurrentUser.GetPlayer(playerID);
				if (player != null) {
					AddToPlayersPanel(player, ForcePlayerPositionInList);
					playersCount++;

					if (wait && playersCount >= initialPlayers) {
						PlayersAdded(playersCount < visiblePlayers);
						yield return null;
					}
				}
			}

			if (!wait) {
				PlayersAdded(playersCount < visiblePlayers);
			}
			playerShowingStatus = PlayerShowingStatusType.loaded;
		}

		/// <summary>
		/// Reapplies the current (empty) filter, plays the one-time new-player effect, shows the
		/// holder and rebuilds the layout. The new-player effect uses visibleSelectablePlayers[0],
		/// so it needs at least one visible card. The first-player hint appears only when that new
		/// player is the only one.
		/// </summary>
		private void PlayersAdded(bool forcePositionUpdate) {
			if (PlayerAlreadySelected()) {
				return;
			}

			UpdateSearchTerm(null, false);

			if (highlightNewPlayer) {
				Transform cardTrans = visibleSelectablePlayers[0].avatarHolder;
				GoKitLite.instance.scaleFrom(cardTrans, 0.2f, new Vector3(0.001f, 0.001f, 0.001f), false).setDelay(0.2f).setEaseFunction(
					GoKitLiteEasing.Linear.EaseNone);
				GameObject particlesInstance = Instantiate(newPlayerParticles);
				Destroy(particlesInstance, 5);

				highlightNewPlayer = false;
				if (playerIDs.Count == 1) {
					firstPlayerHint = AddTutorialHint(visibleSelectablePlayers[0].transform as RectTransform);
				}
			}

			playersHolder.gameObject.SetActive(true);

			UpdateScrollBarElementWidth();

			LayoutRebuilder.ForceRebuildLayoutImmediate(playersHolder);

			if (forcePositionUpdate) {
				Canvas.ForceUpdateCanvases();
				UpdateAvatarGraphics();
			}
		}

		/// <summary>
		/// True from the moment a card is chosen. Any state other than loading or loaded lets
		/// rebuilds go on.
		/// </summary>
		private bool PlayerAlreadySelected() {
			return (selectedPlayerDataLoaded == PlayerDataLoadedState.loading || selectedPlayerDataLoaded == PlayerDataLoadedState.loaded);
		}

		/// <summary>
		/// Reads the preferred width of the first card and uses it for the layout group's automatic
		/// padding. It does nothing when there are no cards.
		/// </summary>
		private void UpdateScrollBarElementWidth() {
			if (playersHolder.childCount > 0) {
				HorizontalLayoutGroup layoutGroup = playersHolder.GetComponent<HorizontalLayoutGroup>();
				playerElementWidth = playersHolder.GetChild(0).GetComponent<LayoutElement>().preferredWidth;
				layoutGroup.SetAutoPadding(playerElementWidth);
			}
		}

		public void ResolutionChanged() {
			UpdateScrollBarElementWidth();
			LayoutRebuilder.ForceRebuildLayoutImmediate(playersHolder);
		}

		/// <summary>
		/// Loads the avatar settings before the card is built, so the avatar can use them. A
		/// failure is logged, and that player gets no card.
		/// </summary>
		private void AddToPlayersPanel(Player playerData, bool ForcePlayerPositionInList) {
			if (playerData == null) {
				return;
			}
			try {
				playerData.LoadLocalAvatarSettings();
				playersList.Add(playerData);

				AddPlayer(playerData, playersHolder, ForcePlayerPositionInList);
			} catch(Exception e) {
				Debug.LogError(e);
			}
		}

		/// <summary>
		/// Reuses an existing card for the same player ID and keeps the idle animation's current
		/// phase, so it does not restart. Otherwise it builds a new card with a random start point
		/// between 0 and 5. When positions are forced, the card goes to its playerIDs index, or to
		/// the end if the holder has fewer children.
		/// </summary>
		private void AddPlayer(Player playerData, RectTransform parent, bool ForcePlayerPositionInList) {
			SelectablePlayer selectablePlayer = null;
			float defaultAnimationStartPos = UnityEngine.Random.Range(0, 5f);

			// Loops over a copy because the matched card is removed from and re-inserted into
			// allSelectablePlayers inside the loop.
			List<SelectablePlayer> thisList = new List<SelectablePlayer>(allSelectablePlayers);
			for (int i = 0; i < thisList.Count; i++) {
				if (thisList[i].PlayerData.playerID == playerData.playerID) {
					selectablePlayer = allSelectablePlayers[i];
					int index = playerIDs.IndexOf(selectablePlayer.PlayerData.playerID);
					Animator idleAnimator = thisList[i].gameObject.GetComponentInChildrenRecursive<Animator>();
					defaultAnimationStartPos = idleAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
					allSelectablePlayers.Remove(selectablePlayer);
					if (index < parent.childCount) {
						selectablePlayer.transform.SetSiblingIndex(index);
						allSelectablePlayers.Insert(index, selectablePlayer);
					} else {
						selectablePlayer.transform.SetAsLastSibling();
						allSelectablePlayers.Add(selectablePlayer);
					}
					break;
				}
			}

			if (selectablePlayer == null) {
				selectablePlayer = Instantiate(playerPrefab);
				// The callback gives the spawned PlayerAvatar this player's avatar settings and
				// links it to the card.
				GameObject avatarInstance = avatarPrefab.InstantiateCustom(delegate (GameObject instance) {
					PlayerAvatar avatar = instance.GetComponent<PlayerAvatar>();
					avatar.playerAvatarSettings = playerData.avatarSettings;
					selectablePlayer.playerAvatar = avatar;
				});
				avatarInstance.name = "Avatar";
				avatarInstance.transform.SetParent(selectablePlayer.avatarHolder, false);
				avatarInstance.transform.localPosition = Vector3.zero;
				selectablePlayer.transform.SetParent(parent, false);
				selectablePlayer.avatarExpressions = avatarInstance.GetComponent<AvatarExpressions>();
				selectablePlayer.playerSelector = this;

				if (ForcePlayerPositionInList) {
					int index = playerIDs.IndexOf(playerData.playerID);
					if (index < parent.childCount) {
						selectablePlayer.transform.SetSiblingIndex(index);
						allSelectablePlayers.Insert(index, selectablePlayer);
					} else {
						selectablePlayer.transform.SetAsLastSibling();
						allSelectablePlayers.Add(selectablePlayer);
					}
				} else {
					allSelectablePlayers.Add(selectablePlayer);
				}
			}

			GameObject selectablePlayerGO = selectablePlayer.gameObject;

			playerAvatars.Add(selectablePlayer.playerAvatar);
			string playerName = playerData.playerName;
			selectablePlayer.name = playerName;
			selectablePlayer.PlayerData = playerData;

			selectablePlayerGO.ChangeLayerRecursively(parent.gameObject.layer);
			// An empty name means the ID came from the server without a profile. The name shows as
			// "<UNKNOWN>".
			if (string.IsNullOrEmpty(playerName)) {
				Debug.LogError("No player name for " + playerData.playerID + " - this is likely because player IDs have been fetched from the server but profiles haven't.");
				playerName = "<UNKNOWN>";
			} else if (playerName.Length > MAX_TEXTLINE_CHARS) {
				playerName = SplitName(playerName);
			}
			selectablePlayer.playerName.text = playerName;

			Animator animator = selectablePlayerGO.GetComponentInChildrenRecursive<Animator>();
			animator.Play("Idle", 0, defaultAnimationStartPos);
			UpdateAvatarScale(selectablePlayer);
			selectablePlayer.EnableAnimation(true);

			// Loads the progress overview only if it has not been loaded yet.
			if(playerData.progressOverview == null) {
				playerData.LoadLocalProgressOverview(true);
			}
			StartCoroutine(DelayedUpdateThumbnail(playerData, selectablePlayer.playerAvatar));
		}

		/// <summary>
		/// Runs the capture two frames after the card was built, so the new avatar has been through
		/// two frame updates before its bounds are read.
		/// </summary>
		private IEnumerator DelayedUpdateThumbnail(Player playerData, PlayerAvatar playerAvatar) {
			yield return null;
			yield return null;
			UpdateThumbnail(playerData, playerAvatar);
		}

		/// <summary>
		/// Renders the avatar alone into a 256×256 texture and stores it as the thumbnail, but only
		/// when the player reports that one is needed. The avatar is taken out of its parent with
		/// its world position kept, then put back. The orthographic size fits the larger
		/// half-extent: with extents 1.5 by 1 at aspect 1, the size is 1.5, so the width fits.
		/// </summary>
		private void UpdateThumbnail(Player playerData, PlayerAvatar avatar) {
			try {
				if (playerData.ThumbnailNeedsUpdating && avatar != null) {
					thumbNailCamera.gameObject.SetActive(true);
					Transform avatarParent = avatar.transform.parent;
					avatar.transform.SetParent(null, true);

					avatar.gameObject.SetActive(true);
					
					RenderTextureFormat format = RenderTextureFormat.ARGB32;
					TextureFormat textureFormat = TextureFormat.ARGB32;

					RenderTexture rt = new RenderTexture(256, 256, 32, format);
					RenderTexture.active = rt;

					thumbNailCamera.targetTexture = rt;
					Texture2D screenShot = new Texture2D(rt.width, rt.height, textureFormat, false);

					Bounds avatarBounds = avatar.GetBounds();
					// Puts the camera five units toward negative z from the avatar's centre.
					thumbNailCamera.transform.position = avatarBounds.center - Vector3.forward*5f;
					
					float width = avatarBounds.extents.x;
					float height = avatarBounds.extents.y;
					if (height >= width) {
						thumbNailCamera.orthographicSize = height;
					} else {
						thumbNailCamera.orthographicSize = width / thumbNailCamera.aspect;
					}

					thumbNailCamera.Render();
					RenderTexture.active = rt;
					screenShot.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
					screenShot.Apply();

					thumbNailCamera.targetTexture = null;
					RenderTexture.active = null;
					
					Destroy(rt);

					avatar.transform.SetParent(avatarParent, true);
					thumbNailCamera.gameObject.SetActive(false);
					playerData.Thumbnail = screenShot;
				}
			} catch(Exception e) {
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Waits one frame, then plays Idle from the given normalised time on the first Animator
		/// found under the object.
		/// </summary>
		private IEnumerator SetIdleAnimationPosition(GameObject playerObject, float positionTime) {
			yield return null;
			Animator playerAnimator = playerObject.GetComponentInChildrenRecursive<Animator>();
			playerAnimator.Play("Idle", 0, positionTime);
		}

		/// <summary>
		/// Applied to names longer than 20 characters. After five characters on a line, '_' becomes
		/// a space, and a space is inserted where letters and non-letters meet. Both restart the
		/// line count. When a line is still too long, it is cut into equal parts. Example: 45
		/// letters give (45-1)/20 = 2 cuts and portion 45/3 = 15, so newlines go at 15 and 31,
		/// which makes three lines of 15.
		/// </summary>
		private string SplitName(string name) {
			StringBuilder builder = new StringBuilder();
			builder.Append(name);

			int charsFromLastNewLine = 0;
			for (int i = 0; i < builder.Length; i++) {
				charsFromLastNewLine++;
				char c = builder[i];
				if (c == '\n' || i >= builder.Length - 1) {
					if (charsFromLastNewLine > MAX_TEXTLINE_CHARS) {
						int splitCountMinusOne = (charsFromLastNewLine - 1) / MAX_TEXTLINE_CHARS;
						int start = i - charsFromLastNewLine;
						int portion = charsFromLastNewLine / (splitCountMinusOne + 1);
						for (int j = 0; j < splitCountMinusOne; j++) {
							builder.Insert(start + (j + 1)*portion + (j + 1), '\n');
						}
					}
					charsFromLastNewLine = 0;
				} else if (charsFromLastNewLine >= 5 && c != ' ' && c != '\n' && i < builder.Length - 1) {
					if (c == '_') {
						builder[i] = ' ';
						charsFromLastNewLine = 0;
					} else {
						char nextC = builder[i + 1];
						if (nextC == '\n' || nextC == ' ' || nextC == '_') {
							continue;
						}

						bool letterCurrent = Char.IsLetter(c);
						bool letterNext = Char.IsLetter(nextC);
						if (letterCurrent != letterNext) {
							builder.Insert(i + 1, ' ');
							// Steps past the inserted space and the non-letter that follows it.
							// The loop's i++ then moves on to the next character.
							i += 2;
							charsFromLastNewLine = 0;
						}
					}
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// Moves the ID to the front, trims the list to 100 entries and saves it. PlayerSelected
		/// calls this from a thread-pool thread.
		/// </summary>
		public void SetLatestPlayer(long playerID) {
			if (storedLatestPlayers.Contains(playerID)) {
				storedLatestPlayers.Remove(playerID);
			}
			storedLatestPlayers.Insert(0, playerID);

			const int MAX_CACHED = 100;
			if (storedLatestPlayers.Count > MAX_CACHED) {
				storedLatestPlayers.RemoveRange(MAX_CACHED, storedLatestPlayers.Count - MAX_CACHED);
			}

			SaveLatestPlayersFile(storedLatestPlayers);
		}

		/// <summary>
		/// A file that cannot be read is deleted and treated as empty. A missing file also gives an
		/// empty list, so callers never get null.
		/// </summary>
		internal static List<long> LoadLatestPlayersFile() {
			FileInfo file = DataStorage.Instance.GetUserGameFile(UserHandler.Instance.CurrentUser.UserID, latestPlayersFileName);
			if (file.Exists) {
				try {
					return ZalnenorSerializer.DeserializeBinaryFileAuto<List<long>>(file);
				} catch {
					file.Delete();
					return new List<long>();
				}
			} else {
				return new List<long>();
			}
		}

		/// <summary>
		/// An empty list deletes the file, so nothing empty is ever written.
		/// </summary>
		internal static void SaveLatestPlayersFile(List<long> latestPlayers) {
			FileInfo file = DataStorage.Instance.GetUserGameFile(UserHandler.Instance.CurrentUser.UserID, latestPlayersFileName);
			if (latestPlayers.Count <= 0) {
				file.Delete();
			} else {
				ZalnenorSerializer.SerializeToBinaryFileAuto(latestPlayers, file);
			}
		}

		/// <summary>
		/// A null or empty term clears the filter. Returns the number of visible cards.
		/// </summary>
		public int UpdateSearchTerm(string searchTerm, bool resetView) {
			searchUpdated = (searchTerm != null && searchTerm.Length > 0);

			searchedPlayers.Clear();
			if (searchUpdated) {
				SearchPlayers(playersList, searchTerm);
			}

			return UpdateVisibility(resetView);
		}

		/// <summary>
		/// Case-insensitive substring match. A null name is treated as empty.
		/// </summary>
		private void SearchPlayers(List<Player> list, string searchTerm) {
			for (int i = 0; i < list.Count; i++) {
				Player player = list[i];
				string playerName = (player.playerName ?? "").ToUpperInvariant();
				string searchString = searchTerm.ToUpperInvariant();
				if (playerName.Contains(searchString)) {
					searchedPlayers.Add(player);
				}
			}
		}

		/// <summary>
		/// Shows only the searched players' cards, or all cards when there is no filter. Scrolling
		/// and auto-scroll are turned on only with two or more visible cards. With one or none, the
		/// row is pinned to its start.
		/// </summary>
		private int UpdateVisibility(bool resetView) {
			visibleSelectablePlayers.Clear();
			if (resetView) {
				playersScroll.horizontalNormalizedPosition = 0;
			}
			if (searchUpdated) {
				for (int i = 0; i < allSelectablePlayers.Count; i++) {
					SelectablePlayer selectablePlayer = allSelectablePlayers[i];
					GameObject child = selectablePlayer.gameObject;
					Player player = selectablePlayer.PlayerData;
					child.SetActive(searchedPlayers.Contains(player));

					if (child.activeSelf) {
						visibleSelectablePlayers.Add(allSelectablePlayers[i]);
					}
				}
			} else {
				for (int i = 0; i < allSelectablePlayers.Count; i++) {
					GameObject child = allSelectablePlayers[i].gameObject;
					child.SetActive(true);
					visibleSelectablePlayers.Add(allSelectablePlayers[i]);
				}
			}

			playersScroll.enabled = (visibleSelectablePlayers.Count > 1);
			autoScroll.enabled = (visibleSelectablePlayers.Count > 1);
			if (!autoScroll.enabled) {
				playersScroll.horizontalNormalizedPosition = 0;
			}

			return visibleSelectablePlayers.Count;
		}

		/// <summary>
		/// Handles PlayerHandler.PlayerDeletedEvent. It removes the entry at the player's
		/// playersList index from the card, player and avatar lists. A player without a card is
		/// ignored.
		/// </summary>
		private void DeletePlayer(Player player) {
			int index = playersList.IndexOf(player);
			if (index >= 0) {
				Destroy(allSelectablePlayers[index].gameObject);
				allSelectablePlayers.RemoveAt(index);
				playersList.RemoveAt(index);
				playerAvatars.RemoveAt(index);

				UpdateSearchTerm(null, false);
			}
		}

		/// <summary>
		/// Rejects profiles with a server data version above 1. A non-empty pass code opens a PIN
		/// menu first, and a correct PIN calls this again with codeOK true; an empty entry does
		/// nothing. After that the screen locks, data loads in the background and the selection
		/// animation plays.
		/// </summary>
		internal void PlayerSelected(SelectablePlayer selectedPlayer, bool codeOK) {
			if (selectedPlayer.PlayerData.CurrentKnownServerDataVersion > 1) {
				MenuManager.Instance.ShowErrorDialog(null, Language.Get("playerProfileIsTooNew", "ZalnenorUnity"));
				return;
			}

			if (!codeOK && !string.IsNullOrEmpty(selectedPlayer.PlayerData.passCode)) {
				string passCode = selectedPlayer.PlayerData.passCode;
				PINType pinType = PINBaseMenu.GetPINTypeForPassCode(passCode);
				string pinMenu = PINBaseMenu.GetMenuPrefabForPINType(pinType);
				MenuManager.Instance.SwitchMenu(pinMenu, (menu) => {
					PINBaseMenu pinSetter = menu.GetComponent<PINBaseMenu>();
					pinSetter.Init(selectedPlayer.PlayerData.createdTimeStamp.Ticks, Language.Get("supplyPIN"));
					pinSetter.dialogPurpose = PINBaseMenu.DialogPurpose.VerifyPassCode;
					pinSetter.PassCodeToVerify = passCode;
					pinSetter.codeAppliedListener = code => {
						if (!string.IsNullOrEmpty(code)) {
							if (passCode.Equals(code)) {
								PlayerSelected(selectedPlayer, true);
							} else {
								MenuManager.Instance.ShowErrorDialog(Language.Get("wrongPINTitle"), Language.Get("wrongPIN"));
							}
						}
					};
				});
				return;
			}

			// Stops any card building that is still going on.
			StopCoroutine(PlayerCreationCoroutine);
			selectedPlayer.enabled = false;
			selectedPlayer.GetComponent<Button>().enabled = false;
			searchField.SetActive(false);
			if (playerGroupPanel != null) {
				playerGroupPanel.SetActive(false);
			}

			GameObject buttonsPanel = GameObject.Find("ButtonsPanel");
			// Starts at 1, so the first child of ButtonsPanel stays visible.
			for (int i = 1; i < buttonsPanel.transform.childCount; i++) {
				buttonsPanel.transform.GetChild(i).gameObject.SetActive(false);
			}

			// Disabling the component stops Update and LateUpdate, so the pending sends and
			// spotlight updates pause.
			enabled = false;

			PlayerAvatar.restoreScalerEffect = true;

			SoundEngine.Instance.PlayClickEffect();

			long selectedPlayerID = selectedPlayer.PlayerData.playerID;

			// Loaded here so the rest of this method and the debug log have the player. The worker
			// loads it again after waiting.
			PlayerHandler.CurrentPlayer = PlayerHandler.LoadPlayer(selectedPlayerID);

			selectedPlayerDataLoaded = PlayerDataLoadedState.loading;
			loadingIcon.SetActive(true);
			serverAnimation.Status = UserHandler.Instance.CurrentUser.isLocal ? ServerAnimation.AnimStatus.Local : ServerAnimation.AnimStatus.Downloading;

			// Runs off the main thread, so any UI work must go through Loom.QueueOnMainThread. For
			// an online user it first polls every 100 ms while the profile list is still loading.
			// The result is reported only through selectedPlayerDataLoaded, which ModuleEndRoutine
			// reads.
			ThreadPool.QueueUserWorkItem(delegate {
				SetLatestPlayer(selectedPlayerID);

				if (UserHandler.Instance.CurrentUser.isLocal) {
					PlayerHandler.CurrentPlayer.LoadLocalData();
					selectedPlayerDataLoaded = PlayerDataLoadedState.loaded;
				} else {
					while (MustWaitForPlayerLoad()) {
						Thread.Sleep(100);
					}

					PlayerHandler.CurrentPlayer = PlayerHandler.LoadPlayer(selectedPlayerID);

					PlayerHandler.LoadGameStateFromServer(PlayerHandler.CurrentPlayer, null, delegate(bool succeeded) {
						Loom.QueueOnMainThread(delegate {
							loadingIcon.SetActive(false);
						});

						if (PlayerHandler.CurrentPlayer.CurrentKnownServerDataVersion > 1) {
							Debug.Log("Player data is newer than we can handle");
							selectedPlayerDataLoaded = PlayerDataLoadedState.failed;
							Loom.QueueOnMainThread(delegate {
								MenuManager.Instance.ShowErrorDialog(null, Language.Get("playerProfileIsTooNew", "ZalnenorUnity"), delegate {
									StartPlayerSelector();
								});
							});
						} else if(!succeeded) {
							Debug.LogWarning("Player load failed from server");
							PlayerLoadFailed();
						} else {
							// A load counts as failed when the server is known to hold data with a
							// set timestamp newer than the one that was loaded.
							if(!PlayerHandler.CurrentPlayer.CurrentKnownServerDataTimeStamp.IsUnixZeroOrLess()
							   && PlayerHandler.CurrentPlayer.CurrentKnownServerDataTimeStamp > PlayerHandler.CurrentPlayer.LoadedServerDataTimeStamp) {
								Debug.LogWarning("Loaded timestamp is " + PlayerHandler.CurrentPlayer.LoadedServerDataTimeStamp + " but we know the server already has " + PlayerHandler.CurrentPlayer.CurrentKnownServerDataTimeStamp);
								PlayerLoadFailed();
							} else {
								selectedPlayerDataLoaded = PlayerDataLoadedState.loaded;
							}
						}
					});
				}
			});
			if (Game.IsDebugBuild) {
				Debug.Log("Selected player " + PlayerHandler.CurrentPlayer.playerName);
			}

			PlayerAvatar selectedAvatar = selectedPlayer.GetComponentInChildren<PlayerAvatar>();
			GoKitLite.instance.scaleTo(selectedPlayer.transform, 0.5f, new Vector3(1.8f, 1.8f, 1.8f), false).setEaseFunction(GoKitLiteEasing.Linear.EaseNone);
			AvatarExpressions expressions = selectedAvatar.gameObject.AddOrGetComponent<AvatarExpressions>();
			expressions.Happiness = 1f;
			expressions.enabled = false;
			selectedAvatar.GetComponent<EyeFollower>().enabled = false;

			Animator animator = selectedAvatar.ModelInstance.GetComponent<Animator>();
			// Resets the trigger before setting it, so no stale trigger is left queued on the
			// animator.
			animator.ResetTrigger("Chosen");
			animator.SetTrigger("Chosen");
			SoundEngine.Instance.Play(chosenSound);

			HideAllButSelected(selectedPlayer);
			
			if (background != null) {
				GoKitLite.instance.colorTo(background.transform, 0.4f, new Color(0.1f, 0.1f, 0.1f), "_Color", false, false).setEaseFunction(GoKitLiteEasing.Linear.EaseNone);
			}
			spotlightSprite.SetActive(false);

			RectTransform nameTrans = selectedPlayer.playerName.rectTransform;
			// Moves the name label out of the card to the top centre of the canvas, keeping its
			// world position while it is reparented.
			nameTrans.SetParent(playersCanvas.transform, true);
			nameTrans.pivot = new Vector2(0.5f, 1f);
			nameTrans.anchorMin = new Vector2(0.5f, 1f);
			nameTrans.anchorMax = new Vector2(0.5f, 1f);
			nameTrans.anchoredPosition = new Vector2(0f, 0f);

			playerSelectedParticles.SetActive(true);

			if (firstPlayerHint != null) {
				firstPlayerHint.SetActive(false);
			}

			StartCoroutine(ModuleEndRoutine(selectedAvatar));
		}

		/// <summary>
		/// True while the profile list is loading, the internet is reachable and no retry is
		/// pending. Otherwise the selection proceeds with the profiles it already has.
		/// </summary>
		public bool MustWaitForPlayerLoad() {
			return loadingStatus == LoadingStatus.Loading && CheckConnection.InternetReachable && !UnableToLoadPlayerProfilesFromServer;
		}

		/// <summary>
		/// Marks the load as failed and shows an error on the main thread. Closing the error
		/// reopens the player selector.
		/// </summary>
		private void PlayerLoadFailed() {
			selectedPlayerDataLoaded = PlayerDataLoadedState.failed;
			Loom.QueueOnMainThread(delegate () {
				MenuManager.Instance.ShowErrorDialog(null, Language.Get("playerLoadFailed", "Servers"), delegate {
					StartPlayerSelector();
				});
			});
		}

		/// <summary>
		/// Gives the animation at least one second, then polls every 0.1 s while the data is
		/// loading and waits out any pause. It starts the level selector only when the data loaded
		/// and PrepareImmigrantContent returns false. A failed load leaves it to the error dialog.
		/// </summary>
		private IEnumerator ModuleEndRoutine(PlayerAvatar avatar) {
			yield return new WaitForSeconds(1f);
			if (selectedPlayerDataLoaded == PlayerDataLoadedState.loading) {
				WaitForSeconds wait = new WaitForSeconds(0.1f);
				while (selectedPlayerDataLoaded == PlayerDataLoadedState.loading) {
					yield return wait;
				}
			}
			yield return null;
			while(Game.Paused) {
				yield return null;
			}
			if (selectedPlayerDataLoaded == PlayerDataLoadedState.loaded) {
				if (!BaseLevelSelector.PrepareImmigrantContent(PlayerHandler.CurrentPlayer)) {
					BaseLevelSelector.StartLevelSelector();
				}
			}
		}

		/// <summary>
		/// The chosen card is moved onto the canvas with its world position kept before the holder
		/// is hidden, so only that card stays on screen.
		/// </summary>
		public void HideAllButSelected(SelectablePlayer selectedPlayer) {
			selectedPlayer.transform.SetParent(playersCanvas.transform, true);
			playersHolder.gameObject.SetActive(false);
		}

		public void OpenMenu() {
			MenuManager.Instance.SwitchMenu("Exit Menu");
		}

		/// <summary>
		/// Always returns true. If profiles must be exported or server work is still running, the
		/// exit goes through DelayedExit.
		/// </summary>
		public override bool ExitModule() {
			if (GameSettings.researchSettings.automaticProfileExport ||
				ServerProcessing()) {
				Debug.Log("Delayed exit due to server still processing");
				StartCoroutine(DelayedExit());
			} else {
				DisableGUIButtons();
				Ekapeli.ExitGame();
			}
			return true;
		}

		/// <summary>
		/// &amp;&amp; binds tighter than ||, so queued data or logs count only while their matching
		/// UnableTo flag is false. A local user or a build with no servers never counts as
		/// processing.
		/// </summary>
		private bool ServerProcessing() {
			return GameSettings.onlineSettings.useServers
				&& !UserHandler.Instance.CurrentUser.isLocal
				&& (AuthServer.InstanceProcessing
				|| GameServer.InstanceProcessing
				|| LogServer.InstanceProcessing
				|| playersWithDataToSend.Count > 0 && !UnableToSendPlayerDataToServer
				|| playersWithLogsToSend.Count > 0 && !UnableToSendLogDataToServer);
		}

		/// <summary>
		/// Hides the screen and disables input, exports profiles if the settings ask for it, and
		/// exits once ServerProcessing turns false. The two empty frames let the progress dialog
		/// appear before the export runs.
		/// </summary>
		private IEnumerator DelayedExit() {
			MenuManager.Instance.BackToPreviousMenu();
			DisableGUIButtons();
			GInput.inputEnabled = false;
			enabled = false;
			playersCanvas.transform.FindChild("ScrollPanel").gameObject.SetActive(false);
			if(spotlightSprite != null) {
				spotlightSprite.SetActive(false);
			}
			if(exitInfoText != null) {
				exitInfoText.SetActive(true);
			}

			if (GameSettings.researchSettings.automaticProfileExport) {
				ProgressDialogUI.ShowProgressDialog("Exporting profiles...", true);
				yield return null;
				yield return null;
				ProfileExporter.ExportProfiles(true);
				yield return null;
				ProgressDialogUI.CloseProgressDialog();
			}

			while(ServerProcessing()) {
				yield return null;
			}

			Ekapeli.ExitGame();
		}

		public override void ProcessModuleCheat() {
			StartTestPlayer();
		}

		/// <summary>
		/// Rebuilds the row with forced positions for the newly chosen group. The group ID is not
		/// used here.
		/// </summary>
		public void PlayerGroupChanged(long groupID) {
			ShowCurrentPlayerGroupPlayers(true);
		}

		/// <summary>
		/// The loading icon shows while cards are being built or server work is running. The
		/// animation shows Uploading when game data is queued, Downloading when other server work
		/// is running, and Local otherwise.
		/// </summary>
		void Update() {
			bool loading = (playerShowingStatus == PlayerShowingStatusType.loading);
			ServerAnimation.AnimStatus status = ServerAnimation.AnimStatus.Local;
			if (GameSettings.onlineSettings.useServers && !UserHandler.Instance.CurrentUser.isLocal) {
				bool onlineWork = ServerProcessing();
				loading |= onlineWork;
				if (onlineWork) {
					status = ServerAnimation.AnimStatus.Downloading;
				}
				if (playersWithDataToSend.Count > 0) {
					status = ServerAnimation.AnimStatus.Uploading;
				}
			}
			serverAnimation.Status = status;
			loadingIcon.SetActive(loading);

			SendPendingPlayerData();
		}

		/// <summary>
		/// Runs after the scroll has moved this frame, so the spotlight and card scales match the
		/// final positions.
		/// </summary>
		void LateUpdate() {
			UpdateSpotlight();
			UpdateAvatarGraphics();
		}

		private void SendPendingPlayerData() {
			SendPendingGameData();
			SendPendingLogData();
		}

		/// <summary>
		/// Sends only the head of the queue, and only one send at a time. SendingPlayerDataNow
		/// stays true until PlayerDataSentCallback runs. If starting a send throws, that player is
		/// dropped from the queue. Once the failure limit is reached, the flag simply reports
		/// whether the queue is non-empty.
		/// </summary>
		private void SendPendingGameData() {
			// Sending stops once MAX_SEND_FAILURES consecutive failures are counted. A successful
			// data or log send resets the count.
			if (playersWithDataToSend.Count > 0 && playerDataSendFailedCount < MAX_SEND_FAILURES) {
				if (CheckConnection.InternetReachable && !internetReachableLastTime) {
					waitSecondsBeforeSendingMore = 0;
				}
				internetReachableLastTime = CheckConnection.InternetReachable;

				if (waitSecondsBeforeSendingMore <= 0) {
					if (!SendingPlayerDataNow) {
						if (AuthServer.ConnectionAvailable && GameServer.ConnectionAvailable) {
							try {
								Player playerToSend = playersWithDataToSend[0];
								playerToSend.LoadLocalData();
								Debug.Log("Sending player data for " + playerToSend.playerName);
								PlayerHandler.SendPlayerData(playerToSend, false, PlayerDataSentCallback);
								SendingPlayerDataNow = true;
							} catch(Exception e) {
								Debug.LogError(e);
								playersWithDataToSend.RemoveAt(0);
								SendingPlayerDataNow = false;
							}
						} else {
							UnableToSendPlayerDataToServer = true;
						}
					}
				}
				else {
					waitSecondsBeforeSendingMore -= Time.unscaledDeltaTime;
				}
			} else {
				UnableToSendPlayerDataToServer = playersWithDataToSend.Count > 0;
			}
		}

		/// <summary>
		/// Sends one player's logs at a time through the log server's call queue. The callback runs
		/// after SendLogs returns inside that queued call. An exception when queuing drops the
		/// player from the queue.
		/// </summary>
		private void SendPendingLogData() {
			if (playersWithLogsToSend.Count > 0 && playerDataSendFailedCount < MAX_SEND_FAILURES) {
				if (CheckConnection.InternetReachable && !internetReachableLastTime) {
					waitSecondsBeforeSendingMore = 0;
				}
				internetReachableLastTime = CheckConnection.InternetReachable;

				if (waitSecondsBeforeSendingMore <= 0) {
					if (!SendingLogDataNow) {
						if (LogServer.ConnectionAvailable) {
							try {
								Player playerToSend = playersWithLogsToSend[0];
								Debug.Log("Sending log data for " + playerToSend.playerName);

								LogServer.Instance.QueueNetworkCall(delegate () {
									LogServer.Instance.SendLogs(UserHandler.Instance.CurrentUser, playerToSend, null, true);
									LogDataSentCallback(playerToSend);
								}, 10);

								SendingLogDataNow = true;
							} catch (Exception e) {
								Debug.LogError(e);
								playersWithLogsToSend.RemoveAt(0);
								SendingLogDataNow = false;
							}
						} else {
							UnableToSendLogDataToServer = true;
						}
					}
				} else if (playersWithDataToSend.Count == 0) {
					// With game data queued, SendPendingGameData already counts the shared delay
					// down this frame.
					waitSecondsBeforeSendingMore -= Time.unscaledDeltaTime;
				}
			} else {
				UnableToSendLogDataToServer = playersWithLogsToSend.Count > 0;
			}
		}

		/// <summary>
		/// Success is judged by whether the player still has unsynced game data after the send. On
		/// failure the wait is 2 + n² seconds, where n is the count before it goes up: 2, 3, 6, 11
		/// and so on. The same count and timer are used for logs.
		/// </summary>
		public void PlayerDataSentCallback(Player player) {
			if (!player.HasUnsynchedGameData()) {
				Debug.Log(player.playerName + " data successfully sent to server");
				playersWithDataToSend.Remove(player);
				UnableToSendPlayerDataToServer = false;
				playerDataSendFailedCount = 0;
			} else {
				UnableToSendPlayerDataToServer = true;
				waitSecondsBeforeSendingMore = 2 + playerDataSendFailedCount * playerDataSendFailedCount;
				playerDataSendFailedCount++;
			}
			SendingPlayerDataNow = false;
		}

		/// <summary>
		/// Follows the same rules as PlayerDataSentCallback, but for logs, and it shares the
		/// failure count and the back-off timer.
		/// </summary>
		public void LogDataSentCallback(Player player) {
			if (!player.HasUnSynchedLogs(true)) {
				Debug.Log(player.playerName + " logs successfully sent to server");
				playersWithLogsToSend.Remove(player);
				UnableToSendLogDataToServer = false;
				playerDataSendFailedCount = 0;
			} else {
				UnableToSendLogDataToServer = true;
				waitSecondsBeforeSendingMore = 2 + playerDataSendFailedCount * playerDataSendFailedCount;
				playerDataSendFailedCount++;
			}
			SendingLogDataNow = false;
		}

		/// <summary>
		/// The spotlight shows only while at least one card is visible and the auto-scroll has come
		/// to rest.
		/// </summary>
		private void UpdateSpotlight() {
			if (visibleSelectablePlayers != null) {
				if(autoScroll != null) {
					spotlightSprite.SetActive(visibleSelectablePlayers.Count > 0 && autoScroll.Stopped);
				}
			}
		}

		/// <summary>
		/// With more than five cards, only those in or near view are shown. Screen x comes from
		/// world x divided by the camera's half-width, with world x 0 as the centre. Example:
		/// half-width 10, first two cards at -14 and -10 give -0.2 and 0, so spacing is 0.2 and
		/// cards 1 to 6 stay on. Cards outside that range are hidden and stop animating.
		/// </summary>
		private void UpdateAvatarGraphics() {
			if (visibleSelectablePlayers != null) {
				if (visibleSelectablePlayers.Count > 5) {
					float leftPlayerXPos = (visibleSelectablePlayers[0].rectTrans.position.x / (playersCamera.orthographicSize * playersCamera.aspect) + 1f) * 0.5f;
					float rightPlayerXPos = (visibleSelectablePlayers[1].rectTrans.position.x / (playersCamera.orthographicSize * playersCamera.aspect) + 1f) * 0.5f;
					float normalizedPlayerSpacing = (rightPlayerXPos - leftPlayerXPos);
					int renderStart = Mathf.Max(0, Mathf.FloorToInt(-leftPlayerXPos / normalizedPlayerSpacing));
					int renderEnd = Mathf.Min(visibleSelectablePlayers.Count, Mathf.CeilToInt((1 - leftPlayerXPos) / normalizedPlayerSpacing));
					for (int i = 0; i < visibleSelectablePlayers.Count; i++) {
						SelectablePlayer avatar = visibleSelectablePlayers[i];
						if (i >= renderStart && i <= renderEnd) {
							avatar.setVisible(true);
							UpdateAvatarScale(avatar);
						} else {
							avatar.EnableAnimation(false);
							avatar.setVisible(false);
						}
					}
				} else {
					for (int i = 0; i < visibleSelectablePlayers.Count; i++) {
						SelectablePlayer avatar = visibleSelectablePlayers[i];
						avatar.setVisible(true);
						UpdateAvatarScale(avatar);
					}
				}
			}
		}

		/// <summary>
		/// happiness is 1 at the centre and 0 at the screen edge, and can go below 0 beyond the
		/// edge. Cards animate only above 0.9. SmoothStep clamps, so with the default sizes a card
		/// at half the distance (0.5) gets scale 0.9, and one off-screen gets 0.7.
		/// </summary>
		private void UpdateAvatarScale(SelectablePlayer player) {
			float happiness = 1 - Mathf.Abs(player.rectTrans.position.x / (playersCamera.orthographicSize * playersCamera.aspect));
			if (happiness > 0.9f) {
				player.EnableAnimation(true);
			} else {
				player.EnableAnimation(false);
			}

			float scale = Mathf.SmoothStep(minMaxSize.x, minMaxSize.y, happiness);
			player.rectTrans.localScale = new Vector3(scale, scale, scale);
			player.avatarExpressions.Happiness = happiness;
		}

		/// <summary>
		/// Returns the visible card with the smallest |x|, or null with index -1 when none is
		/// visible. On a tie the earlier card wins.
		/// </summary>
		private SelectablePlayer FindPlayerClosestToCenter(out int visibleIndex) {
			SelectablePlayer closestPlayer = null;
			float centerDistance = float.MaxValue;
			visibleIndex = -1;
			for (int i = 0; i < visibleSelectablePlayers.Count; i++) {
				SelectablePlayer player = visibleSelectablePlayers[i];
				float currentDistance = Mathf.Abs(player.transform.position.x);
				if (currentDistance < centerDistance) {
					centerDistance = currentDistance;
					closestPlayer = player;
					visibleIndex = i;
				}
			}
			return closestPlayer;
		}

		/// <summary>
		/// Clicking the centred card while the row is at rest selects it. Any other click scrolls
		/// that card to the centre.
		/// </summary>
		internal void PlayerClicked(SelectablePlayer selectablePlayer) {
			if (autoScroll.Stopped && visibleSelectablePlayers.IndexOf(selectablePlayer) == autoScroll.GetCenterIndex()) {
				PlayerSelected(selectablePlayer, false);
			} else {
				autoScroll.ScrollToTarget(visibleSelectablePlayers.IndexOf(selectablePlayer));
			}
		}

		public void StartTestPlayer() {
			MenuManager.Instance.ShowConfirmDialog(Language.Get("game_testPlayerButton"), Language.Get("game_confirmTestPlayerUse"), ConfirmTestPlayer);
		}

		/// <summary>
		/// Only a confirmed dialog sets the test player and goes straight to the level selector.
		/// </summary>
		private void ConfirmTestPlayer(bool result) {
			if (result) {
				PlayerHandler.SetTestPlayer();
				BaseLevelSelector.StartLevelSelector();
			}
		}

		/// <summary>
		/// Creates a temporary-ID player named "N " plus its ID, left out of analysis, and
		/// registers it with no extra IDs.
		/// </summary>
		public void CreateCheatPlayer() {
			Player cheatPlayer = new Player(PlayerHandler.GetUniqueTempPlayerID());
			cheatPlayer.playerName = "N " + cheatPlayer.playerID;
			cheatPlayer.excludedFromAnalysis = true;
			PlayerHandler.RegisterNewPlayer(cheatPlayer, new List<long>(), RegisterCheatPlayerCallback);
		}

		/// <summary>
		/// The result code is not checked. It picks boy or girl with equal odds, since Range(0, 2)
		/// returns 0 or 1, gives the player every filtered card and saves. It then shows the card
		/// and dresses the avatar in every wearable, in shuffled order, and saves again.
		/// </summary>
		public void RegisterCheatPlayerCallback(ZalnenorStatusCode result, Player player, long oldPlayerID, long newPlayerID) {
			player.gender = Gender.boy;
			if (UnityEngine.Random.Range(0, 2) == 0) {
				player.gender = Gender.girl;
			}
			player.avatarSettings.Gender = player.gender;

			PlayerInventory cards = new PlayerInventory();
			List<CardInfo> cardInfos = new List<CardInfo>();
			CardsMap.Instance.GetFilteredCardInfoList(ref cardInfos);
			for (int i = 0; i < cardInfos.Count; i++) {
				cards.AddCard(cardInfos[i]);
			}
			player.progress.SetSetting(ProgressID.playerInventory, cards);

			PlayerDataSaver.Instance.SaveToDisk();

			AddToPlayersPanel(player, false);
			PlayersAdded(false);

			// The avatar is taken from playerAvatars at the player's playersList index. If the
			// player got no card, it is not dressed.
			int index = playersList.IndexOf(player);
			if (index >= 0) {
				PlayerAvatar avatar = playerAvatars[index];
				cardInfos.Shuffle();
				for (int i = 0; i < cardInfos.Count; i++) {
					if (cardInfos[i].cardCategory == CardCategory.WEARABLE) {
						Card card = CardsMap.Instance.GetCard(cardInfos[i]);
						QuateVia.avatar.items.WearableItemCard wearableItemCard = card.GetComponent<QuateVia.avatar.items.WearableItemCard>();
						foreach (QuateVia.avatar.items.WearableItem instancedWearItemDef in wearableItemCard.itemDefinitions) {
							avatar.WearItem(instancedWearItemDef.gameObject, true, true);
						}
					}
				}
			}

			PlayerDataSaver.Instance.SaveToDisk();
		}

		/// <summary>
		/// Mobile only: the player canvas is hidden while any menu is open, and its layout is
		/// redone when the menus close.
		/// </summary>
		private void OnEnterOrLeaveMenus(GameObject menu) {
			if (!Game.IsMobile) {
				return;
			}
			bool inMenus = MenuManager.Instance.InMenus();
			playersCanvas.gameObject.SetActive(!inMenus);
			if (!inMenus) {
				ResolutionChanged();
			}
		}

		/// <summary>
		/// Mobile only: the canvas is shown for the screenshot, then set back to match the current
		/// menu state.
		/// </summary>
		private void OnTakeFeedbackScreenshot(bool takingShot) {
			if (!Game.IsMobile) {
				return;
			}
			if (takingShot) {
				playersCanvas.gameObject.SetActive(true);
				ResolutionChanged();
			} else {
				OnEnterOrLeaveMenus(null);
			}
		}
	}
}
