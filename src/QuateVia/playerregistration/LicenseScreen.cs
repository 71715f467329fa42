using UnityEngine;

namespace QuateVia.playerregistration
{
    /// <summary>
    /// The licence screen's check: whether a licence code is stored on this device. Nothing in the
    /// game stores one.
    /// </summary>
    public static class LicenseScreen
    {
        const string LicenseCodeKey = "LicenseCode";

        public static bool LicenseCodeSet()
        {
            return !string.IsNullOrEmpty(PlayerPrefs.GetString(LicenseCodeKey, ""));
        }
    }
}
