using System;
using System.Collections.Generic;
using System.Linq;
using QuateVia.game;
using QuateVia.login;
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
    public static class SceneTable
    {
        static readonly Dictionary<string, Type> scenes = new Dictionary<string, Type>
        {
            { nameof(SceneName.Login), typeof(LoginScreen) },
            { nameof(SceneName.PlayerSelector), typeof(PlayerSelector) },
        };

        static readonly Dictionary<string, Type> prefabs = new Dictionary<string, Type>
        {
            { "LoginDialog", typeof(LoginDialog) },
            { "ManageLoginsDialog", typeof(BaseMenu) },
            { "DimensionKnowledge", typeof(BaseMenu) },
            { "ErrorDialog", typeof(MessageDialog) },
            { "ConfirmDialog", typeof(MessageDialog) },
            { "Pause Menu", typeof(PauseMenu) },
            { "TreasureCardsMenu", typeof(TreasureCardsMenu) },
            { "GenericStickerCard", typeof(StickerCard) },
        };

        /// <summary>Builds the first scene, the menu manager and the game's start component for the given game ID
        /// (a name or number; EkapeliRibbit when none is given).</summary>
        public static void StartGame(string gameID)
        {
            GameID id = GameID.EkapeliRibbit;
            if (gameID != null && !Enum.TryParse(gameID, true, out id))
            {
                Debug.LogError("Unknown game ID " + gameID + "; known: " + string.Join(", ", Enum.GetNames(typeof(GameID))));
                Application.Quit();
                return;
            }
            Host.Build(typeof(MenuManager), "MenuManager");
            Host.Build(typeof(Ekapeli), "Game", null, c => ((Ekapeli)c).gameID = id);
        }

        public static bool BuildScene(string name)
        {
            if (name == nameof(SceneName.Shop))
            {
                BuildShop();
                return true;
            }
            if (!scenes.TryGetValue(name, out Type type)) return false;
            Host.Build(type, name);
            return true;
        }

        /// <summary>The shop's scene: the shop screen with its sound source, and the card grid with its layout
        /// and no children (its card prefab and helpers lie beside it). The cards' parts lie four references deep.</summary>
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
            });
            Host.BuildDepth = 3;
        }

        static readonly Dictionary<string, Component> built = new Dictionary<string, Component>();

        /// <summary>A prefab is built once, outside the scene, and handed out as Resources.Load would.</summary>
        public static UnityEngine.Object LoadAsset(string path, Type type)
        {
            string name = System.IO.Path.GetFileName(path);
            if (!prefabs.TryGetValue(name, out Type component)) return null;
            if (!built.TryGetValue(name, out Component asset) || asset == null) built[name] = asset = Host.BuildAsset(component, name);
            return type.IsInstanceOfType(asset) ? asset : asset.gameObject;
        }
    }
}
