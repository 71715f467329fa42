using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuateVia.adaptation;
using QuateVia.avatar;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.player;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace QuateVia.Tests
{
    /// <summary>The mini-games' scenes, with the content the scenes hold beside the placeholders.</summary>
    internal static class GameScenes
    {
        internal static T Get<T>(object o, string name)
        {
            return (T)FieldOf(o, name).GetValue(o);
        }

        internal static void Set(object o, string name, object value)
        {
            FieldOf(o, name).SetValue(o, value);
        }

        static FieldInfo FieldOf(object o, string name)
        {
            for (System.Type t = o.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
        }

        /// <summary>The level summary panel with its animations, gradient and stars, hidden.</summary>
        static void Summary(BaseTrialGame game)
        {
            LevelSummary summary = Get<LevelSummary>(game, "levelSummary");
            Get<TMP_Text>(summary, "passedText").gameObject.AddComponent<Animation>();
            Get<GameObject>(summary, "coinsHolder").AddComponent<Animation>();
            Set(summary, "percentageGradient", new Gradient());
            StarsAnim anim = Get<StarsAnim>(summary, "starsAnim");
            Set(anim, "stars", Enumerable.Range(0, 3).Select(i =>
            {
                var slot = new GameObject("Slot" + i, typeof(Animation));
                slot.transform.SetParent(anim.transform);
                return Host.Build<Dissolve>("Star", slot.transform).gameObject;
            }).ToArray());
            summary.gameObject.SetActive(false);
        }

        internal static readonly string[] Symbols = { "worm", "apple", "umbrella", "ball", "sun", "hammer", "tree", "butterfly", "bat", "bird", "bee" };

        internal static TempleGame Temple()
        {
            return Host.Build<TempleGame>("TempleGame", null, g =>
            {
                Summary(g);
                GameObject player = Get<Transform>(g, "playerWrapper").gameObject;
                player.AddComponent<Animator>();
                player.AddComponent<EyeFollower>();
                Set(g, "playerAvatar", player);
                new GameObject("Torch IK Target").transform.SetParent(g.transform);
                Get<TempleGameItemCollection>(g, "symbolCollection").items =
                    Symbols.Select(n => new TempleGameItemDef { name = n, sprite = Resources.Load<Sprite>("temple/" + n) }).ToArray();
                Set(g, "unusableTilesSpread", AnimationCurve.Linear(0, 0, 1, 0.5f));
                Get<GameObject>(g, "banner").AddComponent<CanvasGroup>();
                Camera camera = Get<Camera>(g, "movingCamera");
                camera.tag = "MainCamera";
                camera.transform.eulerAngles = new Vector3(90, 0, 0);
                Set(g, "cameraOffsetFromPlayer", new Vector3(0, 10, 0));
                Set(g, "cameraExtentsMin", new Vector2(-20, -20));
                Set(g, "cameraExtentsMax", new Vector2(20, 20));
                Set(g, "tilePrefabs", new[] { Host.BuildAsset(typeof(TempleTile)).gameObject });
                Set(g, "itemBehaviour", g.gameObject.AddComponent<TempleGameItemBehaviour>());
                Set(g, "trialBehaviour", g.gameObject.AddComponent<TempleGameTrialBehaviour>());
                Set(Get<TrialItemFactory>(g, "trialItemFactory"), "itemPrefab", Host.BuildAsset(typeof(TempleTrialObject), null, t =>
                {
                    GameObject billboard = Get<Transform>(t, "symbolBillboard").gameObject;
                    billboard.AddComponent<BoxCollider>();
                    billboard.AddComponent<HoverPulse>();
                }));
            });
        }

        internal static PictureMatchingGame Matching()
        {
            return Host.Build<PictureMatchingGame>("PictureMatchingGame", null, g =>
            {
                Summary(g);
                g.contentGrid.gameObject.AddComponent<GridLayoutGroup>().spacing = new Vector2(40, 40);
                UIItemFactory factory = Host.Build<UIItemFactory>("Factory", g.transform, f => Set(f, "itemPrefab", Host.BuildAsset(typeof(UITrialObject))));
                Set(g, "trialItemFactory", factory);
            });
        }

        internal static PictureLocationGame Location()
        {
            return Host.Build<PictureLocationGame>("PictureLocationGame", null, g =>
            {
                Summary(g);
                g.gameObject.AddComponent<Canvas>();
                g.contentGrid.sizeDelta = new Vector2(800, 600);
                g.contentFitter = g.contentGrid.gameObject.AddComponent<PictureLocationContents>();
                Set(g.contentFitter, "grid", g.contentGrid.GetComponent<GridLayoutGroup>());
                g.BackgroundElement = new GameObject("Background", typeof(RectTransform));
                new GameObject("Picture", typeof(Image)).transform.SetParent(g.BackgroundElement.transform);
                g.ItemElement = new GameObject("Item", typeof(RectTransform));
                PictureLocationGameItem item = g.ItemElement.AddComponent<PictureLocationGameItem>();
                item.gameModule = g;
                item.itemImage = g.ItemElement.AddComponent<Image>();
                new GameObject("DraggingLayer", typeof(RectTransform)).transform.SetParent(g.transform);
            });
        }
    }

    public class MiniGameTests : EngineTest
    {
        public MiniGameTests()
        {
            GameSettings.LoadSettings(GameID.EkapeliRibbit);
            PlayerHandler.SetTestPlayer();
        }

        static List<T> TrialObjects<T>(BaseTrialGame game) where T : TrialObject
        {
            return GameScenes.Get<TrialItemFactory>(game, "trialItemFactory").Items.Cast<T>().ToList();
        }

        /// <summary>A mouse click on the symbol's billboard, through the main camera.</summary>
        static void Click(TempleTrialObject symbol)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(GameScenes.Get<Transform>(symbol, "symbolBillboard").position);
            Input.SetMouseButton(0, true);
            Host.Frame();
            Input.SetMouseButton(0, false);
            Host.Frame();
        }

        [Fact]
        public void TempleGamePlacesSymbolsNearThePlayerMovesOnTheTargetSinksAWrongTileAndEndsInVictory()
        {
            TempleGame game = GameScenes.Temple();
            Host.Run(1.5f);
            Transform player = GameScenes.Get<Transform>(game, "playerWrapper");
            List<TempleTile> tiles = GameScenes.Get<List<TempleTile>>(game, "tiles");
            Assert.Equal(256, tiles.Count);

            List<TempleTrialObject> symbols = TrialObjects<TempleTrialObject>(game);
            Assert.True(symbols.Count >= 2);
            foreach (TempleTrialObject symbol in symbols)
            {
                Assert.True(symbol.Tile.Usable);
                Assert.InRange(Mathf.Max(Mathf.Abs(symbol.Tile.OriginalPos.x - player.position.x), Mathf.Abs(symbol.Tile.OriginalPos.z - player.position.z)), 1, 4);
            }
            TempleTrialObject target = symbols.Single(s => s.Item.isTarget);
            Assert.True(GameScenes.Get<GameObject>(game, "banner").activeSelf);
            Assert.Contains(target.Item.name, GameScenes.Get<TMP_Text>(game, "bannerText").text.ToLower());

            for (int trial = 0; GameHandler.Instance.UseLastFinishedLevelInfo() == null; trial++)
            {
                Assert.True(trial < 5);
                symbols = TrialObjects<TempleTrialObject>(game);
                TempleTrialObject wrong = symbols.First(s => !s.Item.isTarget);
                TempleTile wrongTile = wrong.Tile;
                float height = wrongTile.transform.position.y;
                Click(wrong);
                Assert.Equal(1, game.TrialMistakes);
                Assert.False(wrongTile.Usable);
                Host.Run(1);
                Assert.True(wrongTile.transform.position.y < height - 0.3f);

                target = symbols.Single(s => s.Item.isTarget);
                Vector3 goal = target.Tile.transform.position;
                Click(target);
                Host.Run(3);
                Assert.Equal(new Vector2(goal.x, goal.z), new Vector2(player.position.x, player.position.z));
                if (trial < 4) Assert.NotEqual(symbols, TrialObjects<TempleTrialObject>(game));
                Host.Run(3);
            }

            Assert.All(tiles.Where(t => new Vector2(t.OriginalPos.x - player.position.x, t.OriginalPos.z - player.position.z).sqrMagnitude > 4 * 4), t => Assert.False(t.Usable));
            Assert.True(player.GetComponent<Animator>().GetBool("Dance"));
            Assert.Empty(TrialObjects<TempleTrialObject>(game));

            // A symbol handed out again answers a click once.
            TrialItemFactory factory = GameScenes.Get<TrialItemFactory>(game, "trialItemFactory");
            int answers = 0;
            for (int i = 0; i < 2; i++)
            {
                factory.ResetItems();
                target = (TempleTrialObject)factory.CreateItem(new TrialItem("sun", "sun"));
                target.AddClickHandler(e => answers++);
            }
            Click(target);
            Assert.Equal(1, answers);
        }

        [Fact]
        public void PictureMatchingShowsTheWordsJudgesTheClicksAndEndsOnceEveryWordIsMatched()
        {
            PictureMatchingGame game = GameScenes.Matching();
            GridLayoutGroup grid = game.contentGrid.GetComponent<GridLayoutGroup>();
            Host.Run(0.5f);

            List<UITrialObject> shown = TrialObjects<UITrialObject>(game);
            Assert.Equal(7, shown.Count);
            Assert.All(shown, o =>
            {
                Assert.Same(game.contentGrid, o.transform.parent);
                Assert.Equal(o.Item.name, o.text.text);
                Assert.Equal(o.Item.name, o.itemImage.sprite.name);
                Assert.True(o.itemImage.gameObject.activeSelf);
            });
            UITrialObject target = shown.Single(o => o.Item.isTarget);
            Assert.Equal(target.Item.name, GameScenes.Get<TMP_Text>(game, "trialInstructionText").text);

            UITrialObject wrong = shown.First(o => !o.Item.isTarget);
            wrong.GetComponent<Button>().onClick.Invoke();
            Assert.All(shown, o => Assert.Equal(o == target ? 1 : 0, o.GetComponent<CanvasGroup>().alpha));

            int trials = 1;
            for (Host.Run(2); GameHandler.Instance.UseLastFinishedLevelInfo() == null; Host.Run(2))
            {
                Assert.Equal(new Vector2(10, 10), grid.spacing);
                TrialObjects<UITrialObject>(game).Single(o => o.Item.isTarget).GetComponent<Button>().onClick.Invoke();
                Assert.True(++trials <= 1 + 7 * 3);
            }
            Assert.Equal(1 + 7 * 3, trials);
        }

        [Fact]
        public void PictureLocationPlacesItemsSwapsOnADropAndEndsATrialOnTheNamedPlace()
        {
            PictureLocationGame game = GameScenes.Location();
            Host.Run(0.5f);

            Assert.InRange(game.backs.Count, 8, 16);
            Assert.Equal(game.backs.Count, game.contentGrid.childCount);
            List<PictureLocationGameItem> items = game.backs.Where(b => b.itemInSlot != null).Select(b => b.itemInSlot).ToList();
            Assert.Equal(3, items.Count);
            Assert.All(items, i => Assert.Same(i.slot.o.transform, i.transform.parent));

            void Drag(PictureLocationGameItem item, PictureLocationGame.PictureLocationGameBackground onto)
            {
                var data = new PointerEventData(null) { dragging = true };
                Input.mousePosition = item.transform.position;
                item.OnPointerDown(data);
                Input.mousePosition = onto.o.transform.position + new Vector3(30, 20);
                ((IDragHandler)item).OnDrag(data);
                ((IEndDragHandler)item).OnEndDrag(data);
            }

            for (int trial = 0; trial < 3; trial++)
            {
                var activeTrial = GameScenes.Get<Trial>(game, "activeTrial");
                PictureLocationGameItem named = items.Single(i => i.itemModel.name == activeTrial.Items[0].name);
                var place = game.backs.First(b => b.model.name == activeTrial.Items[1].name);
                Assert.Contains(named.itemModel.name, game.trialInstruction.text, System.StringComparison.OrdinalIgnoreCase);

                var namedSlot = named.slot;
                PictureLocationGameItem other = items.FirstOrDefault(i => i != named && i.slot != place);
                Drag(named, other.slot);
                if (other.movable)
                {
                    Assert.Same(namedSlot, other.slot);
                    Assert.Same(namedSlot.o.transform, other.transform.parent);
                }
                else Assert.Same(namedSlot.o.transform, named.transform.parent);
                Assert.True(game.TrialRunning);

                Drag(named, place);
                Assert.Same(place, named.slot);
                Assert.False(named.movable);
                Host.Run(2);
            }
            Assert.NotNull(GameHandler.Instance.UseLastFinishedLevelInfo());
        }

        [Fact]
        public void ResolutionButtonHidesInAGameSceneAndOpensTheResolutionMenuElsewhere()
        {
            var opened = new List<string>();
            Host.AssetLoader = (path, type) => { opened.Add(path); return Host.BuildAsset(typeof(QuateVia.ui.menus.BaseMenu)).gameObject; };
            ResolutionButton menuButton = Host.Build<ResolutionButton>();
            Assert.True(menuButton.gameObject.activeSelf);
            menuButton.OnClick();
            Assert.Equal(new[] { "Menus/Resolution Menu" }, opened);

            GameScenes.Matching();
            Assert.False(Host.Build<ResolutionButton>().gameObject.activeSelf);
        }
    }
}
