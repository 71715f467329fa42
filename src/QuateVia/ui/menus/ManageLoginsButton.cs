/*
 * Opens the manage-logins dialog only after the password check returns OK; any other result leaves
 * the menu unchanged.
 */
using QuateVia.ui;

namespace QuateVia.ui.menus
{
    public class ManageLoginsButton : UnityEngine.MonoBehaviour
    {
        public void OnClick()
        {
            PasswordChecker.PasswordCheck((pwResult) => {
                if (pwResult == PasswordChecker.PasswordResult.OK)
                    MenuManager.Instance.SwitchMenu("ManageLoginsDialog", null);
            }, null);
        }
    }
}
