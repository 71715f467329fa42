namespace QuateVia.game
{
    /// <summary>Sign-in, servers and licence.</summary>
    public class OnlineSettings
    {
        public string updateInfoURL;
        /// <summary>Whether the game can be played offline as the local user.</summary>
        public bool AllowLocalMode;
        public bool allowIngameRegistration;
        /// <summary>Whether the game is played only offline, as the local user.</summary>
        public bool forceLocalModeOnly;
        public bool showServerIntroMessage;
        /// <summary>A licence code is asked unless a profile turns this off.</summary>
        public bool RequireLicenseCode = true;

        public bool useServers { get { return !forceLocalModeOnly; } }
    }
}
