/*
 * Links a saveable map object to the QuestObject whose state the level selector reads and sets;
 * Reset fills the link from the same GameObject.
 */
using QuateVia.map.serialization;
using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.map
{
    public class LevelSpot : SaveableMapObject
    {
        public QuestObject questObject;
        
        private void Reset()
        {
            if (questObject == null)
            {
                questObject = GetComponent<QuestObject>();
            }
        }
    }

}
