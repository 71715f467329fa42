using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.ui
{
    /// <summary>
    /// The game's UI state shared by the modules.
    /// </summary>
    public static class GUIHandler
    {
        /// <summary>A canvas turned off by DisableCanvases, with the raycaster it had on.</summary>
        public class StoredCanvas
        {
            public Canvas canvas;
            public GraphicRaycaster raycaster;
        }

        static DefaultDelegate clickedOutsideModalListeners;

        /// <summary>True while the UI's buttons are disabled (e.g. during a module switch).</summary>
        public static bool DisabledUIObjects { get; set; }

        /// <summary>Stops the clicks on every active canvas, and hides them with hideGUI; gives what
        /// RestoreCanvases turns back on.</summary>
        public static StoredCanvas[] DisableCanvases(bool hideGUI)
        {
            var stored = new List<StoredCanvas>();
            foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
            {
                GraphicRaycaster raycaster = canvas.GetComponent<GraphicRaycaster>();
                if (raycaster != null && !raycaster.enabled) raycaster = null;
                if (raycaster != null) raycaster.enabled = false;
                if (hideGUI) canvas.enabled = false;
                stored.Add(new StoredCanvas { canvas = canvas, raycaster = raycaster });
            }
            return stored.ToArray();
        }

        public static void RestoreCanvases(StoredCanvas[] canvases)
        {
            foreach (StoredCanvas stored in canvases)
            {
                if (stored.canvas) stored.canvas.enabled = true;
                if (stored.raycaster) stored.raycaster.enabled = true;
            }
        }

        public static void AddClickedOutsideModalListener(DefaultDelegate listener)
        {
            clickedOutsideModalListeners += listener;
        }

        public static void RemoveClickedOutsideModalListener(DefaultDelegate listener)
        {
            clickedOutsideModalListeners -= listener;
        }

        /// <summary>A click beside the open modal element (on the blocker behind it) tells the listeners.</summary>
        public static void ClickedOutsideModal()
        {
            clickedOutsideModalListeners?.Invoke();
        }
    }
}
