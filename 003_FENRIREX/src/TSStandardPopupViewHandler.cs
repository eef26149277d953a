using UnityEngine;

namespace FENRIREX
{
    /// <summary>
    /// Drives one TSPopupStandardView: it transitions in for the first message, only redraws while
    /// shown, and transitions out when the queue empties. A message arriving during the out
    /// transition brings the view back in once it has ended.
    /// </summary>
    public class TSStandardPopupViewHandler : TSPopupViewHandler
    {
        [SerializeField]
        private TSPopupStandardView view;

        private bool isShown;
        private bool isHiding;

        public override void UpdatePopupMessageData(TSPopupMessageData data)
        {
            base.UpdatePopupMessageData(data);

            view.UpdateViewComponents(data);

            if (!isShown && !isHiding)
            {
                isShown = true;
                view.TransitionIn(null);
            }
        }

        public override void ResetPopupMessageData()
        {
            base.ResetPopupMessageData();

            if (isShown)
            {
                isShown = false;
                isHiding = true;
                view.TransitionOut(OnHidden);
            }
        }

        public override void UpdateTextMessage(int popupId)
        {
            if (messageData != null && messageData.popupId == popupId)
            {
                view.UpdateTextMessage(messageData.message);
            }
        }

        private void OnHidden()
        {
            isHiding = false;

            if (messageData != null)
            {
                isShown = true;
                view.TransitionIn(null);
            }
        }
    }
}
