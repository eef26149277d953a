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
        this.owner = owner;
        Identifier = identifier;
        this.isSelected = isSelected;
        GUIUtil.SetTextLocalization(selectedText, this.Identifier);
        GUIUtil.SetTextLocalization(notSelectedText, this.Identifier);

        // Subscribes every time it is initialized and never unsubscribes, so the handler keeps
        // destroyed buttons referenced.
        owner.onTabBarSelectionChanged += OnTabBarSelectionChanged;
        UpdateSelectedState();
    }

    private void OnTabBarSelectionChanged(string selectedIdentifier)
    {
        // Each button works out its own state from the broadcast identifier.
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
}
