/*
 * Randomize gives each found SaveableMapObject a random position and rotation.
 */
using UnityEngine;

namespace QuateVia.map.serialization.testing
{
    public class SaveableObjectRandomizer : MonoBehaviour
    {
        public void Randomize()
        {
            foreach (SaveableMapObject smo in (SaveableMapObject[])Resources.FindObjectsOfTypeAll(typeof(SaveableMapObject)))
            {
                Vector3 randomPositionInsideUnitCircle = Random.insideUnitCircle;
                // Pushes the unit-circle point out by 2, so positions lie between radius 2 and 3
                // at z 0. For example, (0.5, 0) gives (2.5, 0, 0).
                smo.transform.position = randomPositionInsideUnitCircle.normalized * 2.0f + randomPositionInsideUnitCircle;
                smo.transform.rotation = Quaternion.Euler(Random.insideUnitSphere * 360.0f);
            }
        }
    }
}
