using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuateVia.game;
using QuateVia.login;
using QuateVia.map;
using QuateVia.map.serialization;
using QuateVia.playerselector;
using QuateVia.ui.menus;
using UnityEngine;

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

        /// <summary>The islands (WorldScenes) of the level selector; each island scene holds a GameWorld and its camera.</summary>
        static readonly string[] islands = { "Island1", "Island2", "Island3" };

        static readonly Dictionary<string, Type> prefabs = new Dictionary<string, Type>
        {
            { "LoginDialog", typeof(LoginDialog) },
            { "ManageLoginsDialog", typeof(BaseMenu) },
            { "DimensionKnowledge", typeof(BaseMenu) },
            { "ErrorDialog", typeof(MessageDialog) },
            { "ConfirmDialog", typeof(MessageDialog) },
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
            if (name == nameof(SceneName.Menu))
            {
                BuildLevelSelector();
                return true;
            }
            if (islands.Contains(name))
            {
                Host.Build(typeof(GameWorld), name);
                new GameObject("World Camera", typeof(Camera)) { tag = "MainCamera" };
                return true;
            }
            if (!scenes.TryGetValue(name, out Type type)) return false;
            Host.Build(type, name);
            return true;
        }

        /// <summary>The level selector's scene: the world state, and the islands map selector with the islands it knows.</summary>
        static void BuildLevelSelector()
        {
            Host.Build(typeof(GameWorldState));
            FieldInfo worldScenes = typeof(IslandsLevelSelector).GetField("worldScenes", BindingFlags.Instance | BindingFlags.NonPublic);
            Host.Build(typeof(IslandsLevelSelector), nameof(SceneName.Menu), null, c => ((WorldScenes)worldScenes.GetValue(c)).sceneAssets =
                islands.Select(i => new UnityEngine.Object { name = i }).ToArray());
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
