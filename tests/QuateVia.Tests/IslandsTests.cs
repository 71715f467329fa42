/*
 * Runs the islands level selector on hand-built island content. Each island scene gets a camera
 * looking straight down from 20 units, plus whatever objects the test's islandContent adds. A test
 * starts Ribbit with player 1, opens the selector and changes spots, walkers, portals or spawned
 * objects, then saves through the selector. It then reloads the player from disk and reopens the
 * selector to see what the saved world restores.
 */
using System;
using System.Linq;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.levels;
using QuateVia.levelselector;
using QuateVia.map;
using QuateVia.map.serialization;
using QuateVia.player;
using Pathfinding;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using static QuateVia.Start.SceneTable;

namespace QuateVia.Tests
{
    /// <summary>The islands map level selector: its saved world, walking and clicking, spots, portal and spawner.</summary>
    public class IslandsTests : GameTest
    {
        /// <summary>What an island scene holds besides the start's GameWorld and camera, as the test's job needs it.</summary>
        Action<string> islandContent = name => { };

        public IslandsTests()
        {
            // currentLevelSpot is static, so a value left by an earlier test is cleared.
            IslandsLevelSelector.currentLevelSpot = 0;
            GameHandler.Instance.UseLastFinishedLevelInfo();
            // The previous builder, GameTest's recorder, is kept and called first, so each scene
            // is still recorded and built before the island content is added.
            Func<string, bool> table = Host.SceneBuilder;
            Host.SceneBuilder = name =>
            {
                bool known = table(name);
                if (name.StartsWith("Island"))
                {
                    // The start's camera is placed 20 units up, looking straight down, so screen
                    // clicks map onto the ground plane.
                    Transform camera = Camera.main.transform;
                    camera.position = new Vector3(0, 20, 0);
                    camera.rotation = Quaternion.Euler(90, 0, 0);
                    islandContent(name);
                }
                return known;
            };
        }

        /// <summary>A level spot as an island holds it: quest state 0 open, 1 finished (its click turned off).</summary>
        static LevelSpot Spot(string name, int id, Vector3 position)
        {
            // The object is built inactive so the click, quest and spot components all have their
            // fields before any of them wakes.
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            ClickDetect click = go.AddComponent<ClickDetect>();
            click.OnClick = new UnityEvent();
            QuestObject quest = go.AddComponent<QuestObject>();
            quest.questStateEvents = new[] { new UnityEvent(), new UnityEvent() };
            // Quest state 0 enables the click and state 1 disables it, which the tests read back
            // to see a restored state.
            quest.questStateEvents[0].AddListener(() => click.enabled = true);
            quest.questStateEvents[1].AddListener(() => click.enabled = false);
            LevelSpot spot = go.AddComponent<LevelSpot>();
            spot.sceneObjectID = id;
            spot.questObject = quest;
            go.SetActive(true);
            return spot;
        }

        static IdentifiableMapObject Identifiable(string name, int id, Vector3 position)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            go.transform.position = position;
            IdentifiableMapObject mapObject = go.AddComponent<IdentifiableMapObject>();
            mapObject.sceneObjectID = id;
            go.SetActive(true);
            return mapObject;
        }

        static T Find<T>(string name) where T : Component
        {
            // Matches by name among active objects; returns null when none match and throws when
            // two share the name.
            return UnityEngine.Object.FindObjectsOfType<T>().SingleOrDefault(c => c.name == name);
        }

        /// <summary>Opens the level selector as the player selector does (unless the game already does), and waits for its island.</summary>
        IslandsLevelSelector OpenSelector(bool open = true)
        {
            // The old selector is kept so the wait only ends, within 5 s, on a new instance whose
            // world field is set; a last frame lets its island finish starting.
            IslandsLevelSelector old = GameModule.FindModule<IslandsLevelSelector>(), selector = null;
            if (open) BaseLevelSelector.StartLevelSelector();
            Assert.True(Host.RunUntil(() => (selector = GameModule.FindModule<IslandsLevelSelector>()) != old && selector != null && Get<GameWorld>(selector, "world") != null, 5));
            Host.Frame();
            return selector;
        }

