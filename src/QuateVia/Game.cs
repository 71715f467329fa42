using System;
using System.Collections.Generic;
using QuateVia.game;
using QuateVia.user;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuateVia
{
    /// <summary>
    /// The game's start component in the first scene: loads the settings of its game ID, opens the
    /// first module, switches the module scenes and keeps the game's pause state.
    /// </summary>
    public abstract class Game : MonoBehaviour
    {
        public delegate void PauseDelegate(bool value, PauseCause cause);

        const string FirstRunKey = "FirstRunDate";

        static readonly HashSet<PauseCause> pauseCauses = new HashSet<PauseCause>();

        /// <summary>The profile this build runs, as the first scene sets it.</summary>
        public GameID gameID = GameID.EkapeliRibbit;

        public event PauseDelegate PauseEvent;

        public static Game Instance { get; private set; }

        public static bool Exited { get; protected set; }

        public static bool IsDebugBuild { get { return Debug.isDebugBuild; } }

        public static bool IsMobile { get { return Application.isMobilePlatform; } }

        public static bool Paused { get { return pauseCauses.Count > 0; } }

        protected virtual void Awake()
        {
            Instance = this;
            Exited = false;
            pauseCauses.Clear();
            DontDestroyOnLoad(gameObject);
            Loom.Initialize();
            Debug.Log("First run " + FirstRunDate.ToString("u"));
            GameSettings.LoadSettings(gameID);
        }

        /// <summary>Opens the login, or the player selector for a saved login or a local-only game.</summary>
        protected virtual void Start()
        {
            if (GameSettings.onlineSettings.forceLocalModeOnly)
                UserHandler.Instance.SelectUser(UserHandler.LocalUserID);
            else if (!UserHandler.Instance.LoadAutoLogin())
            {
                ActivateModule(SceneName.Login);
                return;
            }
            ActivateModule(SceneName.PlayerSelector);
        }

        /// <summary>Loads the module's scene in place of the current one.</summary>
        public void ActivateModule(SceneName scene)
        {
            Debug.Log("Activate module " + scene);
            SceneManager.LoadScene(scene.ToString());
        }

        /// <summary>Sets or clears one pause cause and tells the listeners.</summary>
        public static void SetPaused(bool value, PauseCause cause)
        {
            if (value ? pauseCauses.Add(cause) : pauseCauses.Remove(cause))
                Instance?.PauseEvent?.Invoke(value, cause);
        }

        /// <summary>When the game was first run here (UTC); the first read stores it.</summary>
        protected static DateTime FirstRunDate
        {
            get
            {
                if (!PlayerPrefs.HasKey(FirstRunKey)) PlayerPrefs.SetString(FirstRunKey, DateTime.UtcNow.Ticks.ToString());
                return new DateTime(long.Parse(PlayerPrefs.GetString(FirstRunKey)), DateTimeKind.Utc);
            }
        }
    }
}
