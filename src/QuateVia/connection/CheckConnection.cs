using UnityEngine;

namespace QuateVia.connection
{
    /// <summary>
    /// Keeps whether the internet can be reached, read on the main thread each frame, so that
    /// worker threads can read it too.
    /// </summary>
    public class CheckConnection : MonoBehaviour
    {
        public static bool InternetReachable { get; private set; }

        void Update()
        {
            InternetReachable = Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
