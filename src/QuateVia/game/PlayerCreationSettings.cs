/*
 * Holds new-player options: the creation scene, whether a player code is asked and validated, and
 * the PIN style.
 */
namespace QuateVia.game
{
    /// <summary>How new players are created.</summary>
    public class PlayerCreationSettings
    {
        public SceneName playerCreationScene;
        public bool askPlayerCode;
        public bool validatePlayerCode = true;
        public PINType PinSettingType;
    }
}
