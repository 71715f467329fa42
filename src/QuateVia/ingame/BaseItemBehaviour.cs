using QuateVia.game;
using UnityEngine;

namespace QuateVia.ingame
{
    /// <summary>
    /// Judges the answers of a trial game: a clicked trial object is correct when its item is a
    /// target. The module's scene holds it under the module.
    /// </summary>
    public class BaseItemBehaviour : MonoBehaviour
    {
        protected BaseTrialGame baseModule;

        protected virtual void Awake()
        {
            baseModule = GetComponentInParent<BaseTrialGame>();
        }

        /// <summary>Judges the trial object the event was sent from, while a trial runs.</summary>
        public void ItemClicked(BaseEvent e)
        {
            TrialObject trialObject = e.sender.GetComponent<TrialObject>();
            if (!baseModule.TrialRunning || trialObject == null || trialObject.Item == null) return;
            if (trialObject.Item.isTarget) CorrectItemClicked(e.sender);
            else WrongItemClicked(e.sender);
        }

        /// <summary>Counts the answer, gives the correct feedback and ends the trial.</summary>
        protected internal virtual void CorrectItemClicked(GameObject gameItem)
        {
            baseModule.UpdateTrialResult(true);
            baseModule.CorrectClicked(gameItem, baseModule.TrialMistakes + 1, true, gameItem.transform.position);
            baseModule.trialBehaviour.EndTrial();
        }

        /// <summary>Counts the mistake and gives the wrong feedback.</summary>
        protected internal virtual void WrongItemClicked(GameObject gameItem)
        {
            baseModule.UpdateTrialResult(false);
            baseModule.WrongClicked(gameItem);
        }
    }
}
