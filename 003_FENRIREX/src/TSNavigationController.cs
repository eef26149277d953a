using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace FENRIREX
{
    /// <summary>
    /// A stack of views over a root view controller. The root is not on the stack: it pushes the
    /// first view (PushNextViewController), and appears again when a pop empties the stack. A
    /// covered view disappears and is deactivated; it appears again when it is back on top.
    /// Animated pushes and pops end after transitionTime in real time, driven by Update; a new
    /// push or pop first ends the running one. A navigation controller pushed into another stacks
    /// above that one's views until it pops itself (PopNavigationController).
    /// </summary>
    public class TSNavigationController : MonoBehaviour
    {
        [SerializeField]
        protected RootViewController rootViewController;

        [SerializeField]
        private float transitionTime = 0.25f;

        protected List<TSViewController> navigationStack = new List<TSViewController>();

        private TSNavigationController parentNavigationController;
        private TSNavigationController childNavigationController;

        private bool isInTransition;
        private float transitionEndTime;
        private Action onTransitionEnd;

        public List<TSViewController> NavigationStack
        {
            get { return navigationStack; }
        }

        /// <summary>
        /// The views on this stack and on the stacks of navigation controllers pushed above it.
        /// </summary>
        public int NavigationStackCount
        {
            get { return navigationStack.Count + (childNavigationController != null ? childNavigationController.NavigationStackCount : 0); }
        }

        /// <summary>
        /// Also true while a navigation controller pushed above this one is in transition.
        /// </summary>
        public bool IsInTransition
        {
            get { return isInTransition || (childNavigationController != null && childNavigationController.IsInTransition); }
        }

        /// <summary>
        /// Set by the game to keep the menus from navigating; nothing here sets it.
        /// </summary>
        public bool IsNavigationBlocked { get; set; }

        /// <summary>
        /// The top view of the topmost stack, including navigation controllers pushed above this one.
        /// </summary>
        public TSViewController TopViewController
        {
            get
            {
                if (childNavigationController != null && childNavigationController.TopViewController != null)
                {
                    return childNavigationController.TopViewController;
                }
                return LocalTopViewController;
            }
        }

        /// <summary>
        /// The top view of this navigation controller's own stack, null when it is empty.
        /// </summary>
        public TSViewController LocalTopViewController
        {
            get { return navigationStack.Count > 0 ? navigationStack[navigationStack.Count - 1] : null; }
        }

        protected virtual void Awake()
        {
            if (rootViewController != null)
            {
                rootViewController.NavigationController = this;
            }
        }

        public virtual void Update()
        {
            if (isInTransition && Time.unscaledTime >= transitionEndTime)
            {
                EndTransition();
            }
        }

        public void PushViewController(TSViewController viewController, bool animated = true)
        {
            EndTransition();

            TSViewController covered = LocalTopViewController;
            navigationStack.Add(viewController);
            viewController.NavigationController = this;

            if (covered != null)
            {
                covered.ViewWillDisappear(animated);
            }
            Show(viewController, animated);

            StartTransition(animated, () =>
            {
                if (covered != null)
                {
                    Hide(covered, animated);
                }
                Shown(viewController, animated);
            });
        }

        /// <summary>
        /// Pops the top view; the view below appears, or the root view when the stack is empty.
        /// </summary>
        public void PopViewController(bool animated = true)
        {
            PopTo(navigationStack.Count - 1, animated);
        }

        /// <summary>
        /// Pops every view so the root view appears. The views under the top one are only
        /// removed: they had already disappeared.
        /// </summary>
        public IEnumerator PopToRootViewController(bool animated = true)
        {
            PopTo(0, animated);
            return WaitForTransition();
        }

        /// <summary>
        /// Stacks a navigation controller above this one; its root view pushes its next view.
        /// </summary>
        public void PushNavigationController(TSNavigationController navigationController)
        {
            childNavigationController = navigationController;
            navigationController.parentNavigationController = this;
            navigationController.rootViewController.NavigationController = navigationController;
            navigationController.rootViewController.PushNextViewController();
        }

        /// <summary>
        /// Pops this navigation controller's views, without the root view appearing, and then
        /// leaves the navigation controller it was pushed into.
        /// </summary>
        public IEnumerator PopNavigationController(bool animated = true)
        {
            EndTransition();

            TSViewController top = LocalTopViewController;
            navigationStack.Clear();

            if (top != null)
            {
                top.ViewWillDisappear(animated);
            }

            StartTransition(animated, () =>
            {
                if (top != null)
                {
                    Hide(top, animated);
                }
                if (parentNavigationController != null)
                {
                    parentNavigationController.childNavigationController = null;
                    parentNavigationController = null;
                }
            });
            return WaitForTransition();
        }

        private void PopTo(int count, bool animated)
        {
            EndTransition();

            if (navigationStack.Count <= count || count < 0)
            {
                return;
            }

            TSViewController top = LocalTopViewController;
            navigationStack.RemoveRange(count, navigationStack.Count - count);
            TSViewController revealed = LocalTopViewController;

            top.ViewWillDisappear(animated);
            if (revealed != null)
            {
                Show(revealed, animated);
            }
            else if (rootViewController != null)
            {
                rootViewController.ViewWillAppear(animated);
            }

            StartTransition(animated, () =>
            {
                Hide(top, animated);
                if (revealed != null)
                {
                    Shown(revealed, animated);
                }
                else if (rootViewController != null)
                {
                    rootViewController.ViewDidAppear(animated);
                }
            });
        }

        private void Show(TSViewController viewController, bool animated)
        {
            viewController.gameObject.SetActive(true);
            viewController.ViewWillAppear(animated);
            viewController.OnViewEnabled();
        }

        private void Shown(TSViewController viewController, bool animated)
        {
            viewController.SetDefaultSelected();
            viewController.ViewDidAppear(animated);
        }

        private void Hide(TSViewController viewController, bool animated)
        {
            viewController.ViewDidDisappear(animated);
            viewController.OnViewDisabled();
            viewController.gameObject.SetActive(false);
        }

        private void StartTransition(bool animated, Action onEnd)
        {
            isInTransition = true;
            onTransitionEnd = onEnd;
            transitionEndTime = Time.unscaledTime + transitionTime;

            if (!animated)
            {
                EndTransition();
            }
        }

        /// <summary>
        /// The transition is over before the did-calls run, so they may push or pop again.
        /// </summary>
        private void EndTransition()
        {
            if (!isInTransition)
            {
                return;
            }

            isInTransition = false;
            Action onEnd = onTransitionEnd;
            onTransitionEnd = null;
            onEnd();
        }

        private IEnumerator WaitForTransition()
        {
            while (isInTransition)
            {
                yield return null;
            }
        }
    }
}
