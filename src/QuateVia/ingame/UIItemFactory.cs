using System.Collections.Generic;
using QuateVia.adaptation;
using UnityEngine;
using UnityEngine.UI;

namespace QuateVia.ingame
{
    /// <summary>
    /// Makes UI trial objects and lays them out in a grid.
    /// </summary>
    public class UIItemFactory : TrialItemFactory
    {
        /// <summary>
        /// An object for each item in the grid, in the items' order (shuffled when asked), with as
        /// many columns as make the grid about square.
        /// </summary>
        public List<UITrialObject> GenerateGridTrial(List<TrialItem> items, GridLayoutGroup grid, bool shuffle)
        {
            List<TrialItem> order = new List<TrialItem>(items);
            if (shuffle) order.Shuffle();
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = Mathf.CeilToInt(Mathf.Sqrt(order.Count));
            List<UITrialObject> trialObjects = new List<UITrialObject>(order.Count);
            foreach (TrialItem item in order)
            {
                UITrialObject trialObject = (UITrialObject)CreateItem(item);
                trialObject.transform.SetParent(grid.transform, false);
                trialObject.transform.SetAsLastSibling();
                trialObjects.Add(trialObject);
            }
            return trialObjects;
        }
    }
}
