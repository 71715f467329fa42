using System;
using System.Linq;
using QuateVia.game;
using QuateVia.ui.menus;
using TMPro;

namespace QuateVia.playerregistration
{
    /// <summary>
    /// The PIN menu: the code is typed one symbol at a time (digits, or the house pictures'
    /// letters) and shown as stars. It is applied with the OK button, or by itself once it is as
    /// long as the code to verify; the menu then closes and gives the code to its listener.
    /// </summary>
    public class PINBaseMenu : BaseMenu
    {
        public enum DialogPurpose { VerifyPassCode }

        public TMP_Text titleText;
        public TMP_Text codeText;

        public DialogPurpose dialogPurpose;
        public string PassCodeToVerify;
        public Action<string> codeAppliedListener;

        string code = "";

        /// <summary>Asks the code of the player created at the given time (in ticks), under the title.</summary>
        public void Init(long playerCreatedTicks, string title)
        {
            titleText.text = title;
            code = "";
            codeText.text = "";
        }

        public void AddToCode(string symbol)
        {
            code += symbol;
            codeText.text = new string('*', code.Length);
            if (dialogPurpose == DialogPurpose.VerifyPassCode && PassCodeToVerify != null && code.Length >= PassCodeToVerify.Length) ApplyCode();
        }

        public void ApplyCode()
        {
            BackToPreviousMenu();
            codeAppliedListener?.Invoke(code);
        }

        /// <summary>A code of digits is a plain PIN; any other is a house pass code.</summary>
        public static PINType GetPINTypeForPassCode(string passCode)
        {
            return passCode.All(char.IsDigit) ? PINType.Default : PINType.HousePassCode;
        }

        public static string GetMenuPrefabForPINType(PINType pinType)
        {
            return pinType == PINType.HousePassCode ? "HousePINMenu" : "PINMenu";
        }
    }
}
