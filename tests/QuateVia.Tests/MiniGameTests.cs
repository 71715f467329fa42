/*
 * Drives the trial mini-games and the resolution button through a simulated engine host. Each game
 * scene is built from the scene table and its instructions are closed. The game is then played
 * with synthetic clicks, drags and stretches of frame time. Private fields such as the tile list,
 * the banner or the trial item factory are read by name through SceneTable.Get, so renaming them
 * breaks these tests. A game counts as over once GameHandler.Instance.UseLastFinishedLevelInfo()
 * returns non-null, and the open-ended trial loops cap their passes so that a game that never ends
 * fails the test instead of hanging.
 */
using System.Collections.Generic;
using System.Linq;
using QuateVia.adaptation;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.player;
using QuateVia.Start;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace QuateVia.Tests
{
    public class MiniGameTests : EngineTest
    {
        public MiniGameTests()
        {
            // xUnit builds a new instance for every test, so each test starts from EkapeliRibbit
            // settings and the test player rather than from whatever an earlier test left behind.
            GameSettings.LoadSettings(GameID.EkapeliRibbit);
            PlayerHandler.SetTestPlayer();
        }

        /// <summary>The game's scene from the start's table, its instructions closed once they show.</summary>
        static T Scene<T>() where T : BaseTrialGame
        {
            // The scene is found by the game's class name. The 0.3 s run lets the instructions
            // menu open, so that BackToPreviousMenu then has it to close.
            SceneTable.BuildScene(typeof(T).Name);
            Host.Run(0.3f);
            MenuManager.Instance.BackToPreviousMenu();
            return Object.FindObjectOfType<T>();
        }

        static List<T> TrialObjects<T>(BaseTrialGame game) where T : TrialObject
        {
            // Reads the game's private factory field by name. Cast throws if any item is not a T,
            // so callers must ask for the object type the game actually makes.
            return SceneTable.Get<TrialItemFactory>(game, "trialItemFactory").Items.Cast<T>().ToList();
        }

        /// <summary>A mouse click on the symbol's billboard, through the main camera.</summary>
        internal static void Click(TempleTrialObject symbol)
        {
            // The billboard's world position is projected to screen pixels. The press and the
            // release each get a frame of their own, so the game sees a down and then an up.
            Input.mousePosition = Camera.main.WorldToScreenPoint(SceneTable.Get<Transform>(symbol, "symbolBillboard").position);
            Input.SetMouseButton(0, true);
            Host.Frame();
            Input.SetMouseButton(0, false);
            Host.Frame();
        }

        [Fact]
        public void TempleGamePlacesSymbolsNearThePlayerMovesOnTheTargetSinksAWrongTileAndEndsInVictory()
        {
            TempleGame game = Scene<TempleGame>();
            Host.Run(1.5f);
            Transform player = SceneTable.Get<Transform>(game, "playerWrapper");
            List<TempleTile> tiles = SceneTable.Get<List<TempleTile>>(game, "tiles");
            Assert.Equal(256, tiles.Count);

            List<TempleTrialObject> symbols = TrialObjects<TempleTrialObject>(game);
            Assert.True(symbols.Count >= 2);
            foreach (TempleTrialObject symbol in symbols)
            {
                Assert.True(symbol.Tile.Usable);
                // This is the Chebyshev distance on x and z, counted from each tile's original
                // position. A tile at (3, y, -2) with the player at (0, y, 0) gives max(3, 2) = 3,
                // which is inside the required 1 to 4. So no symbol sits under the player or more
                // than four units away.
                Assert.InRange(Mathf.Max(Mathf.Abs(symbol.Tile.OriginalPos.x - player.position.x), Mathf.Abs(symbol.Tile.OriginalPos.z - player.position.z)), 1, 4);
            }
            TempleTrialObject target = symbols.Single(s => s.Item.isTarget);
            Assert.True(SceneTable.Get<GameObject>(game, "banner").activeSelf);
            // The banner text is lowered before the search, so the item name must already be lower
            // case to be found.
            Assert.Contains(target.Item.name, SceneTable.Get<TMP_Text>(game, "bannerText").text.ToLower());

            // Each pass plays one trial, and the assert at the top fails the test if a sixth pass
            // is needed.
            for (int trial = 0; GameHandler.Instance.UseLastFinishedLevelInfo() == null; trial++)
            {
                Assert.True(trial < 5);
                symbols = TrialObjects<TempleTrialObject>(game);
                TempleTrialObject wrong = symbols.First(s => !s.Item.isTarget);
                TempleTile wrongTile = wrong.Tile;
                float height = wrongTile.transform.position.y;
                Click(wrong);
                // The mistake count is read as exactly 1 on every trial, so it must restart at
                // zero with each new trial.
                Assert.Equal(1, game.TrialMistakes);
                Assert.False(wrongTile.Usable);
                Host.Run(1);
                // One second after the click, the wrong tile must have dropped by more than 0.3
                // units from where it stood.
                Assert.True(wrongTile.transform.position.y < height - 0.3f);

                target = symbols.Single(s => s.Item.isTarget);
                Vector3 goal = target.Tile.transform.position;
                Click(target);
                Host.Run(3);
                // Only x and z are compared, so the player's height is free to differ from the
                // tile's.
                Assert.Equal(new Vector2(goal.x, goal.z), new Vector2(player.position.x, player.position.z));
                // On the fifth trial the game ends and hands out no fresh symbols, so the list is
                // only required to change on the earlier trials.
                if (trial < 4) Assert.NotEqual(symbols, TrialObjects<TempleTrialObject>(game));
                Host.Run(3);
            }

            // After victory, every tile farther than 4 units (squared distance above 16) must be
            // unusable. A tile offset by (4, 1) gives 17 and must be off, while one at (4, 0)
            // gives 16 and is not checked.
            Assert.All(tiles.Where(t => new Vector2(t.OriginalPos.x - player.position.x, t.OriginalPos.z - player.position.z).sqrMagnitude > 4 * 4), t => Assert.False(t.Usable));
            Assert.True(player.GetComponent<Animator>().GetBool("Dance"));
            Assert.Empty(TrialObjects<TempleTrialObject>(game));

            // A symbol handed out again answers a click once.
            TrialItemFactory factory = SceneTable.Get<TrialItemFactory>(game, "trialItemFactory");
            int answers = 0;
            for (int i = 0; i < 2; i++)
            {
                factory.ResetItems();
                target = (TempleTrialObject)factory.CreateItem(new TrialItem("sun", "sun"));
                // Each pass adds a counting handler to the object CreateItem returns. The count
                // stays at 1 only if the handler from the first pass no longer fires after
                // ResetItems.
                target.AddClickHandler(e => answers++);
            }
            Click(target);
            Assert.Equal(1, answers);
        }

        [Fact]
        public void PictureMatchingShowsTheWordsJudgesTheClicksAndEndsOnceEveryWordIsMatched()
        {
            PictureMatchingGame game = Scene<PictureMatchingGame>();
            GridLayoutGroup grid = game.contentGrid.GetComponent<GridLayoutGroup>();
            Host.Run(0.5f);

            List<UITrialObject> shown = TrialObjects<UITrialObject>(game);
            // Seven items show per trial, each a child of the content grid and showing its word
            // and a sprite of the same name.
            Assert.Equal(7, shown.Count);
            Assert.All(shown, o =>
            {
                Assert.Same(game.contentGrid, o.transform.parent);
                Assert.Equal(o.Item.name, o.text.text);
                Assert.Equal(o.Item.name, o.itemImage.sprite.name);
                Assert.True(o.itemImage.gameObject.activeSelf);
            });
            UITrialObject target = shown.Single(o => o.Item.isTarget);
            Assert.Equal(target.Item.name, SceneTable.Get<TMP_Text>(game, "trialInstructionText").text);

            UITrialObject wrong = shown.First(o => !o.Item.isTarget);
            wrong.GetComponent<Button>().onClick.Invoke();
            // A wrong click fades every card except the target to alpha 0, leaving the target at
            // 1.
            Assert.All(shown, o => Assert.Equal(o == target ? 1 : 0, o.GetComponent<CanvasGroup>().alpha));

            // The first trial, answered wrongly above, counts as one. Each 2 s pass then answers
            // the target correctly, and the game must end after exactly 1 + 7 * 3 = 22 trials,
            // that is 21 correct clicks.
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
        public void PictureMatchingButtonsWithoutAPictureShowTheirWordOverTheWholeCell()
        {
            SceneTable.BuildScene(nameof(PictureMatchingGame));
            var game = Object.FindObjectOfType<PictureMatchingGame>();
            // The scene is built by hand instead of through Scene, so that the factory's item
            // prefab loses its image before any item is made from it. The instructions are then
            // closed the same way Scene closes them.
            SceneTable.Get<UITrialObject>(SceneTable.Get<TrialItemFactory>(game, "trialItemFactory"), "itemPrefab").itemImage = null;
            Host.Run(0.3f);
            MenuManager.Instance.BackToPreviousMenu();
            Host.Run(0.5f);

            List<UITrialObject> shown = TrialObjects<UITrialObject>(game);
            Assert.Equal(7, shown.Count);
            // Without an image, each word fills its cell with only a 25-unit inset at the
            // lower-left corner.
            Assert.All(shown, o => Assert.Equal((o.Item.name, new Vector2(25, 25)), (o.text.text, o.text.rectTransform.offsetMin)));
        }

        [Fact]
        public void PictureLocationPlacesItemsSwapsOnADropAndEndsATrialOnTheNamedPlace()
        {
            PictureLocationGame game = Scene<PictureLocationGame>();
            Host.Run(0.5f);

            // Between 8 and 16 backgrounds are laid out, one grid child each, and exactly three of
            // them hold an item parented under that background.
            Assert.InRange(game.backs.Count, 8, 16);
            Assert.Equal(game.backs.Count, game.contentGrid.childCount);
            List<PictureLocationGameItem> items = game.backs.Where(b => b.itemInSlot != null).Select(b => b.itemInSlot).ToList();
            Assert.Equal(3, items.Count);
            Assert.All(items, i => Assert.Same(i.slot.gameObject.transform, i.transform.parent));

            void Drag(PictureLocationGameItem item, PictureLocationGame.PictureLocationGameBackground onto)
            {
                // The press is made at the item's own position. The drag ends 30 by 20 units off
                // the target background's position.
                var data = new PointerEventData(null) { dragging = true };
                Input.mousePosition = item.transform.position;
                item.OnPointerDown(data);
                Input.mousePosition = onto.gameObject.transform.position + new Vector3(30, 20);
                ((IDragHandler)item).OnDrag(data);
                ((IEndDragHandler)item).OnEndDrag(data);
            }

            for (int trial = 0; trial < 3; trial++)
            {
                var activeTrial = SceneTable.Get<Trial>(game, "activeTrial");
                // The active trial's first item is the one to move and its second item is the
                // place to drop it on; both are matched by name.
                PictureLocationGameItem named = items.Single(i => i.itemModel.name == activeTrial.Items[0].name);
                var place = game.backs.First(b => b.model.name == activeTrial.Items[1].name);
                Assert.Contains(named.itemModel.name, game.trialInstruction.text, System.StringComparison.OrdinalIgnoreCase);

                var namedSlot = named.slot;
                PictureLocationGameItem other = items.FirstOrDefault(i => i != named && i.slot != place);
                Drag(named, other.slot);
                // A movable item in the way swaps into the named item's old slot, while an
                // immovable one sends the named item back to where it was. Either way the trial
                // keeps running.
                if (other.movable)
                {
                    Assert.Same(namedSlot, other.slot);
                    Assert.Same(namedSlot.gameObject.transform, other.transform.parent);
                }
                else Assert.Same(namedSlot.gameObject.transform, named.transform.parent);
                Assert.True(game.TrialRunning);

                // Dropping the item on the named place fixes it there. After 2 s the next trial
                // runs, and three such trials finish the game.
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
            // Every asset load is recorded while still passing through to the scene table, so the
            // test sees exactly which menu the click opened.
            Host.AssetLoader = (path, type) => { opened.Add(path); return SceneTable.LoadAsset(path, type); };
            ResolutionButton menuButton = Host.Build<ResolutionButton>();
            Assert.True(menuButton.gameObject.activeSelf);
            menuButton.OnClick();
            Assert.Equal(new[] { "Menus/Resolution Menu" }, opened);

            Scene<PictureMatchingGame>();
            // A button built again once a game scene is loaded starts inactive.
            Assert.False(Host.Build<ResolutionButton>().gameObject.activeSelf);
        }
    }
}
