/*
 * Drives the island map: loads the saved world scene additively, applies its saved content,
 * updates level spot quest states after a level, and switches between world scenes. Awake calls
 * Load, which reads GameWorldState for the scene name and runs LoadWorld. LoadWorld finds the
 * scene's GameWorld, restores it and calls HandleLevelSpots. Save writes both the world-state
 * setting and the current world's content, and runs before leaving for a level or another module.
 * A world change unloads the current scene, stores the new name and reruns LoadWorld.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuateVia.ingame;
using QuateVia.levelselector;
using QuateVia.map.serialization;
using QuateVia.player;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuateVia.map
{
    public class IslandsLevelSelector : BaseLevelSelector
    {
        /// <summary>
        /// Filled lazily by State; Awake's first Load always reaches State, so the field is set
        /// before any other member reads it directly.
        /// </summary>
        private GameWorldState state;

        public GameWorldState State
        {
            get
            {
                // The scene is searched only while nothing is cached; a destroyed instance
                // compares equal to null under Unity's overload and triggers a new search.
                if (state == null)
                {
                    state = FindObjectOfType<GameWorldState>();
                }
                return state;
            }
        }

        /// <summary>
        /// Set by LoadWorld from the GameWorld in the loaded scene; Save and DeleteSaves use it, so
        /// a world must have been loaded first.
        /// </summary>
        private GameWorld world;
        /// <summary>
        /// If we know the world currently loaded.
        /// </summary>
        private string currentWorld;

        [SerializeField]
        private WorldScenes worldScenes;

        /// <summary>
        /// Scene object ID of the level spot whose level was started; static, so it outlives the
        /// switch to the level and back. Zero means nothing pending.
        /// </summary>
        public static int currentLevelSpot { get; set; }

        protected override void Start()
        {
            base.Start();
        }

        private void Awake()
        {
            // Only logs the configured world names; a missing or empty asset list just skips the
            // log.
            if (worldScenes != null && worldScenes.sceneAssets != null && worldScenes.sceneAssets.Length > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<color=cyan>Available worlds:</color> ");
                foreach (UnityEngine.Object item in worldScenes.sceneAssets)
                {
                    sb.Append(item.name);
                    sb.Append(", ");
                }
                Debug.Log(sb);
            }

            Load();
        }

        public void Save()
        {
            State.SaveState();
            world.SaveContent();
            Debug.Log("<color=green>Map state saved</color>");
        }

        public void Load()
        {
            // A world name is known only after an earlier load by this component; then the scene
            // is unloaded and reloaded through the change routine instead of reading the saved
            // state.
            if (!string.IsNullOrEmpty(currentWorld))
            {
                StartCoroutine(WorldChangeRoutine(currentWorld));
            }
            else
            {
                State.LoadState();
                // Start the process of world scene loading.
                StartCoroutine(LoadWorld(State.SceneName));
            }
        }

        private IEnumerator LoadWorld(string mapSceneName)
        {
            // Yielding the async operation waits until the additive scene is fully loaded, so its
            // GameWorld can be found next.
            yield return SceneManager.LoadSceneAsync(mapSceneName, LoadSceneMode.Additive);
            currentWorld = mapSceneName;

            // By now the scene's objects have run Awake and registered their IDs, so LoadContent
            // can match saved records to them.
            world = FindObjectOfType<GameWorld>();
            world.LoadContent(mapSceneName);

            Debug.Log("<color=orange>Map state loaded</color>");
            // Runs after the save is applied, so the quest states checked here are the restored
            // ones.
            HandleLevelSpots();

            if (Game.IsDebugBuild)
            {
                GameObject mainCamObj = GameObject.FindGameObjectWithTag("MainCamera");
                if (!mainCamObj)
                {
                    Debug.LogError("World scene should include camera tagged with MainCamera! (Use the 'World Camera' prefab.)");
                }
            }
        }

        private void HandleLevelSpots()
        {
            bool saveMap = false;

            // A non-null result together with a stored spot ID means the player is returning from
            // that spot's level. The spot's quest moves to state 1, and the ID is cleared so this
            // is applied once.
            LastFinishedLevelInfo lastFinishedLevelInfo = GameHandler.Instance.UseLastFinishedLevelInfo();
            if (lastFinishedLevelInfo != null && currentLevelSpot != 0)
            {
                LevelSpot currentLevelSpotObj = GameWorld.FindObjectByID(currentLevelSpot) as LevelSpot;
                if (currentLevelSpotObj != null)
                {
                    currentLevelSpotObj.questObject.SetQuestState(1);
                    saveMap = true;
                }
                currentLevelSpot = 0;
            }

            // If no spot is left in state 0, every spot is reset to 0; e.g. after all three spots
            // on an island reach state 1, all three are re-enabled.
            LevelSpot[] levelSpots = FindObjectsOfType<LevelSpot>();
            bool alllevelSpotsDisabled = true;
            foreach (LevelSpot levelSpotToCheck in levelSpots)
            {
                if (levelSpotToCheck.questObject.currentState == 0)
                {
                    alllevelSpotsDisabled = false;
                    break;
                }
            }

            if (alllevelSpotsDisabled)
            {
                saveMap = true;
                Debug.Log("<color=cyan>Enabling all level spots, since none were active</color>");
                foreach (LevelSpot item in levelSpots)
                {
                    item.questObject.SetQuestState(0);
                }
            }

            // One save covers both the finished-spot update and the reset.
            if (saveMap)
            {
                Save();
            }
        }

        protected internal override void ProcessLevelCheat()
        {
            // Saving first keeps the map state across the module change.
            Save();
            Game.Instance.ActivateModule(SceneName.Learning);
        }

        public void DeleteSaves()
        {
            // Removes both the world-state setting and the current world's content save before
            // returning to the menu.
            state.DeleteSave();
            world.DeleteSave();
            Game.Instance.ActivateModule(SceneName.Menu);
        }

        /// <summary>
        /// Picks uniformly among the other configured worlds; e.g. with A, B and C while B is
        /// loaded, Range(0, 2) yields index 0 or 1, giving A or C, because the upper bound is
        /// exclusive.
        /// </summary>
        public string GetRandomWorldName()
        {
            List<string> worldNames = new List<string>();
            foreach (UnityEngine.Object item in worldScenes.sceneAssets)
            {
                worldNames.Add(item.name);
            }
            // Don't select the current world.
            if (!string.IsNullOrEmpty(currentWorld))
            {
                worldNames.Remove(currentWorld);
            }

            return worldNames[UnityEngine.Random.Range(0, worldNames.Count)];
        }

        /// <summary>
        /// When keepCurrentWorldSave is false and a world is loaded, the stored save for worldName
        /// is discarded, so that island starts as authored.
        /// </summary>
        public void ChangeWorld(string worldName, bool keepCurrentWorldSave)
        {
            Debug.Log("<color=orange>Loading world</color> " + worldName);

            if (!keepCurrentWorldSave)
            {
                // Remove the existing save for the world, the game is read-only.             

                if (!string.IsNullOrEmpty(currentWorld))
                {
                    // Forget any existing saving from this level.
                    PlayerHandler.CurrentPlayer.progress.RemoveFromDictionary<string, byte[]>(ProgressID.GameWorld, worldName);
                }
            }


            StartCoroutine(WorldChangeRoutine(worldName));
        }

        /// <summary>
        /// Unloads the scene named by currentWorld. It then records the new name in the world state
        /// and saves it, so a later Load starts there, and runs LoadWorld inline, which also
        /// updates currentWorld.
        /// </summary>
        private IEnumerator WorldChangeRoutine(string worldName)
        {
            // Unload the current world scene.

            Scene worldScene = SceneManager.GetSceneByName(currentWorld);
            yield return SceneManager.UnloadSceneAsync(worldScene);

            // Reload the whole game with a new world.
            state.SceneName = worldName;
            State.SaveState();
            yield return LoadWorld(State.SceneName);
        }
    }
}
