using QuateVia.user;

namespace QuateVia.playerregistration
{
    /// <summary>Offers a signed-in user the local user's players, to adopt into the user's group.</summary>
    public static class PlayerAdopter
    {
        /// <summary>Opens the adopter menu when the user's group on the server has no players but
        /// the local user has some.</summary>
        public static void OpenPlayerAdopterIfRequired(int onlinePlayerCount)
        {
            User localUser = UserHandler.Instance.GetUser(UserHandler.LocalUserID);
            if (onlinePlayerCount == 0 && localUser != null && localUser.CurrentGroup.count > 0)
                MenuManager.Instance.SwitchMenu("PlayerAdopter");
        }
    }
}
