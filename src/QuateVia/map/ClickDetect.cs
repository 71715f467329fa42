using UnityEngine;
using UnityEngine.Events;

namespace QuateVia.map {
    // A script that provides an UnityEvent on mouse click
    public class ClickDetect : MonoBehaviour
    {
        /// <summary>
        /// Listeners are assigned in the inspector.
        /// </summary>
        public UnityEvent OnClick;
    }
}
