/*
 * Holds game-wide configuration as static state and fills it in from a GameID in LoadSettings.
 * LoadSettings first builds the launch configuration and data storage. It then creates fresh
 * settings objects and a new PlayerDataProcessor, and a switch on the GameID overwrites their
 * defaults and sets the plain static fields. Several cases also pick a player stats provider and
 * register it, together with alert, knowledge or graph processors, as listeners on that new
 * processor. Static fields and properties that a case does not assign are never reset, so they
 * keep their initializer value on a first call or whatever an earlier call left.
 */
using QuateVia.levels;
using QuateVia;
using QuateVia.adaptation;
using QuateVia.adaptation.dimension;
using QuateVia.files;
using QuateVia.level;
using QuateVia.levelchooser;
using QuateVia.player;
using QuateVia.player.alerts;
using QuateVia.player.stats;
using UnityEngine;

namespace QuateVia.game
{
	/// <summary>
	/// Stores the game settings which can be changed e.g. between GG-LanguageGame and Ekapeli.
	/// </summary>
	public class GameSettings
	{
		#region Variables

		// Basic game
		public static float minButtonSizeCM = 1.35f;

		/// <summary>
		/// Length of user session in seconds that counts as a play time before reward. 
		/// Session can be a multiple of this if level lengths require more time.
		/// Should be over 300 seconds
		/// </summary>
		private static long  sessionLevelTimeSeconds = -1;
		
		/// <summary> Whether the game has a feedback card during an activity. </summary>
		private static bool showFeedbackScreen = true; 

		// Adaptation

		/// <summary> Set whether the game has a State Meter which displays the state of learning </summary>
		private static ScoreMeterType scoreMeterType = ScoreMeterType.RADIAL_BOTH; 
		/// <summary>
		/// Seconds to wait after a wrong answer: 1 by default, and the letter-writing cases raise
		/// it to 2.
		/// </summary>
		private static float _defaultWaitAfterWrong = 1f;

		/// <summary>
		/// Only the demo and item-test cases clear this, and no case in LoadSettings sets it back
		/// to true, so once cleared it stays false for later calls.
		/// </summary>
		public static bool isGame = true;
		/// <summary>
		/// Private, so only this class can change it; LoadSettings does not assign it, and
		/// showNaggingScreen returns its initializer value.
		/// </summary>
		private static bool _showNaggingScreen = false;
		/// <summary>
		/// This value is in minutes while autoPauseSeconds below is in seconds; LoadSettings
		/// assigns neither.
		/// </summary>
		public static float gamePauseTimeoutMins = 30;
		public static float autoPauseSeconds = 60;
		///<summary>How many seconds extra should be given even after minimum activity time has passed and there are still unfinished letters in the game. </summary>
		public static float limitExtraActivitySecondsPerLevel = 0f;

		/// <summary>
		/// Opening and closing markup strings for item text; LoadSettings only ever reassigns the
		/// first of the pair, and that value persists into later calls for GameIDs that do not set
		/// it.
		/// </summary>
		public static string itemTextBraceReplacement1 = "<color=#850000>";
		public static string itemTextBraceReplacement2 = "</color>";
		
		#endregion
		#region Getters

		/// <summary>
		/// Read-only views of private fields that only LoadSettings writes.
		/// </summary>
		public static bool ShowFeedbackScreen { get { return showFeedbackScreen; } }
		public static ScoreMeterType ScoreMeterType { get { return scoreMeterType; } }
		public static long SessionLevelTimeSeconds { get { return sessionLevelTimeSeconds; } }
		/// <summary>
		/// Set by most cases to a sound resource folder; several cases leave it unassigned, so it
		/// is null after a first call for one of them.
		/// </summary>
		public static string defaultSoundFolder { get; private set; }
		/// <summary>
		/// [Preset] The screen which first shows the song and progress and gives the user a break depending on their earn rate.
		/// </summary>
		public static bool showNaggingScreen
		{
			get { return _showNaggingScreen; }
		}

		/// <summary>
		/// Only the two letter-screen case groups fill this, each with the same 23 letters, and the
		/// same array instance is handed to every processor in that case that takes letters.
		/// </summary>
		public static string[] letterScreenLetters { get; private set; }
		
		/// <summary> [Preset] Whether the player menu can be opened at all (for disabling in online use) </summary>
		public static bool showPlayerInfoMenu { get; private set; }
		
		/// <summary>
		/// The Teacher type who can be shown at the activities.
		/// </summary>
		public static InstructorType instructorType { get; private set; }

		/// <summary> [Preset] Number of days after which data is automatically erased (for disabling in online or test use) </summary>
		public static int expirationDays { get; set; }

		public static float defaultWaitAfterWrong
		{
			get { return _defaultWaitAfterWrong; }
		}