        void StartWithPlayer()
        {
            StartGame(GameID.EkapeliRibbit);
            PlayerHandler.CurrentPlayer = PlayerHandler.LoadPlayer(1);
        }

        void TwoSpots(string island)
        {
            // Spots 11 and 12 sit 8 units apart on x; the island name is ignored, so every island
            // gets the same two spots.
            Spot("Spot A", 11, new Vector3(4, 0.5f, 0));
            Spot("Spot B", 12, new Vector3(-4, 0.5f, 0));
        }

        [Fact]
        public void SelectorLoadsIsland1ForANewPlayerAndRestoresTheSavedWorld()
        {
            islandContent = island =>
            {
                TwoSpots(island);
                Spot("Spot C", 13, new Vector3(0, 0.5f, 4));
            };
            StartWithPlayer();
            IslandsLevelSelector selector = OpenSelector();
            // A new player gets Island1 with every spot open.
            Assert.Equal("Island1", selector.State.SceneName);
            Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Island1").isLoaded);
            Assert.All(UnityEngine.Object.FindObjectsOfType<LevelSpot>(), s => Assert.Equal(0, s.questObject.currentState));

            // Spot A is finished and spot B moved before saving.
            Find<LevelSpot>("Spot A").questObject.SetQuestState(1);
            Find<LevelSpot>("Spot B").transform.position = new Vector3(-6, 0.5f, 1);
            selector.Save();
            // A save that also holds a deletion of spot C: ID 13, type Deleted.
            byte[] save = PlayerHandler.CurrentPlayer.progress.GetFromDictionary(ProgressID.GameWorld, "Island1", (byte[])null);
            // BitConverter writes ID 13 in the platform's byte order, followed by the type byte.
            PlayerHandler.CurrentPlayer.progress.PutToDictionary(ProgressID.GameWorld, "Island1", save.Concat(BitConverter.GetBytes(13)).Concat(new byte[] { 0 }).ToArray());

            // Reloading player 1 drops in-memory progress, so the reopened selector restores from
            // the saved bytes: A finished with its click off, B at its moved position, and C
            // removed.
            PlayerHandler.CurrentPlayer = PlayerHandler.LoadPlayer(1);
            selector = OpenSelector();
            Assert.Equal(1, Find<LevelSpot>("Spot A").questObject.currentState);
            Assert.False(Find<LevelSpot>("Spot A").GetComponent<ClickDetect>().enabled);
            Assert.Equal(new Vector3(-6, 0.5f, 1), Find<LevelSpot>("Spot B").transform.position);
            Assert.Null(Find<LevelSpot>("Spot C"));

            // The deletion stays in the next save.
            selector.Save();
            // Saving and reopening again must keep spot C deleted and A finished.
            OpenSelector();
            Assert.Null(Find<LevelSpot>("Spot C"));
            Assert.Equal(1, Find<LevelSpot>("Spot A").questObject.currentState);
        }

