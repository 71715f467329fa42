using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuateVia.avatar;
using QuateVia.connection;
using QuateVia.game;
using QuateVia.ingame;
using QuateVia.login;
using QuateVia.map;
using QuateVia.map.serialization;
using QuateVia.playerregistration;
using QuateVia.playerselector;
using QuateVia.treasure;
using QuateVia.ui.menus;
using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.Start
{
    /// <summary>
    /// The host's scene and prefab table: each scene name and each prefab or menu name the game loads,
    /// mapped to the component that scene or prefab holds. The builder (Host.Build) makes the object
    /// with that component and blank placeholders in its serialized reference fields.
    /// </summary>
    public static partial class SceneTable
    {
        static readonly Dictionary<string, Type> scenes = new Dictionary<string, Type>
        {
            { nameof(SceneName.Login), typeof(LoginScreen) },
            { nameof(SceneName.PlayerSelector), typeof(PlayerSelector) },
            { nameof(SceneName.Menu), typeof(IslandsLevelSelector) },
            { nameof(SceneName.TempleGame), typeof(TempleGame) },
            { nameof(SceneName.PictureLocationGame), typeof(PictureLocationGame) },
            { nameof(SceneName.PictureMatchingGame), typeof(PictureMatchingGame) },
            { nameof(SceneName.FireworksReward), typeof(FireworksReward) },
        };

        /// <summary>The islands (WorldScenes) of the level selector; each island scene holds a GameWorld and its camera.</summary>
        static readonly string[] islands = { "Island1", "Island2", "Island3" };

        static readonly Dictionary<string, Type> prefabs = new Dictionary<string, Type>
        {
            { "LoginDialog", typeof(LoginDialog) },
            { "ManageLoginsDialog", typeof(BaseMenu) },
            { "DimensionKnowledge", typeof(BaseMenu) },
            { "ErrorDialog", typeof(MessageDialog) },
            { "ConfirmDialog", typeof(MessageDialog) },
            { "Exit Menu", typeof(BaseMenu) },
            { "PINMenu", typeof(PINBaseMenu) },
            { "HousePINMenu", typeof(PINBaseMenu) },
            { "ProgressDialog", typeof(ProgressDialogUI) },
            { "LevelInstructions", typeof(LevelInstructions) },
            { "Pause Menu", typeof(PauseMenu) },
            { "TreasureCardsMenu", typeof(TreasureCardsMenu) },
            { "GenericStickerCard", typeof(StickerCard) },
            { "TreasureCard", typeof(TreasureCard) },
            { "Fireworks", typeof(Fireworks) },
            { "Resolution Menu", typeof(BaseMenu) },
            { "PlayerAdopter", typeof(BaseMenu) },
        };

        /// <summary>What a scene or prefab holds beyond its component's own fields.</summary>
        static readonly Dictionary<string, Action<Component>> sceneContents = new Dictionary<string, Action<Component>>
        {
            { nameof(SceneName.Login), c => Host.Build(typeof(UserLogin), "userLogin", ((LoginScreen)c).loginUserGroup.transform) },
            { nameof(SceneName.PlayerSelector), c => PlayerSelectorScene((PlayerSelector)c) },
            { nameof(SceneName.Menu), LevelSelectorScene },
            { nameof(SceneName.TempleGame), c => TempleGameScene((TempleGame)c) },
            { nameof(SceneName.PictureLocationGame), c => PictureLocationGameScene((PictureLocationGame)c) },
            { nameof(SceneName.PictureMatchingGame), c => PictureMatchingGameScene((PictureMatchingGame)c) },
            { nameof(SceneName.FireworksReward), c => FireworksRewardScene((FireworksReward)c) },
            { "LevelInstructions", c => { c.gameObject.AddComponent<LayoutElement>(); Get<GameObject>(c, "smallSpeakerIcon").AddComponent<Animator>(); } },
            { "TreasureCardsMenu", c => TreasureCardsMenuContents((TreasureCardsMenu)c) },
            { "TreasureCard", TreasureCardContents },
            { "Fireworks", c => { c.gameObject.AddComponent<MapScreenCameraZoom>(); ((Fireworks)c).fireworkPrefab = Rocket(); } },
        };

        /// <summary>
        /// The player selector's scene: the card and avatar prefabs (an avatar with expressions, eyes and
        /// animated models with a head), the scroll panel on the players canvas centring the row of
        /// cards, the tooltip as a UI element, the buttons panel with the new player button, and hidden
        /// what the code shows.
        /// </summary>
        static void PlayerSelectorScene(PlayerSelector selector)
        {
            UnityEngine.Object.DestroyImmediate(selector.playerPrefab.gameObject);
            UnityEngine.Object.DestroyImmediate(selector.avatarPrefab);
            selector.playerPrefab = (SelectablePlayer)Host.BuildAsset(typeof(SelectablePlayer), "SelectablePlayer", c => c.gameObject.AddComponent<LayoutElement>());
            selector.avatarPrefab = Host.BuildAsset(typeof(PlayerAvatar), "Avatar", c =>
            {
                var avatar = (PlayerAvatar)c;
                UnityEngine.Object.DestroyImmediate(avatar.boyModel);
                UnityEngine.Object.DestroyImmediate(avatar.girlModel);
                avatar.boyModel = Host.BuildAsset(typeof(Animator), "BoyModel").gameObject;
                avatar.girlModel = Host.BuildAsset(typeof(Animator), "GirlModel").gameObject;
                foreach (GameObject model in new[] { avatar.boyModel, avatar.girlModel })
                    new GameObject("HeadModel", typeof(SkinnedMeshRenderer)).transform.SetParent(model.transform, false);
                c.gameObject.AddComponent<AvatarExpressions>();
                c.gameObject.AddComponent<EyeFollower>();
            }).gameObject;
            Transform scene = selector.transform;
            RectTransform holder = (RectTransform)scene.Find("playersHolder");
            holder.gameObject.AddComponent<HorizontalLayoutGroup>();
            ScrollRect scroll = scene.Find("playersScroll").GetComponent<ScrollRect>();
            scroll.name = "ScrollPanel";
            scroll.transform.SetParent(selector.playersCanvas.transform, false);
            holder.SetParent(scroll.transform, false);
            scroll.content = holder;
            scroll.gameObject.AddComponent<ScrollRectAutoScroll>();
            scene.Find("newPlayerTooltipPrefab").gameObject.AddComponent<RectTransform>();
            foreach (string shownByCode in new[] { "expirationInfo", "GiveLicenseCodeButton", "exitInfoText", "playerSelectedParticles", "unsentDataWarning", "playerGroupPanel" })
                scene.Find(shownByCode).gameObject.SetActive(false);
            var buttons = new GameObject("ButtonsPanel");
            buttons.transform.SetParent(scene, false);
            foreach (string button in new[] { "ExitButton", "NewPlayerButton" })
                new GameObject(button, typeof(Button)).transform.SetParent(buttons.transform, false);
        }

        /// <summary>The treasure cards menu: the cards holder fitting its row of cards (its layout makes it a
        /// RectTransform), and the close button hidden until all are revealed.</summary>
        static void TreasureCardsMenuContents(TreasureCardsMenu menu)
        {
            menu.cardsHolder.gameObject.AddComponent<ContentSizeFitter>();
            menu.cardsHolder.gameObject.AddComponent<HorizontalLayoutGroup>();
            menu.cardsHolder = menu.cardsHolder.gameObject.transform;
            menu.closeButton.gameObject.SetActive(false);
        }

        /// <summary>The treasure card: its button, the first child, which the card looks for.</summary>
        static void TreasureCardContents(Component card)
        {
            Transform button = new GameObject("Button", typeof(Button)).transform;
            button.SetParent(card.transform, false);
            button.SetAsFirstSibling();
        }

        /// <summary>The level selector's scene: the islands map selector with the islands it knows, and the world state.</summary>
        static void LevelSelectorScene(Component selector)
        {
            FieldInfo worldScenes = typeof(IslandsLevelSelector).GetField("worldScenes", BindingFlags.Instance | BindingFlags.NonPublic);
            ((WorldScenes)worldScenes.GetValue(selector)).sceneAssets = islands.Select(i => new UnityEngine.Object { name = i }).ToArray();
            selector.gameObject.AddComponent<GameWorldState>();
        }

        /// <summary>Builds the first scene, the menu manager and the game's start component with the connection
        /// check for the given game ID (a name or number; EkapeliRibbit when none is given).</summary>
        public static void StartGame(string gameID)
        {
            GameID id = GameID.EkapeliRibbit;
            if (gameID != null && !Enum.TryParse(gameID, true, out id))
            {
                Debug.LogError("Unknown game ID " + gameID + "; known: " + string.Join(", ", Enum.GetNames(typeof(GameID))));
                Environment.ExitCode = 1;
                Application.Quit();
                return;
            }
            Host.Build(typeof(MenuManager), "MenuManager");
            Host.Build(typeof(Ekapeli), "Game", null, c => { ((Ekapeli)c).gameID = id; c.gameObject.AddComponent<CheckConnection>(); });
        }

        public static bool BuildScene(string name)
        {
            if (islands.Contains(name))
            {
                Host.Build(typeof(GameWorld), name);
                new GameObject("World Camera", typeof(Camera)) { tag = "MainCamera" };
                return true;
            }
            if (name == nameof(SceneName.Shop))
            {
                BuildShop();
                return true;
            }
            if (!scenes.TryGetValue(name, out Type type)) return false;
            sceneContents.TryGetValue(name, out Action<Component> contents);
            Host.Build(type, name, null, contents);
            return true;
        }

        /// <summary>The shop's scene: the shop screen with its sound source, the card grid with its layout
        /// and no children (its card prefab, a button itself, and helpers lie beside it), and the inventory
        /// in its hidden panel, its card button prefab an image. The cards' parts lie four references deep.</summary>
        static void BuildShop()
        {
            Host.BuildDepth = 4;
            Host.Build(typeof(ShopScreen), nameof(SceneName.Shop), null, c =>
            {
                c.gameObject.AddComponent<AudioSource>();
                GameObject shopCards = ((ShopScreen)c).cardSelector.shopCards.gameObject;
                shopCards.AddComponent<ContentSizeFitter>();
                shopCards.AddComponent<GridLayoutGroup>();
                Transform grid = shopCards.transform;
                foreach (Transform child in grid.Cast<Transform>().ToList()) child.SetParent(grid.parent, false);
                ShopCard card = grid.parent.Find("m_cardPrefab").GetComponent<ShopCard>();
                card.button = card.gameObject.AddComponent<Button>();
                ShopScreen shop = (ShopScreen)c;
                shop.inventory.cardButtonPrefab.gameObject.AddComponent<Image>();
                shop.inventory.transform.SetParent(shop.inventoryActivator.inventoryPanel.transform, false);
                shop.inventoryActivator.inventoryPanel.SetActive(false);
            });
            Host.BuildDepth = 3;
        }

        static readonly Dictionary<string, Component> built = new Dictionary<string, Component>();

        /// <summary>A prefab is built once, outside the scene, and handed out as Resources.Load would.</summary>
        public static UnityEngine.Object LoadAsset(string path, Type type)
        {
            string name = System.IO.Path.GetFileName(path);
            if (!prefabs.TryGetValue(name, out Type component)) return null;
            sceneContents.TryGetValue(name, out Action<Component> contents);
            if (!built.TryGetValue(name, out Component asset) || asset == null) built[name] = asset = Host.BuildAsset(component, name, contents);
            return type.IsInstanceOfType(asset) ? asset : asset.gameObject;
        }
    }
}
