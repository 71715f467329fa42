using System;
using QuateVia.map.serialization;
using UnityEngine;
using UnityEngine.Events;

namespace QuateVia.map
{
    /// <summary>
    /// Saves one int state. Each state index selects the UnityEvent fired when that state is
    /// entered.
    /// </summary>
    public class QuestObject : SaveableScript
    {
        public int currentState { get; private set; }

        public UnityEvent[] questStateEvents = new UnityEvent[0];

        /// <summary>
        /// Fires the events for state 0 at Awake so the scene matches the default before any save
        /// is applied. A state with no event of its own fires nothing.
        /// </summary>
        private void Awake()
        {
            // Ensure starting state has been set
            SetQuestState(currentState);
        }

        public void SetQuestState(int value)
        {
            Debug.Log(string.Format("Set quest {0} state to {1}", name, value), this);
            currentState = value;
            if (value < questStateEvents.Length)
                questStateEvents[value].Invoke();
        }

        public override void DeserializeBytes(byte[] bytes)
        {
            int value = BitConverter.ToInt32(bytes, 0);
            // Out-of-range saved values are ignored and the current state is kept.
            if (value >= 0 && value < questStateEvents.Length)
            {
                SetQuestState(value);
            }
        }

        /// <summary>
        /// Four bytes in platform byte order, read back with ToInt32.
        /// </summary>
        public override byte[] SerializeBytes()
        {
            return BitConverter.GetBytes(currentState);
        }
    }
}
