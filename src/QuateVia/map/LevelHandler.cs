/*
 * Starts the level for its assigned spot: it stores the spot's ID on the selector, saves the map
 * and then starts the next level, so HandleLevelSpots can mark the spot on return.
 */
using QuateVia.ingame;
using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.map
{
    public class LevelHandler : MonoBehaviour
    {
        private IslandsLevelSelector levelSelector;
        [SerializeField]
        private LevelSpot levelSpot;

        private void Start()
        {
            levelSelector = GameModule.FindModule<IslandsLevelSelector>();
        }

        public void StartLevel()
        {
            IslandsLevelSelector.currentLevelSpot = levelSpot.sceneObjectID;
            levelSelector.Save();
            levelSelector.StartNextLevel();
        }
    }
}
