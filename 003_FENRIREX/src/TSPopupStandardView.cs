using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;

namespace FENRIREX
{
    /// <summary>
    /// Standard popup view: shows a title, message, optional spinner and one of several button
    /// groups chosen by the number of button texts.
    /// </summary>
    public class TSPopupStandardView : TSViewController
    {
        [System.Serializable]
        public class ButtonsGroup
        {
            public GameObject group;
            public GameObject defaultSelected;
            public TextMeshProUGUI[] buttonTextLabels = new TextMeshProUGUI[0];
        }
       
        /// <summary>
        /// Indexed by button count minus one: element 0 must hold the 1-button layout, element 1
        /// the 2-button layout, and so on.
        /// </summary>
        [Tooltip("The order of the button group needs start with group panel with 1 button. Second group with 2 buttons and etc.")]
        [SerializeField]
        private ButtonsGroup[] buttonGroups = new ButtonsGroup[0];

        [SerializeField]
        protected CanvasGroup canvasGroup;

        [SerializeField]
        private GameObject inputBlockPanel;

        [SerializeField]
        private TextMeshProUGUI titleTXT;

        [SerializeField]
        private TextMeshProUGUI messageTXT;

        [SerializeField]
        private GameObject loadingSpinner;

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            if(inputBlockPanel != null)
            {
                // Blocks input behind the popup while it is showing; ViewDidDisappear hides it
                // again.
                inputBlockPanel.SetActive(true);
            }

            // Enable the canvas group so the popup's buttons can be pressed.
            if(canvasGroup != null)
            {
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            }
        }

        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);
            
            if (inputBlockPanel != null)
            {
                inputBlockPanel.SetActive(false);
            }

            // Disable the canvas group so the popup's buttons can no longer be pressed.
            if(canvasGroup != null)
            {
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
            }
        }

        /// <summary>
        /// Set if the popup has a back button.
        /// </summary>
        public void SetBackButton(bool state)
        {
            backButtonEnabled = state;
        }

        /// <summary>
        /// Manual way to update the text message outside of the initialize data.
        /// </summary>
        public void UpdateTextMessage(string message)
        {
            if(messageTXT == null)
            {
                return;
            }

            messageTXT.SetText(message);
        }
        
        /// <summary>
        /// The object is activated before the coroutine starts because coroutines cannot start on
        /// an inactive GameObject.
        /// </summary>
        public void TransitionIn(Action callback)
        {
            gameObject.SetActive(true);

            StartCoroutine(TransitionInRoutine(callback));
        }

        public void TransitionOut(Action callback)
        {
            // Also activates the object so the out-transition coroutine can run even if the popup
            // was already hidden.
            gameObject.SetActive(true);

            StartCoroutine(TransitionOutRoutine(callback));
        }

        IEnumerator TransitionInRoutine(Action callback)
        {
            ViewWillAppear(true);

            // Overlay the screen and fade it in a little.
#pragma warning disable CS0618 // Obsolete is expected.
            yield return StartTransitionIn(true);
#pragma warning restore CS0618

            // Default selection is applied after the in-transition so navigation does not land on
            // a button still animating in.
            SetDefaultSelected();

            ViewDidAppear(true);

            if(callback != null)
            {
                callback();
            }
        }

        IEnumerator TransitionOutRoutine(Action callback)
        {
            ViewWillDisappear(true);

#pragma warning disable CS0618 // Obsolete is expected.
            yield return StartTransitionOut(true);
#pragma warning restore CS0618

            ViewDidDisappear(true);

            // Deactivated before the callback, so a callback that reopens the popup starts from a
            // hidden state.
            gameObject.SetActive(false);
            
            if (callback != null)
            {
                callback();
            }
        }

        /// <summary>
        /// Overrides the popup to show data that changes based on what type of information it is. i.e error, gdpr text, etc...
        /// </summary>
        public void UpdateViewComponents(TSPopupMessageData data)
        {
            if (titleTXT != null)
            {
                titleTXT.SetText(data.title);
            }

            if (messageTXT != null)
            {
                messageTXT.SetText(data.message);
            }

            if (loadingSpinner != null)
            {
                loadingSpinner.SetActive(data.showLoadingSpinner);
            }

            // If no button texts are provided, disable all button groups, but leave the dialog box open.
            if (data.buttonTexts == null)
            {
                // Every group's group field must be assigned; a null entry here throws.
                for (int i = 0; i < buttonGroups.Length; ++i)
                {
                    buttonGroups[i].group.SetActive(false);
                }

                return;
            }

            // The number of button texts decides which button group to enable.
            // If there are no buttons you want to show, you will not provide button texts, so that case was already handled..
            int index = data.buttonTexts.Length - 1;

            ButtonsGroup selectButtonGroup = null;

            // Enable the group that is associate with the amount of buttons we want to show. 
            // Disable all button groups so we don't show ones we don't want.
            // Need to set easily so that no matter how inspector is setup it doesn't show up wrong.
            for (int i = 0; i < buttonGroups.Length; ++i)
            {
                // Every group is switched explicitly so that no group left on from the inspector
                // or an earlier call stays visible.
                bool show = (i == index);
                buttonGroups[i].group.SetActive(show);

                if (show)
                {
                    selectButtonGroup = buttonGroups[i];
                }
            }

            // Now initialize the buttons appropriately.
            // Only update texts for the buttons that are active.
            if (selectButtonGroup != null)
            {
                for (int i = 0; i < selectButtonGroup.buttonTextLabels.Length; ++i)
                {
                    TextMeshProUGUI button = selectButtonGroup.buttonTextLabels[i];

                    if (button == null)
                    {
                        continue;
                    }

                    // Extra labels keep their previous text, and extra texts without a label are
                    // ignored.
                    if (i < data.buttonTexts.Length)
                    {
                        button.SetText(data.buttonTexts[i]);
                    }
                }

                // Selection is set here and again after TransitionIn, so calling this on a visible
                // popup still moves focus to the new group.
                if (selectButtonGroup.defaultSelected != null)
                {
                    UGUIUtil.SetSelectedGameObject(selectButtonGroup.defaultSelected);
                }
            }
        }
    }
}