        [Fact]
        public void ClickOnTheGroundWalksThereAndClickOnASpotWalksThereThenStartsItsLevel()
        {
            SeekerMove walker = null;
            islandContent = island =>
            {
                var world = new GameObject("World");
                world.SetActive(false);
                // The ground is on the Terrain layer, 40 by 40, with its top face at y 0.
                var ground = new GameObject("Ground", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Terrain") };
                ground.transform.SetParent(world.transform);
                ground.transform.position = new Vector3(0, -0.5f, 0);
                ground.transform.localScale = new Vector3(40, 1, 40);
                LevelSpot spot = Spot("Spot A", 11, new Vector3(6, 0.5f, 0));
                spot.transform.SetParent(world.transform);
                Spot("Spot B", 12, new Vector3(-6, 0.5f, 0)).transform.SetParent(world.transform);
                // Only spot A gets a LevelHandler, so only its click starts a level.
                LevelHandler levelHandler = spot.gameObject.AddComponent<LevelHandler>();
                Set(levelHandler, "levelSpot", spot);
                spot.GetComponent<ClickDetect>().OnClick.AddListener(levelHandler.StartLevel);

                var avatar = new GameObject("Avatar", typeof(Rigidbody), typeof(Seeker), typeof(Animator));
                // The avatar starts just above the ground and is built inactive so SeekerMove has
                // its body, seeker and Terrain mask before waking; a waypoint counts as reached
                // within 0.3 units.
                avatar.SetActive(false);
                avatar.transform.position = new Vector3(0, 0.001f, 0);
                walker = avatar.AddComponent<SeekerMove>();
                walker.body = avatar.GetComponent<Rigidbody>();
                walker.seeker = avatar.GetComponent<Seeker>();
                walker.hitLayer = LayerMask.GetMask("Terrain");
                walker.nextWaypointDistance = 0.3f;
                avatar.SetActive(true);
                MapClickHandler mapClick = new GameObject("Map Click").AddComponent<MapClickHandler>();
                // The map click handler hits both Default, the spots' layer, and Terrain, so it
                // can send the walker to either.
                mapClick.hitLayer = LayerMask.GetMask("Default", "Terrain");
                mapClick.seekerMove = walker;
                // The world wakes last, once the ClickHandler's dispatcher and its click event are
                // wired to the map handler.
                world.AddComponent<EventDispatcher>();
                ClickHandler clickHandler = world.AddComponent<ClickHandler>();
                Set(clickHandler, "eventDispatcher", world.GetComponent<EventDispatcher>());
                Get<ClickEvent>(clickHandler, "clickEvent").AddListener(mapClick.HandleClick);
                world.SetActive(true);
            };
            StartWithPlayer();
            OpenSelector();

            // A click is a press for one frame and a release on the next.
            void Click(Vector3 worldPoint)
            {
                Input.mousePosition = Camera.main.WorldToScreenPoint(worldPoint);
                Input.SetMouseButton(0, true);
                Host.Frame();
                Input.SetMouseButton(0, false);
                Host.Frame();
            }

            // After a ground click and 1 s, the walker is moving and partway along z. It must then
            // stop within 0.3 units of the point with no level loaded.
            Click(new Vector3(-3, 0, 4));
            Host.Run(1);
            Assert.True(walker.moving);
            Assert.InRange(walker.transform.position.z, 0.5f, 3.5f);
            Assert.True(Host.RunUntil(() => !walker.moving, 10));
            Assert.True((walker.transform.position - new Vector3(-3, 0.001f, 4)).magnitude < 0.3f);
            Assert.DoesNotContain(nameof(SceneName.TempleGame), loadedScenes);

            // At y 1, the top of spot A's box, the click hits the spot. The walker reaches it and
            // then the level starts, with currentLevelSpot 11 and the first level current.
            Click(new Vector3(6, 1, 0));
            Assert.True(Host.RunUntil(() => loadedScenes.Contains(nameof(SceneName.TempleGame)), 10));
            Assert.True((walker.transform.position - new Vector3(6, 0.001f, 0)).magnitude < 0.3f);
            Assert.Equal(11, IslandsLevelSelector.currentLevelSpot);
            Assert.Same(GameLevels.Instance.levels[0], GameHandler.Instance.CurrentLevel);
        }

        [Fact]
        public void AWalkerStandingOnItsFirstWaypointWalksTheWholePath()
        {
            // With no island or selector, the walker starts at the origin on the ground's top
            // face, so its first waypoint is where it already stands.
            var ground = new GameObject("Ground", typeof(BoxCollider)) { layer = LayerMask.NameToLayer("Terrain") };
            ground.transform.position = new Vector3(0, -0.5f, 0);
            ground.transform.localScale = new Vector3(40, 1, 40);
            var avatar = new GameObject("Avatar", typeof(Rigidbody), typeof(Seeker), typeof(Animator));
            SeekerMove walker = avatar.AddComponent<SeekerMove>();
            walker.body = avatar.GetComponent<Rigidbody>();
            walker.seeker = avatar.GetComponent<Seeker>();
            walker.hitLayer = LayerMask.GetMask("Terrain");
            walker.nextWaypointDistance = 0.3f;
            int arrived = 0;
            Host.Frame();

            // The arrival callback must run exactly once, even after half a second more past
            // arrival.
            walker.Move(new Vector3(4, 0, 0), () => arrived++);
            Assert.True(Host.RunUntil(() => arrived > 0, 10));
            Assert.True((walker.transform.position - new Vector3(4, 0.001f, 0)).magnitude < 0.3f);
            Host.Run(0.5f);
            Assert.Equal(1, arrived);
        }

        [Fact]
        public void AfterTheLevelItsSpotIsFinishedAndSavedAndWhenAllAreFinishedAllOpenAgain()
        {
            islandContent = TwoSpots;
            StartWithPlayer();
            OpenSelector();

            // Left for a level from spot B but came back without finishing it.
            IslandsLevelSelector.currentLevelSpot = 12;
            // Reopening with 12 set but no level finished must leave spot B open.
            OpenSelector();
            Assert.Equal(0, Find<LevelSpot>("Spot B").questObject.currentState);

            // Finishing a level from spot 11 marks A finished on the next opening and resets
            // currentLevelSpot to 0; reloading the player shows this was saved.
            IslandsLevelSelector.currentLevelSpot = 11;
            GameHandler.Instance.LevelFinished(GameLevels.Instance.levels[0], new LevelResultStats { levelPassed = true });
            OpenSelector();
            Assert.Equal(1, Find<LevelSpot>("Spot A").questObject.currentState);
            Assert.Equal(0, IslandsLevelSelector.currentLevelSpot);
            PlayerHandler.CurrentPlayer = PlayerHandler.LoadPlayer(1);
            OpenSelector();
            Assert.Equal(1, Find<LevelSpot>("Spot A").questObject.currentState);
            Assert.Equal(0, Find<LevelSpot>("Spot B").questObject.currentState);

            // Once B is finished too, every spot is finished, so after a reload all spots are open
            // again.
            IslandsLevelSelector.currentLevelSpot = 12;
            GameHandler.Instance.LevelFinished(GameLevels.Instance.levels[0], new LevelResultStats { levelPassed = true });
            OpenSelector();
            PlayerHandler.CurrentPlayer = PlayerHandler.LoadPlayer(1);
            OpenSelector();
            Assert.All(UnityEngine.Object.FindObjectsOfType<LevelSpot>(), s => Assert.Equal(0, s.questObject.currentState));
        }

        [Fact]
        public void ThePortalChangesIslandDroppingOrKeepingASaveAndDeletingTheSavesGivesAFreshIsland()
        {
            islandContent = island =>
            {
                TwoSpots(island);
                // The island content creates the portal, so each island gets its own.
                new GameObject("Portal").AddComponent<WorldPortal>();
                // The portal goes between two islands.
                WorldScenes worlds = Get<WorldScenes>(UnityEngine.Object.FindObjectOfType<IslandsLevelSelector>(), "worldScenes");
                // worldScenes is cut to its first two scenes, so the portal alternates between
                // Island1 and Island2.
                worlds.sceneAssets = worlds.sceneAssets.Take(2).ToArray();
            };
            StartWithPlayer();
            IslandsLevelSelector selector = OpenSelector();
            void GoThroughPortal(bool keepSave, string island)
            {
                Find<WorldPortal>("Portal").keepCurrentWorldSave = keepSave;
                Find<WorldPortal>("Portal").GoToNextWorld();
                // Waits up to 5 s for the selector's world to be in the target scene; after that,
                // exactly one GameWorld must remain, so the old island is gone.
                Assert.True(Host.RunUntil(() => Get<GameWorld>(selector, "world")?.gameObject.scene.name == island, 5));
                Host.Frame();
                Assert.Single(UnityEngine.Object.FindObjectsOfType<GameWorld>());
            }
            LevelSpot SpotA() { return Find<LevelSpot>("Spot A"); }

            // With keepSave true, Island1's finished spot A survives the round trip while Island2
            // starts fresh; after a trip with keepSave false, Island2 shows spot A open again.
            SpotA().questObject.SetQuestState(1);
            selector.Save();
            GoThroughPortal(true, "Island2");
            Assert.Equal(0, SpotA().questObject.currentState);
            SpotA().questObject.SetQuestState(1);
            selector.Save();
            GoThroughPortal(true, "Island1");
            Assert.Equal(1, SpotA().questObject.currentState);
            GoThroughPortal(false, "Island2");
            Assert.Equal(0, SpotA().questObject.currentState);

            // The selector resumes on the island the player was on.
            selector = OpenSelector();
            Assert.Equal("Island2", selector.State.SceneName);
            GoThroughPortal(true, "Island1");
            Assert.Equal(1, SpotA().questObject.currentState);

            // After DeleteSaves the game reopens the selector by itself, so OpenSelector only
            // waits; it comes back on a fresh Island1.
            selector.DeleteSaves();
            selector = OpenSelector(false);
            Assert.Equal("Island1", selector.State.SceneName);
            Assert.Equal(0, SpotA().questObject.currentState);
        }

        [Fact]
        public void ObjectSpawnerSpawnsADynamicObjectThatIsSavedAndComesBackOnTheNextLoad()
        {
            Func<string, Type, UnityEngine.Object> menus = Host.AssetLoader;
            GameObject tree = null;
            // Props/Tree loads a DynamicMapObject prefab that is built once and cached by ??=; any
            // other path goes to the earlier loader.
            Host.AssetLoader = (path, type) => path == "Props/Tree" ? tree ??= Host.BuildAsset(typeof(DynamicMapObject), "Tree").gameObject : menus(path, type);
            islandContent = island =>
            {
                // An identifiable object with ID 30 at x 10 is there for the spawned object to be
                // parented to.
                Identifiable("PossibleParent", 30, new Vector3(10, 0, 0));
                new GameObject("Spawner").AddComponent<ObjectSpawner>().spawnPrefabPath = "Props/Tree";
            };
            StartWithPlayer();
            IslandsLevelSelector selector = OpenSelector();

            UnityEngine.Object.FindObjectOfType<ObjectSpawner>().Spawn();
            DynamicMapObject spawned = UnityEngine.Object.FindObjectOfType<DynamicMapObject>();
            // The local position is set after spawning, and the spawned object must carry a
            // non-zero scene ID.
            spawned.transform.localPosition = new Vector3(1, 0, 2);
            int id = spawned.sceneObjectID;
            Assert.NotEqual(0, id);
            selector.Save();

            PlayerHandler.CurrentPlayer = PlayerHandler.LoadPlayer(1);
            selector = OpenSelector();
            // After a reload exactly one tree comes back with the same ID, prefab path and parent;
            // its world position 11,0,2 is the parent's 10,0,0 plus the local 1,0,2.
            DynamicMapObject loaded = Assert.Single(UnityEngine.Object.FindObjectsOfType<DynamicMapObject>());
            Assert.Equal((id, "Props/Tree", "PossibleParent"), (loaded.sceneObjectID, loaded.prefabPath, loaded.transform.parent.name));
            Assert.Equal(new Vector3(11, 0, 2), loaded.transform.position);

            // A destroyed dynamic object leaves the save.
            UnityEngine.Object.Destroy(loaded.gameObject);
            // Destroy takes effect at the end of the frame, so one frame runs before saving.
            Host.Frame();
            selector.Save();
            OpenSelector();
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<DynamicMapObject>());
        }
    }
}
