using System.Collections.Generic;
using QuateVia.adaptation;
using UnityEngine;

namespace QuateVia.ingame
{
    /// <summary>
    /// Makes the trial objects of a trial game from its prefab, and takes them back at the trial's
    /// end to reuse them.
    /// </summary>
    public class TrialItemFactory : MonoBehaviour
    {
        [SerializeField] protected TrialObject itemPrefab;

        /// <summary>The objects handed out since the last ResetItems.</summary>
        public readonly List<TrialObject> Items = new List<TrialObject>();
        private readonly Stack<TrialObject> pool = new Stack<TrialObject>();

        /// <summary>An active object showing the item, a reused one when there is one.</summary>
        public TrialObject CreateItem(TrialItem item)
        {
            TrialObject trialObject = pool.Count > 0 ? pool.Pop() : Instantiate(itemPrefab, transform);
            trialObject.Item = item;
            trialObject.SetState(TrialItemState.ACTIVE);
            Items.Add(trialObject);
            return trialObject;
        }

        /// <summary>Takes back every object handed out.</summary>
        public void ResetItems()
        {
            foreach (TrialObject trialObject in Items)
            {
                trialObject.ResetTrialObject();
                pool.Push(trialObject);
            }
            Items.Clear();
        }
    }
}
