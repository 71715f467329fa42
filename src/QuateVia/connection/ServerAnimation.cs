/*
 * Shows which server activity is under way: setting Status turns on the icon that matches the
 * value and turns the other two off.
 */
using UnityEngine;

namespace QuateVia.connection
{
    /// <summary>Shows what the game does with the servers: nothing (local), downloading or uploading.</summary>
    public class ServerAnimation : MonoBehaviour
    {
        public enum AnimStatus { Local, Downloading, Uploading }

        public GameObject localIcon;
        public GameObject downloadingIcon;
        public GameObject uploadingIcon;

        /// <summary>
        /// Write-only: the status is not stored, so the icons' active states are its only record.
        /// </summary>
        public AnimStatus Status
        {
            set
            {
                localIcon.SetActive(value == AnimStatus.Local);
                downloadingIcon.SetActive(value == AnimStatus.Downloading);
                uploadingIcon.SetActive(value == AnimStatus.Uploading);
            }
        }
    }
}
