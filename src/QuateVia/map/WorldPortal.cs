/*
 * Sends the player to a random other world through the level selector module; keepCurrentWorldSave
 * decides whether the destination's stored save is kept. Without the selector, it only logs an
 * error.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuateVia.map
{
    public class WorldPortal : MonoBehaviour
    {
        public bool keepCurrentWorldSave;

        public void GoToNextWorld()
        {
            IslandsLevelSelector levelSelector = GameModule.FindModule<IslandsLevelSelector>();

            if (levelSelector != null)
            {
                string worldName = levelSelector.GetRandomWorldName();
                levelSelector.ChangeWorld(worldName, keepCurrentWorldSave);
            }
            else
            {
                Debug.LogError("World changing only works when playing the worlds through level selector module");
            }
        }
    }
}
