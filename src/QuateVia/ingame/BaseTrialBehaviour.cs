using UnityEngine;

namespace QuateVia.ingame
{
    /// <summary>
    /// Ends the trials of a trial game. The module's scene holds it under the module.
    /// </summary>
    public class BaseTrialBehaviour : MonoBehaviour
    {
        protected BaseTrialGame baseModule;

        protected virtual void Awake()
        {
            baseModule = GetComponentInParent<BaseTrialGame>();
        }

        /// <summary>Ends the running trial; the module goes on to the next.</summary>
        protected internal virtual void EndTrial()
        {
            baseModule.FinishTrial();
        }
    }
}
