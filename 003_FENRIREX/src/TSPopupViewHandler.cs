using UnityEngine;

namespace FENRIREX
{
    /// <summary>
    /// Shows what a TSPopupManager puts at the head of its queue. A pressed button runs its action
    /// and then removes its own message, so the next message in the queue is shown.
    /// </summary>
    public abstract class TSPopupViewHandler : MonoBehaviour
    {
        protected TSPopupManager manager;
        protected TSPopupMessageData messageData;

        public void SetManager(TSPopupManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// An action that pushes or removes popups itself is fine: the removal is by the shown
        /// message's id, which a replaced or removed message no longer has.
        /// </summary>
        public virtual void ButtonPressed(int buttonNumber)
        {
            if (messageData == null || messageData.buttonActions == null || buttonNumber >= messageData.buttonActions.Length)
            {
                return;
            }

            TSPopupMessageData pressed = messageData;
            if (pressed.buttonActions[buttonNumber] != null)
            {
                pressed.buttonActions[buttonNumber]();
            }

            manager.RemoveMessage(pressed.popupId);
        }

        public virtual void UpdatePopupMessageData(TSPopupMessageData data)
        {
            messageData = data;
        }

        public virtual void ResetPopupMessageData()
        {
            messageData = null;
        }

        public abstract void UpdateTextMessage(int popupId);
    }
}
