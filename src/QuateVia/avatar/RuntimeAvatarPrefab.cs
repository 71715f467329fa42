/*
 * On Start, spawns modelPrefab as a child and applies the inspector pose locally: runtimeRotation
 * as Euler degrees and runtimeScale uniformly on all axes, so a scale of 2 gives (2,2,2).
 */
using UnityEngine;

namespace QuateVia.avatar
{
    public class RuntimeAvatarPrefab : MonoBehaviour
    {
        public GameObject modelPrefab;

        public Vector3 runtimePosition;
        public Vector3 runtimeRotation;
        public float runtimeScale = 1.0f;

        private void Start()
        {
            GameObject instantiated = GameObject.Instantiate(modelPrefab);
            instantiated.transform.parent = transform;
            instantiated.transform.localPosition = runtimePosition;
            instantiated.transform.localRotation = Quaternion.Euler(runtimeRotation);
            instantiated.transform.localScale = new Vector3(runtimeScale, runtimeScale, runtimeScale);
        }
    }
}
