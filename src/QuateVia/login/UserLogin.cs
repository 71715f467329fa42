using UnityEngine;

namespace QuateVia.login
{
    /// <summary>
    /// The sign-in form on the login screen and in the login dialog.
    /// </summary>
    public class UserLogin : MonoBehaviour
    {
    }
}