		/// <summary>
		/// Both properties derive from _isEkapeli, so exactly one of them is true at any time.
		/// </summary>
		internal static bool isEkapeli { get { return _isEkapeli; } }
		internal static bool isQuateVia { get { return !_isEkapeli; } }
		/// <summary>
		/// Only the first case group sets this to true and no case sets it to false, so after such
		/// a call isEkapeli stays true even if LoadSettings later runs for another GameID.
		/// </summary>
		private static bool _isEkapeli = false;

		/// <summary>
		/// Each case that builds a provider replaces this and registers it as the first listener on
		/// PlayerDataProcessor; cases that build none leave the previous provider in place.
		/// </summary>
		public static IPlayerStatsProvider PlayerStatsProvider { get; private set; }
		public static PlayerDataProcessor PlayerDataProcessor { get; private set; }
		/// <summary>
		/// Assigned by every case except the item-test case and the default branch, so those leave
		/// whatever an earlier call set.
		/// </summary>
		public static LevelSelectionSettings levelSelection { get; private set; }
		/// <summary>
		/// Created only by the case that configures dimension triggers; other GameIDs leave it
		/// untouched.
		/// </summary>
		public static DimensionSettings dimensionSettings { get; private set; }
		/// <summary>
		/// Created before the switch, then replaced in some cases by a new instance that sets only
		/// its extra-activity limit or export flag.
		/// </summary>
		public static ResearchSettings researchSettings { get; private set; }
		/// <summary>
		/// Only one case assigns a new-player reward; the others leave this untouched.
		/// </summary>
		public static NewPlayerReward newPlayerReward { get; private set; }
		public static PlayerCreationSettings playerCreation { get; private set; }
		public static CardSettings cardSettings { get; private set; }
		public static ShopSettings shopSettings { get; private set; }
		public static Reward.RewardSettings rewardSettings { get; private set; }
		public static OnlineSettings onlineSettings { get; private set; }
		public static TextSettings textSettings { get; private set; }
		public static LoggingSettings logging { get; private set; }
		/// <summary>
		/// Public field filled only by the two letter-screen case groups, each with the same five
		/// settings in the same order.
		/// </summary>
		public static QuateVia.levels.ReadingLevelSetting[] ReadingLevelSettingsAvailable;

		#endregion
		
		#region Static methods

