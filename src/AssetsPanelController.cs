/*
 * Builds a nested, localized button menu from an AssetsList. Each sublist becomes a button that
 * opens a child panel, which is the AssetsPanelController inside the instantiated button prefab.
 * Each ScriptableUI entry becomes a leaf button that spawns its prefab through a
 * CreateItemCommand. A panel starts one button wide with zero height and grows one button height
 * per entry. Opening a panel first closes the whole hierarchy, then moves the panel to stay on
 * screen, and child panels cascade to the side their parent was flipped to.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TrainingManager;
using TellaDor.Services;
using TMPro;
using System.Collections.Generic;

public class AssetsPanelController : PanelController
{
    public AssetsList assetsList;
    public Vector2 buttonSize = new Vector2(195f, 28f);

    public GameObject buttonPrefab;
    public Transform ItemsParent;
    public RectTransform panelToModify;

    [Inject]
    private DiContainer container;

    // Use this for initialization
    void Start()
    {
        if (assetsList != null)
        {
            // Each added sublist button adds buttonSize.y to the height, e.g. three sublists give
            // 195 by 84 with the default size.
            GetPanelRectTransform().sizeDelta = new Vector2(buttonSize.x, 0);

            List<AssetsList> sublists = assetsList.Sublists;
            if (sublists.Count > 0)
            {
                foreach (AssetsList list in sublists)
                {
                    if (ObjectUtil.IsNotNull(list))
                    {
                        InitList(list);
                        GetPanelRectTransform().sizeDelta += new Vector2(0f, buttonSize.y);
                    }
                }
            }
            else if (assetsList.list.Count > 0)
            {
                InitItems(assetsList, this);
            }
        }
    }

    public void InitList(AssetsList list)
    {
        Button buttonUI;
        AssetsPanelController panelController = null;
        ConfigButton(list.Description, list.Icon, list.IconHover, out buttonUI, out panelController, true, panel.transform);
        buttonUI.onClick.AddListener(() => {
            // This is read before EnablePanelRecursively(false) closes everything. Read
            // afterwards, it would always be true and the button could never close its own
            // subpanel.
            bool isOpen = !panelController.PanelEnabled();
            EnablePanelRecursively(false);
            EnablePanel(true);
            panelController.EnablePanel(isOpen);
            panelController.GetPanelTransform().localPosition = Vector3.zero;
            CalculateChildPanelPosition(panelController);
        });
        // Filling the child panel recurses through InitSublists back into InitList, so the whole
        // tree of buttons is built during Start.
        if (ObjectUtil.IsNotNull(list.list) && list.list.Count > 0)
        {
            InitItems(list, panelController);
        }
        if (ObjectUtil.IsNotNull(list.Sublists) && list.Sublists.Count > 0)
        {
            InitSublists(list, panelController);
        }
    }

    private void InitItems(AssetsList list, AssetsPanelController panelController)
    {
        RectTransform panelRectTransform = panelController.GetPanelRectTransform();
        // The width is set only while it is still zero, so a panel filled by both InitItems and
        // InitSublists is not widened twice.
        if (panelRectTransform.sizeDelta.x == 0)
        {
            panelRectTransform.sizeDelta += new Vector2(buttonSize.x, 0f);
        }
        foreach(ScriptableUI item in list.list)
        {
            if (ObjectUtil.IsNotNull(item)){
                Button buttonUI;
                AssetsPanelController asset = null;
                ConfigButton(item.Name, item.MenuIconNormal, item.MenuIconHover, out buttonUI, out asset, false, panelController.ItemsParent);
                // Here this is the controller whose InitItems call built the button, so a click
                // closes both the leaf's panel and the panel that owns it before spawning.
                buttonUI.onClick.AddListener(() => {
                    panelController.TogglePanel();
                    this.TogglePanel();
                    AddItem(item.Prefab);
                });
                panelRectTransform.sizeDelta += new Vector2(0f, buttonSize.y);
            }
        }
    }

    private void InitSublists(AssetsList list, AssetsPanelController panelController)
    {
        RectTransform panelRectTransform = panelController.GetPanelRectTransform();
        if (panelRectTransform.sizeDelta.x == 0)
        {
            panelRectTransform.sizeDelta += new Vector2(buttonSize.x, 0f);
        }
        foreach (AssetsList item in list.Sublists)
        {
            panelController.InitList(item);
            panelRectTransform.sizeDelta += new Vector2(0f, buttonSize.y);
        }
    }

    private void ConfigButton(string name, Sprite normalIcon, Sprite hoverIcon, out Button buttonUI, out AssetsPanelController panelController, bool opensSubpanel, Transform parent)
    {
        // Instantiating through the Zenject container lets the prefab's components receive their
        // injections. SetParent with false keeps the prefab's local layout, and z is zeroed so the
        // button sits in the canvas plane.
        GameObject buttonObject = container.InstantiatePrefab(buttonPrefab);
        buttonObject.transform.SetParent(parent, false);
        Vector3 lp =  buttonObject.transform.localPosition;
        lp.z = 0;
        buttonObject.transform.localPosition = lp;
        panelController = buttonObject.GetComponentInChildren<AssetsPanelController>();
        buttonObject.name = _localization.Get(name);
        buttonUI = buttonObject.GetComponent<Button>();
        TextMeshProUGUI text = buttonObject.GetComponentInChildren<TextMeshProUGUI>();
        if (ObjectUtil.IsNotNull(text))
        {
            text.text = _localization.Get(name);
        }
        // Unlike the optional text, the prefab must carry an ItemButtonController. The arrow is
        // shown only on buttons that open a subpanel.
        var itemButton = buttonObject.GetComponentInChildren<ItemButtonController>();
        itemButton.Icon.sprite = normalIcon;
        itemButton.Icon.SetNativeSize();
        itemButton.SubpanelArrow.gameObject.SetActive(opensSubpanel);
        itemButton.IconNormalSprite = normalIcon;
        itemButton.IconHoverSprite = hoverIcon;
    }

    protected virtual void AddItem(GameObject prefab)
    {
        Vector3 pos = _addItemController.transform.position;
        CreateItemCommand command = new CreateItemCommand(prefab, TMItemType.Asset, pos, _tmSceneService);
        _tmSceneService.Execute(command);
        SetInputMapsEnabled(true);
    }

    public void ToggleAssetsSubmenu()
    {
        bool isOpen = !PanelEnabled();
        EnablePanelRecursively(false);
        EnablePanel(isOpen);
        GetPanelTransform().localPosition = Vector3.zero;
        if (PanelEnabled())
        {
            GetPanelTransform().localPosition = Vector3.zero;
            CalculatePanelPosition();
        }
    }

    private void CalculatePanelPosition()
    {
        Vector3 panelPosition = GetPanelTransform().position;
        Rect panelRectangle = GetPanelRectTransform().rect;
        Vector3 localPosition = GetPanelTransform().localPosition;
        float buttonWidth = buttonPrefab.GetComponent<PanelController>().GetPanelRectTransform().rect.width;
        // Flips the panel left when its width plus two button widths would pass the screen edge.
        // For example, x 1700 with width 195 and button 195 gives 2285, which exceeds 1920, so
        // local x becomes -(add-item panel width + 195).
        if (panelPosition.x + panelRectangle.width + (buttonWidth*2f) > Screen.width)
        {
            float addItemPanelWidth = _addItemController.GetPanelRectTransform().rect.width;
            localPosition.x = -(addItemPanelWidth + panelRectangle.width);
        }
        // Raises a panel that would reach below the screen: at y 100 with height 300, local y
        // becomes 200.
        if (panelPosition.y - panelRectangle.height < 0)
        {
            localPosition.y = panelRectangle.height - panelPosition.y;
        }
        GetPanelTransform().localPosition = localPosition;
    }

    private void CalculateChildPanelPosition(PanelController childPanel)
    {
        Vector3 panelPosition = childPanel.GetPanelTransform().localPosition;
        Vector3 parentPostion = childPanel.GetPanelTransform().position;
        Rect panelRectangle = childPanel.GetPanelRectTransform().rect;
        // A child opens to the left, by its own width, if this panel has already been flipped
        // left; otherwise it opens to the right.
        if (GetPanelTransform().localPosition.x < 0f)
        {
            panelPosition.x = -panelRectangle.width;
        }
        else
        {
            panelPosition.x = panelRectangle.width;
        }
        if (parentPostion.y - panelRectangle.height < 0)
        {
            panelPosition.y = panelRectangle.height - parentPostion.y;
        }
        childPanel.GetPanelTransform().localPosition = panelPosition;
    }
}
