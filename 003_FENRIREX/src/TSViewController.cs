using System;
using System.Collections;
using UnityEngine;

namespace FENRIREX
{
    /// <summary>
    /// A view shown by a TSNavigationController. On a push or pop the navigation controller
    /// activates the appearing view and calls ViewWillAppear, OnViewEnabled and, after the
    /// transition, ViewDidAppear; the leaving view gets ViewWillDisappear and, after the
    /// transition, ViewDidDisappear and OnViewDisabled before it is deactivated. A view covered
    /// by a push disappears, and appears again when it is back on top.
    /// </summary>
    public class TSViewController : MonoBehaviour
    {
        [SerializeField]
        private GameObject defaultSelected;

        [SerializeField]
        private float transitionTime = 0.25f;

        protected bool backButtonEnabled = true;

        public TSNavigationController NavigationController { get; internal set; }

        /// <summary>
        /// The object that gets the UI selection when the view has appeared.
        /// </summary>
        public GameObject DefaultSelected
        {
            get { return defaultSelected; }
            set { defaultSelected = value; }
        }

        public virtual void ViewWillAppear(bool animated)
        {
        }

        public virtual void ViewDidAppear(bool animated)
        {
        }

        public virtual void ViewWillDisappear(bool animated)
        {
        }

        public virtual void ViewDidDisappear(bool animated)
        {
        }

        public virtual void OnViewEnabled()
        {
        }

        public virtual void OnViewDisabled()
        {
        }

        /// <summary>
        /// Goes back by popping this view, unless its back button is off.
        /// </summary>
        public virtual void Back()
        {
            if (backButtonEnabled && NavigationController != null)
            {
                NavigationController.PopViewController(true);
            }
        }

        public void SetDefaultSelected()
        {
            if (defaultSelected != null)
            {
                UGUIUtil.SetSelectedGameObject(defaultSelected);
            }
        }

        [Obsolete("Views pushed on a TSNavigationController get their transitions from it.")]
        public IEnumerator StartTransitionIn(bool animated)
        {
            gameObject.SetActive(true);
            return Transition(animated);
        }

        [Obsolete("Views pushed on a TSNavigationController get their transitions from it.")]
        public IEnumerator StartTransitionOut(bool animated)
        {
            return Transition(animated);
        }

        /// <summary>
        /// Real time, so transitions run while the game is paused.
        /// </summary>
        private IEnumerator Transition(bool animated)
        {
            if (animated)
            {
                yield return new WaitForSecondsRealtime(transitionTime);
            }
        }
    }
}
