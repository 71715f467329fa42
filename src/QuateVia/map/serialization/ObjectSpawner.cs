/*
 * Spawns a saveable dynamic copy of the prefab at spawnPrefabPath and parents it under the scene
 * object named PossibleParent.
 */
using UnityEngine;

namespace QuateVia.map.serialization
{
    public class ObjectSpawner : MonoBehaviour
    {
        public string spawnPrefabPath;

        public void Spawn()
        {
            var spawned = DynamicMapObject.Instantiate(spawnPrefabPath);
            spawned.transform.parent = GameObject.Find("PossibleParent").transform;
        }
    }
}
