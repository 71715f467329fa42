/*
 * Forwards mouse clicks reported through an EventDispatcher to a serialized ClickEvent, passing on
 * the click position.
 */
using UnityEngine;
using QuateVia.game;

namespace QuateVia.map {
    public class ClickHandler : MonoBehaviour
    {
        [SerializeField]
        private EventDispatcher eventDispatcher;

        [SerializeField]
        private ClickEvent clickEvent = new ClickEvent();


        /// <summary>
        /// Reset runs when the component is added or reset in the editor, filling an unset
        /// dispatcher from the same GameObject.
        /// </summary>
        private void Reset()
        {
            if(eventDispatcher==null)
                eventDispatcher = GetComponent<EventDispatcher>();
        }

        private void Awake()
        {
            eventDispatcher.gameObject.AddEventListener((MouseClickedEvent mouseEvent)=> {
                clickEvent.Invoke(mouseEvent.position);
            });
        }
    }
}