		/// <summary>
		/// Loads the settings.
		/// </summary>
		public static void LoadSettings(GameID gameID = GameID.EkapeliRibbit)
		{
			// LaunchConfig.Instance has to exist before DataStorage.CreateInstance, which receives
			// it as its argument.
			LaunchConfig.Instance = new LaunchConfig(gameID);
			DataStorage.CreateInstance(LaunchConfig.Instance);

			// These objects are rebuilt on every call, so any setting a case skips falls back to
			// the class's own defaults instead of carrying over from an earlier call, unlike the
			// plain static fields of this class.
			cardSettings = new CardSettings();
			shopSettings = new ShopSettings();
			rewardSettings = new Reward.RewardSettings();
			onlineSettings = new OnlineSettings();
			textSettings = new TextSettings();
			playerCreation = new PlayerCreationSettings();
			researchSettings = new ResearchSettings();
			logging = new LoggingSettings();
			// Built before the switch so that the listeners each case adds go to this new
			// processor and not to one left by a previous call.
			PlayerDataProcessor = new PlayerDataProcessor();

			// The cases share no code: each repeats the assignments it needs, so a change meant
			// for several GameIDs has to be made in every case that carries it.
			switch (gameID)
			{
				// Two GameIDs share this case; inner checks on gameID pick the chooser, letter
				// case, sound folder, intro message and extra blacklisted cards that differ
				// between them.
				case GameID.Ekapeli:
				case GameID.EkapeliRibbit:
				 	_isEkapeli = true;
					
					showFeedbackScreen = true;
					textSettings.showPlayerLetterCaseSetting = true;
					// Cards are identified by signed integer IDs, and the trailing comments carry
					// their names.
					cardSettings.BlacklistCardIDs(new []
					                              {
						-29362334, //TEA
						-730106562, //GIRL
						1673640702, //KEEN KEVIN
						-1673905632, //ZEBRA
					});
					// The second GameID of this case blacklists two more cards, each in its own
					// call made after the four shared ones.
					if (gameID == GameID.EkapeliRibbit)
					{
						cardSettings.BlacklistCardIDs(new []
						{ -448323733, //KID
						});
						cardSettings.BlacklistCardIDs(new []
						{
							-818617209, //NAIL
						});
					}
					onlineSettings.updateInfoURL = "http://updates.example/updateInfoEkapeli.xml";
					// Shop prices are scaled by 0.1 here, where several other cases use 1, and
					// shop progress is Dynamic instead of being based on passed levels.
					shopSettings.shopPriceMultiplier = 0.1f;
					shopSettings.progressType = ShopSettings.ProgressType.Dynamic;
					shopSettings.showLockedItems = false;
					onlineSettings.AllowLocalMode = true;
					onlineSettings.allowIngameRegistration = true;
					onlineSettings.forceLocalModeOnly = false;
					if (gameID == GameID.EkapeliRibbit)
					{
						textSettings.letterCase = ItemCase.Lower;
						// This variant passes null for the two stream names that the other variant
						// sets to Practice and Assessment, and its chooser receives Practice and
						// StoryRewards.
						levelSelection = new LevelSelectionSettings(LevelSelectorType.MAP, null, null, -1, false, 
						                                            new EkapeliMaahanmuuttajaLevelChooser("Practice", "StoryRewards"));
						defaultSoundFolder = "sound";
						onlineSettings.showServerIntroMessage = false;
					}
					else
					{
						textSettings.letterCase = ItemCase.LowerSyllablelines;						
						levelSelection = new LevelSelectionSettings(LevelSelectorType.MAP, "Practice", "Assessment", -1, false, 
						                                            new EkapeliAlkuLevelChooser("Practice", "Words", "Fluency", "DurationPractice"));
						defaultSoundFolder = "sound/kirjainaanet";

						ReadingLevelSettingsAvailable = new ReadingLevelSetting[]{ ReadingLevelSetting.Automatic, ReadingLevelSetting.Letters, ReadingLevelSetting.Words, ReadingLevelSetting.AuditoryDuration, ReadingLevelSetting.Fluency };

						onlineSettings.showServerIntroMessage = true;
					}
	                
					scoreMeterType = ScoreMeterType.RADIAL; //Days, Alphabet + progress percentage
					// ConstantCoins with an amount of 5, where several other cases use Coins with
					// a coin multiplier of 2.
					rewardSettings.defaultReward = Reward.RewardType.ConstantCoins;
					rewardSettings.constantCoinsRewardAmount = 5;
					logging.sendLogs = true;
					logging.miniLogs = true;
					logging.fullLogs = true;

					_defaultWaitAfterWrong = 2; //For writing letters
					rewardSettings.showLevelSummary = true;
					// The 26 letters A to Z minus C, Q, W, X and Z leave 21, and Ä and Ö make 23.
					letterScreenLetters = new string[] {"A",
														"B",
														"D",
														"E",
														"F",
														"G",
														"H",
														"I",
														"J",
														"K",
														"L",
														"M",
														"N",
														"O",
														"P",
														"R",
														"S",
														"T",
														"U",
														"V",
														"Y",
														"Ä",
														"Ö"};

					playerCreation.PinSettingType = PINType.HousePassCode;
					showPlayerInfoMenu = true;
					// The stats provider goes in first, then the knowledge and alert processors
					// with true; the two graph listeners are the only ones added with false as the
					// second argument.
					PlayerStatsProvider = new EkapeliAlkuPlayerStatsProvider(letterScreenLetters);
					PlayerDataProcessor.AddListener(PlayerStatsProvider, true);
					PlayerDataProcessor.AddListener(new CurrentPlayerKnowledge(letterScreenLetters), true); //Needs to be cleared before reload!
					PlayerDataProcessor.AddListener(new LetterMistakeAlertProcessor(letterScreenLetters), true);
					PlayerDataProcessor.AddListener(new ReverseReadingAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new AuditoryDurationAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new LetterLearnedGraph(letterScreenLetters), false);
					PlayerDataProcessor.AddListener(new ReadingLevelGraph(), false); //Contains graphs of learned letters for each reading level
					// Only the two letter-screen case groups raise this from its initial 0 to 120
					// seconds.
					limitExtraActivitySecondsPerLevel = 120f;
					break;
					
				// Two GameIDs share this case; it forces local-only mode and turns off both
				// in-game registration and log sending.
				case GameID.QuateVia:
				case GameID.LetterSounds: //All letters levels in GG instead of one level
					textSettings.letterCase = ItemCase.LowerCapitalized;
					showFeedbackScreen = false;
					
					onlineSettings.allowIngameRegistration = false;
					onlineSettings.AllowLocalMode = true;
					onlineSettings.forceLocalModeOnly = true;
					logging.sendLogs = false;
					logging.miniLogs = true;
	                logging.fullLogs = true;

					levelSelection = new LevelSelectionSettings(level.LevelSelectorType.STARS); //No adaptation enabled
					// Clears the Symbol and SymbolPL bits and keeps every other category bit that
					// CardSettings starts with.
					cardSettings.availableCardCategories &= ~(CardCategory.Symbol | CardCategory.SymbolPL);
					shopSettings.progressType = ShopSettings.ProgressType.PassedLevelsPercentage;
					shopSettings.showLockedItems = true;
					scoreMeterType = ScoreMeterType.RADIAL_BOTH; //Days, Letter, Alphabet and Word radials
					rewardSettings.defaultReward = Reward.RewardType.Coins;
					rewardSettings.rewardCoinMultiplier = 2f;
					shopSettings.shopPriceMultiplier = 1;

					playerCreation.playerCreationScene = SceneName.PC_Creation1;
					playerCreation.askPlayerCode = true;
					playerCreation.PinSettingType = PINType.Default;

					itemTextBraceReplacement1 = "<alpha=#88>";

					sessionLevelTimeSeconds = 600;
					
					instructorType = InstructorType.Starling;
					
					// minButtonSizeCM is a public static that LoadSettings never resets, so 0.9
					// persists into later calls for GameIDs that do not set it.
					minButtonSizeCM = 0.9f;
					// Replaces the ResearchSettings built before the switch with a new object
					// whose other members are at their defaults.
					researchSettings = new ResearchSettings { limitExtraActivitySeconds = 180, automaticProfileExport = true };

					rewardSettings.showFireworksReward = true;
					rewardSettings.showLevelSummary = true;

					// The sorting flag is set before the provider is registered, so the processor
					// receives an already configured instance.
					PlayerStatsProvider = new GGPlayerStatsProvider();
					PlayerStatsProvider.showCorrectPercentageSorting = true;
					PlayerDataProcessor.AddListener(PlayerStatsProvider, true);
					PlayerDataProcessor.AddListener(new OverallPercentageAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new LastPlayedAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new LevelTimeAlertProcessor(), true);
					
					break;
					
				// Mostly the same as the previous case, but it allows in-game registration without
				// forcing local mode, sends logs after each level, shows the player info menu and
				// sets a sound folder.
				case GameID.QuateViaIntro:
					textSettings.letterCase = ItemCase.LowerSyllablelines;
					showFeedbackScreen = true;
					onlineSettings.AllowLocalMode = true;
					onlineSettings.allowIngameRegistration = true;
					onlineSettings.forceLocalModeOnly = false;

					logging.miniLogs = true;
					logging.fullLogs = true;
					logging.sendLogsAfterEachLevel = true;
					logging.sendLogs = true;
					showPlayerInfoMenu = true;
					levelSelection = new LevelSelectionSettings(level.LevelSelectorType.STARS); //No adaptation enabled
					cardSettings.availableCardCategories &= ~(CardCategory.Symbol | CardCategory.SymbolPL);
					shopSettings.progressType = ShopSettings.ProgressType.PassedLevelsPercentage;
					shopSettings.showLockedItems = true;
					scoreMeterType = ScoreMeterType.RADIAL_BOTH; //Days, Letter, Alphabet and Word radials
					rewardSettings.defaultReward = Reward.RewardType.Coins;
					rewardSettings.rewardCoinMultiplier = 2f;
					shopSettings.shopPriceMultiplier = 1;
					sessionLevelTimeSeconds = 600;
					playerCreation.playerCreationScene = SceneName.PC_Creation1;
					playerCreation.askPlayerCode = true;
					playerCreation.PinSettingType = PINType.Default;
					minButtonSizeCM = 0.9f;
					defaultSoundFolder = "sound/ItemSounds";
					instructorType = InstructorType.Starling;
					rewardSettings.showFireworksReward = true;
					rewardSettings.showLevelSummary = true;
					researchSettings = new ResearchSettings { limitExtraActivitySeconds = 180};
					PlayerStatsProvider = new GGPlayerStatsProvider();
					PlayerStatsProvider.showCorrectPercentageSorting = true;
					PlayerDataProcessor.AddListener(PlayerStatsProvider, true);
					PlayerDataProcessor.AddListener(new OverallPercentageAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new LastPlayedAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new LevelTimeAlertProcessor(), true);
					break;

				// Same values as the previous case except that in-game registration is off and
				// local-only mode is forced.
				case GameID.Graphocup:
					textSettings.letterCase = ItemCase.LowerSyllablelines;
					showFeedbackScreen = true;
					onlineSettings.AllowLocalMode = true;
					onlineSettings.allowIngameRegistration = false;
					onlineSettings.forceLocalModeOnly = true;

					logging.miniLogs = true;
					logging.fullLogs = true;
					logging.sendLogsAfterEachLevel = true;
					logging.sendLogs = true;
					levelSelection = new LevelSelectionSettings(level.LevelSelectorType.STARS); //No adaptation enabled
					cardSettings.availableCardCategories &= ~(CardCategory.Symbol | CardCategory.SymbolPL);
					shopSettings.progressType = ShopSettings.ProgressType.PassedLevelsPercentage;
					shopSettings.showLockedItems = true;
					scoreMeterType = ScoreMeterType.RADIAL_BOTH; //Days, Letter, Alphabet and Word radials
					rewardSettings.defaultReward = Reward.RewardType.Coins;
					rewardSettings.rewardCoinMultiplier = 2f;
					shopSettings.shopPriceMultiplier = 1;
					sessionLevelTimeSeconds = 600;
					playerCreation.playerCreationScene = SceneName.PC_Creation1;
					playerCreation.askPlayerCode = true;
					playerCreation.PinSettingType = PINType.Default;
					minButtonSizeCM = 0.9f;
					defaultSoundFolder = "sound/ItemSounds";
					instructorType = InstructorType.Starling;
					rewardSettings.showFireworksReward = true;
					rewardSettings.showLevelSummary = true;
					researchSettings = new ResearchSettings { limitExtraActivitySeconds = 180};
					PlayerStatsProvider = new GGPlayerStatsProvider();
					PlayerStatsProvider.showCorrectPercentageSorting = true;
					PlayerDataProcessor.AddListener(PlayerStatsProvider, true);
					PlayerDataProcessor.AddListener(new OverallPercentageAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new LastPlayedAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new LevelTimeAlertProcessor(), true);
					break;

				// Besides the usual settings, this case builds DimensionSettings with triggers and
				// limits that change which content dimensions are active during play.
				case GameID.Graphocup2018:
					cardSettings.BlacklistCardIDs(new []
					                              {
						-448323733, //KID
					});
					cardSettings.BlacklistCardIDs(new []
					                              {
						1993067076, //WESTERN
					});
					cardSettings.BlacklistCardIDs(new []
					                              {
						-1482748469, //EASTERN
					});
					cardSettings.BlacklistCardIDs(new []
					                              {
						371354957, //EXCITEMENT 
					});
					cardSettings.BlacklistCardIDs(new []
					                              {
						-192157945, //SATISFACTION
					});
					cardSettings.BlacklistCardIDs(new []
					                              {
						-818617209, //NAIL
					});
					// Clears only the SymbolPL bit, so Symbol cards stay available, unlike in the
					// STARS cases.
					cardSettings.availableCardCategories &= ~(CardCategory.SymbolPL);
					shopSettings.shopPriceMultiplier = 1;
					// Shop progress here is based on passed level count, with a target of 100
					// passed levels and a dynamic limit of 1.0.
					shopSettings.progressType = ShopSettings.ProgressType.PassedLevelCountPercentage;
					shopSettings.dynamicLimit = 1.0f;
					shopSettings.passedLevelsTarget = 100;
					shopSettings.showLockedItems = false;
					onlineSettings.allowIngameRegistration = false;
					onlineSettings.AllowLocalMode = true;
					onlineSettings.forceLocalModeOnly = true;
					newPlayerReward = new NewPlayerReward(50, "GoldTreasurePrefab");
					showPlayerInfoMenu = true;
					itemTextBraceReplacement1 = "<color=#850000>";
					textSettings.letterCase = ItemCase.LowerSyllablelines;
					levelSelection = new LevelSelectionSettings(LevelSelectorType.MAP, "Practice", "Assessment", 120 /*2min Fluency durationS-N-A*/, false, 
					                                            new GeneralDimensionLevelChooser { preAssessmentStreamName = "Assessment" });
					defaultSoundFolder = "sound";
					scoreMeterType = ScoreMeterType.RADIAL_BOTH; //Days, Letter, Alphabet and Word radials
					rewardSettings.defaultReward = Reward.RewardType.Coins;
					rewardSettings.rewardCoinMultiplier = 2f;
					logging.miniLogs = true;
					logging.fullLogs = true;
					logging.sendLogsAfterEachLevel = true;
					logging.sendLogs = true;
					_defaultWaitAfterWrong = 2; //For writing letters
					rewardSettings.showLevelSummary = true;
					sessionLevelTimeSeconds = 600;
					researchSettings = new ResearchSettings { limitExtraActivitySeconds = 180};
					instructorType = InstructorType.Starling;
					minButtonSizeCM = 0.9f;
					rewardSettings.showLevelSummary = true;

					playerCreation.playerCreationScene = SceneName.PC_Creation1;
					playerCreation.askPlayerCode = false;
					playerCreation.PinSettingType = PINType.Default;

					PlayerStatsProvider = new GGPlayerStatsProvider();
					PlayerStatsProvider.showCorrectPercentageSorting = true;
					PlayerDataProcessor.AddListener(PlayerStatsProvider, true);
					PlayerDataProcessor.AddListener(new OverallPercentageAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new LastPlayedAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new LevelTimeAlertProcessor(), true);

					// Triggers and limits are linked only by matching name strings, so each name
					// is held in a local and reused for both sides of the link.
					dimensionSettings = new DimensionSettings();
					dimensionSettings.generalDimensionContentRequirement = RequirementType.knowsCharacters;
					dimensionSettings.generalDimensionShowLearnedLetters = true;
					dimensionSettings.generalDimensionLettersOnlyLimit = 0.6f;
					
					var syllableDimensionTriggerLevelNames = new[] { "SyllableTraining:Syllable training 1" };
					dimensionSettings.SetMinContentChance(ContentType.Syllables, 0.85f);
					var syllableTriggerName = "syllable_training";
					// The syllable trigger watches Letters at 0.6 and names one training level;
					// the Syllables limit below starts at 0 and refers to it by the same name.
					dimensionSettings.AddDimensionTrigger(new DimensionTrigger(syllableTriggerName,
					                                                           ContentType.Letters,
					                                                           0.6f,
					                                                           -1,
					                                                           syllableDimensionTriggerLevelNames));
					dimensionSettings.AddDimensionLimit(new DimensionLimit(ContentType.Syllables,
					                                                       0,
					                                                       syllableTriggerName,
					                                                       new string[]{ }));
					var wordTriggerName = "words";
					// Same pattern one step up: this trigger watches Syllables, and the Words
					// limit below refers to it by name.
					dimensionSettings.AddDimensionTrigger(new DimensionTrigger(wordTriggerName,
					                                                           ContentType.Syllables,
					                                                           0.6f,
					                                                           -1,
					                                                           new string[]{ }));
					dimensionSettings.AddDimensionLimit(new DimensionLimit(ContentType.Words,
					                                                       0,
					                                                       wordTriggerName,
					                                                       new string[]{ })); 
					{
						//Minimal pair levels:
						var minimalPairTriggerNames = new []
						{
							"diphtongs",
							"minimalPairs"
						};
						var minimalPairDemoLevels = new[] { "Demo:Minimal pair demo 1" };
						// One variable holds both minimal-pair triggers in turn; each is fully set
						// up and added before the variable is reused.
						DimensionTrigger trigger;
						trigger = new DimensionTrigger(minimalPairTriggerNames[0],
						                               ContentType.Syllables,
						                               - 1, //only dim wide-based
						                               21
						                              );
						// Shared by both minimal-pair triggers. It reads
						// PlayerHandler.CurrentPlayer when it runs, not when settings load, and
						// appends the demo levels to the level queue only when
						// CheckAdaptationTriggers returns true for the two trigger names.
						DefaultDelegate enableMinimalPairDemo = () =>
						{
							if (PlayerHandler.CurrentPlayer.progress.CheckAdaptationTriggers(minimalPairTriggerNames))
							{
								PlayerHandler.CurrentPlayer.progress.AddRangeToList(ProgressID.levelQueue, minimalPairDemoLevels);
							}
						};
						trigger.AddTriggerEnabledListener(enableMinimalPairDemo);

						dimensionSettings.AddDimensionTrigger(trigger);
						trigger = new DimensionTrigger(minimalPairTriggerNames[1],
						                               ContentType.Words,
						                               - 1, //only dim wide-based
						                               18
						                              );
						trigger.AddTriggerEnabledListener(enableMinimalPairDemo);
						dimensionSettings.AddDimensionTrigger(trigger);

						// Unlike the earlier limits, this one lists both minimal-pair trigger
						// names and uses 19 as its value.
						var minimalPairTriggersLimit = new DimensionLimit(ContentType.Words, //Raise word limit to make new levels visible
						                                                  19,
						                                                  minimalPairTriggerNames);
						dimensionSettings.AddDimensionLimit(minimalPairTriggersLimit);
					}
					var fluencyTriggerName = "FluencyContents";
					var fluencyTrigger = new DimensionTrigger(fluencyTriggerName,
					                                          ContentType.Words,
					                                          1f, //easyLimit
					                                          -1);
					// The listener is attached after the trigger is added; both calls use the same
					// object, so the registered trigger still carries it.
					dimensionSettings.AddDimensionTrigger(fluencyTrigger);
					// When it fires, it stores the fluency level file in the player's progress and
					// sets it on GameLevels before CreateInstance, so the rebuilt level instance
					// is created after the path has changed. It then sets the item knowledge limit
					// to 6, turns Letters off and turns Syllables and Words on.
					fluencyTrigger.AddTriggerEnabledListener(() => {
						Debug.LogWarning("Fluency trigger reached - contents should be changed");
						string resourcePath = "levels/fluency_levels.txt";
						PlayerHandler.CurrentPlayer.progress.SetSetting(ProgressID.LevelsFile, resourcePath, DataChangeImportance.Normal);
						QuateVia.levels.GameLevels.LevelsResourcePath = resourcePath;
						QuateVia.levels.GameLevels.CreateInstance();
						PlayerHandler.CurrentPlayer.progress.SetSetting(ProgressID.adaptationItemKnowledgeLimit, 6f, DataChangeImportance.Normal);
						PlayerHandler.CurrentPlayer.progress.SetDimensionOn(ContentType.Letters, false);
						PlayerHandler.CurrentPlayer.progress.SetDimensionOn(ContentType.Syllables, true);
						PlayerHandler.CurrentPlayer.progress.SetDimensionOn(ContentType.Words, true);
					});
					break;
					
				// Uses the DESK selector and clears only the Symbol bit; it sets no shop, session
				// or listener values, so those keep defaults or earlier values.
				case GameID.Ekapeli2016:
					textSettings.letterCase = ItemCase.LowerSyllablelines;
					showFeedbackScreen = true;
					instructorType = InstructorType.Pelican;
					
					onlineSettings.allowIngameRegistration = false;
					onlineSettings.AllowLocalMode = true;
					onlineSettings.forceLocalModeOnly = false;
					levelSelection = new LevelSelectionSettings(level.LevelSelectorType.DESK);
					cardSettings.availableCardCategories &= ~(CardCategory.Symbol);
					playerCreation.playerCreationScene = SceneName.PC_Creation1;
					playerCreation.askPlayerCode = true;
					playerCreation.PinSettingType = PINType.Default;
					scoreMeterType = ScoreMeterType.RADIAL_BOTH; //Days, Letter, Alphabet and Word radials
					rewardSettings.defaultReward = Reward.RewardType.Coins;
					logging.fullLogs = true;
					defaultSoundFolder = "sound/kirjain-aanne";
					break;
					
				// LIST selector with logs sent after each level; it sets no stats provider and no
				// listeners.
				case GameID.Kimallus2017:
					textSettings.letterCase = ItemCase.LowerSyllablelines;
					showFeedbackScreen = true;
					instructorType = InstructorType.Starling;
					
					onlineSettings.allowIngameRegistration = false;
					onlineSettings.AllowLocalMode = true;
					onlineSettings.forceLocalModeOnly = false;
					logging.miniLogs = true;
					logging.fullLogs = true;
					logging.sendLogsAfterEachLevel = true;
					logging.sendLogs = true;
					levelSelection = new LevelSelectionSettings(level.LevelSelectorType.LIST); //No adaptation enabled
					cardSettings.availableCardCategories &= ~(CardCategory.Symbol | CardCategory.SymbolPL);
					playerCreation.playerCreationScene = SceneName.PC_Creation1;
					playerCreation.askPlayerCode = true;
					playerCreation.PinSettingType = PINType.Default;
					scoreMeterType = ScoreMeterType.RADIAL_BOTH; //Days, Letter, Alphabet and Word radials
					rewardSettings.defaultReward = Reward.RewardType.Coins;
					rewardSettings.showLevelSummary = true;
					defaultSoundFolder = "sound/kirjain-aanne";
					break;
					
				// Demo setup with no score meter, logging off and isGame cleared; casting ~0,
				// which has every bit set, enables every card category and feature.
				case GameID.GGDemo:
					textSettings.letterCase = ItemCase.LowerCapitalized;
					showFeedbackScreen = false;
					
					onlineSettings.allowIngameRegistration = false;
					onlineSettings.AllowLocalMode = true;
					onlineSettings.forceLocalModeOnly = false;
					levelSelection = new LevelSelectionSettings(LevelSelectorType.LIST); //No adaptation enabled
					scoreMeterType = ScoreMeterType.NONE;
					rewardSettings.defaultReward = Reward.RewardType.Coins;
					logging.miniLogs = false;
					logging.fullLogs = false;
					
					isGame = false; 
					cardSettings.availableCardCategories = (CardCategory)~0;
					cardSettings.availableCardFeatures = (CardFeature)~0;
					break;

				// Sets no letter case, level selection or score meter, so those keep their
				// defaults or earlier values.
				case GameID.ItemTest:
					showFeedbackScreen = false;
					
					onlineSettings.allowIngameRegistration = false;
					onlineSettings.AllowLocalMode = true;
					onlineSettings.forceLocalModeOnly = false;
					logging.miniLogs = false;
					logging.fullLogs = false;
					isGame = false;
					cardSettings.availableCardCategories = (CardCategory)~0;
					cardSettings.availableCardFeatures = (CardFeature)~0;
					break;

				// The only case that turns local mode off, leaving AllowLocalMode and
				// forceLocalModeOnly both false.
				case GameID.DemoTablet:
					showFeedbackScreen = true;
					instructorType = InstructorType.Starling;
					onlineSettings.allowIngameRegistration = false;
					onlineSettings.AllowLocalMode = false;
					onlineSettings.forceLocalModeOnly = false;
					logging.miniLogs = true;
					logging.fullLogs = true;
					logging.sendLogsAfterEachLevel = true;
					logging.sendLogs = true;
					levelSelection = new LevelSelectionSettings(level.LevelSelectorType.LIST); //No adaptation enabled
					playerCreation.playerCreationScene = SceneName.PC_Creation1;
					playerCreation.askPlayerCode = true;
					scoreMeterType = ScoreMeterType.NONE;
					break;

				// Close to the first case group; the English GameID gets its own chooser, and only
				// the other GameID blacklists one more card.
				case GameID.Sanatreeni:
				case GameID.SanatreeniEnglish:
					textSettings.showPlayerLetterCaseSetting = true;
					cardSettings.BlacklistCardIDs(new []
													{
													-29362334, //TEA
													-730106562, //GIRL
													1673640702, //KEEN KEVIN
													-1673905632, //ZEBRA
													});
					shopSettings.shopPriceMultiplier = 0.1f;
					shopSettings.progressType =	ShopSettings.ProgressType.Dynamic;
					shopSettings.showLockedItems = false;
					onlineSettings.AllowLocalMode = true;
					onlineSettings.allowIngameRegistration = true;
					onlineSettings.forceLocalModeOnly = false;
					textSettings.letterCase = ItemCase.LowerSyllablelines;
					if (gameID == GameID.SanatreeniEnglish) //Starts with English Syllable training
					{
						levelSelection = new LevelSelectionSettings(LevelSelectorType.MAP, "Practice", "Assessment", -1, false,
						                                            new SanatreeniLevelChooser("Practice", "Words", "Fluency", "DurationPractice"));
					}
					else
					{
						levelSelection = new LevelSelectionSettings(LevelSelectorType.MAP, "Practice", "Assessment", -1, false, 
						                                            new EkapeliAlkuLevelChooser("Practice", "Words", "Fluency", "DurationPractice"));
						cardSettings.BlacklistCardIDs(new []
						                              {
							-818617209, //NAIL
						});
					}
					
					defaultSoundFolder = "sound/kirjainaanet";

					ReadingLevelSettingsAvailable = new ReadingLevelSetting[]{ ReadingLevelSetting.Automatic, ReadingLevelSetting.Letters, ReadingLevelSetting.Words, ReadingLevelSetting.AuditoryDuration, ReadingLevelSetting.Fluency };
					onlineSettings.showServerIntroMessage = true;
	                
					scoreMeterType = ScoreMeterType.RADIAL; //Days, Alphabet + progress percentage
					rewardSettings.defaultReward = Reward.RewardType.ConstantCoins;
					rewardSettings.constantCoinsRewardAmount = 5;
					logging.sendLogs = true;
					logging.miniLogs = true;
					logging.fullLogs = true;

					_defaultWaitAfterWrong = 2; //For writing letters
					rewardSettings.showLevelSummary = true;
					letterScreenLetters = new string[] {"A",
														"B",
														"D",
														"E",
														"F",
														"G",
														"H",
														"I",
														"J",
														"K",
														"L",
														"M",
														"N",
														"O",
														"P",
														"R",
														"S",
														"T",
														"U",
														"V",
														"Y",
														"Ä",
														"Ö"};

					playerCreation.PinSettingType = PINType.HousePassCode;
					showPlayerInfoMenu = true;
					PlayerStatsProvider = new EkapeliAlkuPlayerStatsProvider(letterScreenLetters);
					PlayerDataProcessor.AddListener(PlayerStatsProvider, true);
					PlayerDataProcessor.AddListener(new CurrentPlayerKnowledge(letterScreenLetters), true); //Needs to be cleared before reload!
					PlayerDataProcessor.AddListener(new LetterMistakeAlertProcessor(letterScreenLetters), true);
					PlayerDataProcessor.AddListener(new ReverseReadingAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new AuditoryDurationAlertProcessor(), true);
					PlayerDataProcessor.AddListener(new LetterLearnedGraph(letterScreenLetters), false);
					PlayerDataProcessor.AddListener(new ReadingLevelGraph(), false); //Contains graphs of learned letters for each reading level

					limitExtraActivitySecondsPerLevel = 120f;
					
					// Player creation values are set at the end of this case, including
					// validatePlayerCode, which no other case assigns.
					playerCreation.playerCreationScene = SceneName.PC_Creation1;
					playerCreation.askPlayerCode = true;
					playerCreation.validatePlayerCode = false;
					break;
					
				// An unknown GameID only logs an error: the objects created above keep their
				// defaults and the static fields keep earlier values, so on a first call
				// levelSelection and PlayerStatsProvider stay null.
				default:
					Debug.LogError("No settings for GameID "+gameID);
					break;
			}

		}

		#endregion

		/// <summary>
		/// LoadSettings makes a new instance on every call, so cases that skip a flag get these
		/// defaults: mini logs on, while full logs, per-level sending and sending are off.
		/// </summary>
		public class LoggingSettings
		{
			public bool miniLogs = true;
			public bool fullLogs = false;
			public bool sendLogsAfterEachLevel = false;
			public bool sendLogs = false;
		}
	}
}
