/*
 * One tab of a tab bar: it shows its selected or unselected object and localizes both labels with
 * its identifier. It listens to its owner's selection event to track whether it is the chosen tab,
 * and pressing it asks the owner to select it.
 */
using TMPro;
using UnityEngine;

public class TabBarButton : MonoBehaviour
{
    [SerializeField] private GameObject objectSelected;
    [SerializeField] private GameObject objectNotSelected;

    [SerializeField] private TextMeshProUGUI selectedText;
    [SerializeField] private TextMeshProUGUI notSelectedText;
    
    private TabBarMenuHandler owner;
    private bool isSelected;

    public string Identifier { get; private set; }

    public void Initialize(TabBarMenuHandler owner, string identifier, bool isSelected)
    {
        // Unsubscribing from a previous owner first keeps a re-initialized tab from receiving the
        // event twice.
        if (this.owner != null)
            this.owner.onTabBarSelectionChanged -= OnTabBarSelectionChanged;
        this.owner = owner;
        Identifier = identifier;
        this.isSelected = isSelected;
        GUIUtil.SetTextLocalization(selectedText, this.Identifier);
        GUIUtil.SetTextLocalization(notSelectedText, this.Identifier);

        // Subscribes when initialized; the subscription is removed on re-initialize and on destroy.
        owner.onTabBarSelectionChanged += OnTabBarSelectionChanged;
        UpdateSelectedState();
    }

    private void OnTabBarSelectionChanged(string selectedIdentifier)
    {
        // Every tab hears every selection, so each tab compares itself and only matching ones show
        // as selected.
        isSelected = Identifier == selectedIdentifier;
        UpdateSelectedState();
    }

    private void UpdateSelectedState()
    {
        GUIUtil.SetActive(objectSelected, isSelected);
        GUIUtil.SetActive(objectNotSelected, !isSelected);
    }

    public void OnPressTabButton()
    {
        owner.Select(Identifier);
    }

    private void OnDestroy()
    {
        if (owner != null)
            owner.onTabBarSelectionChanged -= OnTabBarSelectionChanged;
    }
}
