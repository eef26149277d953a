/*
 * Drives a help browser. Entries are grouped by categoryKey, the scroller lists the entries of the
 * chosen category, and the selected entry's description is built as a stack of text and image
 * prefabs under componentParent. SetHelpCategoryInfo must run before SetCategory, which picks the
 * category, rebuilds the detail panel for entry 0, reloads the scroller and selects entry 0. Each
 * later selection goes through SelectCell, which destroys the previously generated objects and
 * builds new ones from the entry's descriptionKeys. An unknown category falls back to the first
 * grouped list, or to an empty list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;
using TSInput;
using EnhancedUI.EnhancedScroller;

    public class HelpTableViewHandler : SelectableTableViewHandler
    {
        #region serialized params

        public const string HELP_IMAGE_FOLDER = "GUI/Help/";

        [SerializeField]
        private GameObject textPrefab;

        [SerializeField]
        private GameObject imagePrefab;

        [SerializeField]
        private Transform componentParent;

        [SerializeField]
        private TextMeshProUGUI textTitle;

        #endregion

        private DataHelpCategoryInformation currentInformationDisplayed;
        private bool initialGenerated;

        // data
        private Dictionary<string, List<DataHelpCategoryInformation>> categoryInformations = new Dictionary<string, List<DataHelpCategoryInformation>>();
        private List<DataHelpCategoryInformation> helpCategories = new List<DataHelpCategoryInformation>();

        private List<GameObject> initializedComponents = new List<GameObject>();
        private string currentCategorySelected = string.Empty;

        /// <summary>
        /// Returns a new list on each call, so callers can change it without touching the
        /// dictionary; its order follows the dictionary's enumeration.
        /// </summary>
        public List<string> Categories
        {
            get
            {
                return new List<string>(categoryInformations.Keys);
            }
        }

        private void Start()
        {
            scroller.Delegate = this;
        }

        public void SetCategory(string category)
        {
            currentCategorySelected = category;
            UpdateCellGeneratedComponents(0);
            // Unity runs the coroutine up to its first yield straight away, so the scroller
            // reloads here, while ResetCellSelection runs a frame later, after the SelectCell call
            // below.
            StartCoroutine(ReloadData());
            SelectCell(0, true, false);
        }

        public void SetHelpCategoryInfo(List<DataHelpCategoryInformation> helpCategories)
        {
            
            // The dictionary is rebuilt from scratch on each call. The given list itself is kept,
            // not copied, and entries keep their input order within each category. A null
            // categoryKey would make the dictionary throw.
            categoryInformations.Clear();

            this.helpCategories = helpCategories;

            foreach (var item in this.helpCategories)
            {
                List<DataHelpCategoryInformation> list;

                if (!categoryInformations.TryGetValue(item.categoryKey, out list))
                {
                    list = new List<DataHelpCategoryInformation>();
                    categoryInformations.Add(item.categoryKey, list);
                }

                list.Add(item);
            }
        }

        public IEnumerator ReloadData()
        {
            scroller.ReloadData();
            yield return null;
            ResetCellSelection();
        }

    public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        HelpTableViewCell cellView = base.GetCellView(scroller, dataIndex, cellIndex) as HelpTableViewCell;
        var currentArea = GetCategoryDataList();
        cellView.SetCellData(currentArea[dataIndex], this);
        cellView.RefreshCellView();
        // initialGenerated is set only here and never cleared, so only the first cell view ever
        // built fills the detail panel this way.
        if (!initialGenerated)
        {
            initialGenerated = true;
            UpdateCellGeneratedComponents(dataIndex);
        }

        return cellView;
    }

    public override int GetNumberOfCells(EnhancedScroller scroller)
    {
        var currentArea = GetCategoryDataList();
        return currentArea.Count;
    }

    private List<DataHelpCategoryInformation> GetCategoryDataList()
    {
        List<DataHelpCategoryInformation> value;
        // Falls back to the first list in the dictionary's enumeration order, or to an empty list
        // when nothing was loaded, in which case GetNumberOfCells returns 0.
        if (!categoryInformations.TryGetValue(currentCategorySelected, out value))
        {
            if (categoryInformations.Values.Count > 0)
            {
                return new List<List<DataHelpCategoryInformation>>(categoryInformations.Values)[0];
            }
            return new List<DataHelpCategoryInformation>();
        }
        return value;
    }

    public override void SelectCell(int newIndex, bool setInputCooldown, bool jumpToCell = false)
        {
        base.SelectCell(newIndex, setInputCooldown, jumpToCell);
            // Runs after the base selection and rebuilds the detail panel for newIndex.
            UpdateCellGeneratedComponents(newIndex);
        }

        public override bool IsSelected(int dataIndex)
        {
            return base.IsSelected(dataIndex);
        }

    /// <summary>
    /// Updates the preview and removes all dynamically created components.
    /// </summary>
    /// <param name="dataIndex"></param>
    public void UpdateCellGeneratedComponents(int dataIndex)
        {
            ClearComponents();
            // Indexes the current category list directly, so dataIndex must lie within it.
            var data = GetCategoryDataList()[dataIndex];
            GenerateComponents(data);

        GUIUtil.SetTextLocalization(textTitle,data.titleKey);
    }

    private void ClearComponents()
        {
            // Only GenerateComponents sets currentInformationDisplayed, so a null value means
            // nothing has been built yet and there is nothing to destroy.
            if (currentInformationDisplayed == null)
            {
                return;
            }

            foreach (var initializedComponent in initializedComponents)
            {
                Destroy(initializedComponent);
            }
            currentInformationDisplayed = null;
            initializedComponents.Clear();
        }

    private void GenerateComponents(DataHelpCategoryInformation data)
    {
        foreach (var componentSyncKey in data.descriptionKeys)
        {
            // The prefix test ignores case, so "IMG_map" and "img_map" both become images, and any
            // other key becomes a text prefab localized from that key.
            if (componentSyncKey.ToLower().StartsWith("img_"))
            {
                // Only the four prefix characters are removed, whatever their case, so "img_image"
                // becomes "image".
                var imageName = componentSyncKey.Substring("img_".Length);

                var component = Instantiate(imagePrefab, componentParent, false);
                var image = component.GetComponentInChildren<Image>();
                IconResources.LoadIconToImage(image, IconFolderTypes.Help, IconSizeTypes.X256, imageName);

                initializedComponents.Add(component);
            }
            else
            {
                var component = Instantiate(textPrefab, componentParent, false);
                var text = component.GetComponentInChildren<TextMeshProUGUI>();
                initializedComponents.Add(component);
                GUIUtil.SetTextLocalization(text, componentSyncKey);
            }
        }

        // Set even when descriptionKeys is empty, so the next ClearComponents still runs and
        // empties the list.
        currentInformationDisplayed = data;
    }
}
