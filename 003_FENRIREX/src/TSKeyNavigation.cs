using UnityEngine;
using UnityEngine.EventSystems;


namespace FENRIREX
{
    /// <summary>
    /// Makes this element the selection when it is enabled, and the onClick object the selection
    /// when it is clicked or submitted, for keyboard and controller navigation.
    /// </summary>
    [AddComponentMenu("FENRIREX/TS Key Navigation")]
    public class TSKeyNavigation : MonoBehaviour, IPointerClickHandler, ISubmitHandler
    {
        [Tooltip("When this object is activated, it will be the newly selected object.")]
        [SerializeField]
        private bool startsSelected = false;

        [Tooltip("Which object will get selected on click.")]
        [SerializeField]
        private GameObject onClick = null;

        // Activates when NavigationPanel is turned on to select the startsSelected element.
        protected virtual void OnEnable()
        {
            // Runs on every enable, not just the first, so re-showing a panel restores its
            // starting selection.
            if (startsSelected)
            {
                UGUIUtil.SetSelectedGameObject(gameObject);
            }
        }

        protected virtual void OnClick(BaseEventData eventData)
        {
            // Selection moves to the onClick object only when both it and this object are active
            // in the hierarchy; with onClick unset, clicks never change selection.
            if (gameObject.activeInHierarchy && onClick != null && onClick.activeInHierarchy)
            {
                UGUIUtil.SetSelectedGameObject(onClick);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick(eventData);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            OnClick(eventData);
        }
    }
}
