using System;
using TMPro;

namespace QuateVia.ui.menus
{
    /// <summary>
    /// The error and confirm dialogs: a title, a message and OK/Yes/No buttons that call Answer.
    /// </summary>
    public class MessageDialog : BaseMenu
    {
        public TMP_Text titleText;

        public TMP_Text messageText;

        Action<bool> answered;

        public void Init(string title, string message, Action<bool> answered)
        {
            titleText.text = title;
            messageText.text = message;
            this.answered = answered;
        }

        public void Answer(bool yes)
        {
            BackToPreviousMenu();
            answered?.Invoke(yes);
        }
    }
}
