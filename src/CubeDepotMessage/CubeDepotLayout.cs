/*
 * Builds the depot screen as a grid of cube widgets cloned from a hidden template under a
 * scrolling panel, showing only cubes of the selected category. A category signal, an UpdateMe
 * signal, ShowCubeDepot or a change of screen size all lead to UpdateCubeLayout, which clears old
 * clones and hands CatalogLoaded to the depot data as a callback. CatalogLoaded in turn hands
 * UnlockedItemsLoaded to the unlocked-items data, so the grid is built only after both have
 * reported. UnlockedItemsLoaded places and fills each widget, starts the panel resize as a
 * coroutine and records the screen size that Update compares against.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Svelto.SignalChain;
using Svelto.IoC;
using Svelto.Factories;

public sealed class CubeDepotLayout : MonoBehaviour, IChainListener
{
    public GameObject cubeWidget;
    public GameObject panel;
    public UISlider slider;
    public UIToggleButtonGroup toggleButtonGroup;

    public Vector2 cubeWidgetSize;

    public float leftBorder;
    public float rightBorder;
    public float spacing;

    // Used to check whether the window has been resized.
    private Vector2 lastScreenSize = new Vector2();

    /// <summary>
    /// Receives the computed content height in ExpandPanelOnNextFrame.
    /// </summary>
    private UISliderPanelMover panelmover;

    /// <summary>
    /// Supplies finalClipRegion.w, the visible height that the needed height is compared with.
    /// </summary>
    private UIPanel panelC;

    //Cache toggle buttons
    private UICubeCategoryButton[] toggleButtons;

    #region Injected things

    [Inject]
    internal ICubeCatalog CubeCatalog { private get; set; }

    [Inject]
    internal ICubeInventory CubeOwnership { private get; set; }

    [Inject]
    internal ICubeDepotData CubeDepotData { private get; set; }

    [Inject]
    internal IGameObjectFactory GameObjectFactory { private get; set; }

    [Inject]
    internal IUnlockedItemsData UnlockedItemsData { private get; set; }

    [Inject]
    internal ICubeCategorySelection CategorySelection { private get; set; }

    [Inject]
    internal IPlayerLevel PlayerLevel { private get; set; }

    [Inject]
    internal CubeInventoryService MachineEvents { private get; set; }

    #endregion

    // Listens for a change of cube category.
    public void Listen(object data)
    {
        // A boxed CubeCategory is converted through Convert.ToInt32 and cast back. Any other
        // object only counts when it is the UpdateMe Type itself, because the as Type cast yields
        // null for non-Type data.
        if (data is CubeCategory)
        {
            // Update the cube category
            CategorySelection.currentCategory = (CubeCategory)Convert.ToInt32(data);

            // Show the new cubes
            UpdateCubeLayout();
        }
        else if (data as Type == typeof(CubeDepotMessage.UpdateMe))
        {
            UpdateCubeLayout();
        }
    }

    // Cache reference and setup listeners.
    void Start()
    {
        // The template stays hidden; LayoutCube activates each clone built from it.
        cubeWidget.SetActive(false);

        panelmover = panel.GetComponent<UISliderPanelMover>();
        panelC = panel.GetComponent<UIPanel>();
    }

    public void ShowCubeDepot()
    {
        UpdateCubeLayout();
        SetButtonActive();
    }

    // Regenerates the cube depot.
    void UpdateCubeLayout()
    {
        DestroyLayedoutCubes();

        // Rows are built only once the depot data invokes CatalogLoaded, which chains on to
        // UnlockedItemsLoaded.
        CubeDepotData.RunWhenCatalogLoaded = CatalogLoaded;
    }

    IEnumerator ExpandPanelOnNextFrame(int numSections, float spacing)
    {
        // Yields once to TaskRunner before measuring the panel.
        yield return null;

        // We need to expand the panel if there are too many cubes.
        float neededPanelArea = Mathf.Abs(numSections) * (cubeWidgetSize.y + spacing);

        // numSections arrives as the last row index, which is zero or negative, hence the Abs
        // above. Example: -3 with widget height 100 and spacing 25 needs 375; against a clip
        // height of 300 this adds 100 - 300, leaving 175.
        if (neededPanelArea > panelC.finalClipRegion.w)
        {
            neededPanelArea = neededPanelArea + (cubeWidgetSize.y - panelC.finalClipRegion.w);
        }

        panelmover.panelSize.y = neededPanelArea;

        // Force the slider to update its bounds.
        slider.ForceUpdate();
    }

    // Calculate how many cubes can fit on a line.
    int NumCubesOnLine()
    {
        // Example: width 1000, borders 50 and 50, widget width 100 and spacing 20 give 900 / 120 =
        // 7.5, floored to 7. A strip narrower than one widget plus spacing yields 0.
        float areaWeHaveForUs = Screen.width - leftBorder - rightBorder;

        // Padding is postioned around the panel as follows:
        // cube spacing cube spacing cube spacing cube
        int cubesOnLine = (int)Mathf.Floor(areaWeHaveForUs / (cubeWidgetSize.x + spacing));

        return cubesOnLine;
    }

    // Lay out the inventory cubes
    void LayoutCube(Vector2 position, CubeTypeID cube)
    {
        Vector3 mypos = new Vector3(position.x, position.y, 0);

        // add a cube
        GameObject go = GameObjectFactory.Build(cubeWidget);
        // Parenting under the panel lets DestroyLayedoutCubes find the clone on the next rebuild;
        // scale is reset after reparenting.
        go.transform.parent = panel.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = mypos;

        CubeTypeData cubeType = CubeCatalog.CubeTypeDataOf(cube);

        go.name = cubeType.name;
        go.SetActive(true);

        // get the stuff on the cube-widget
        DepotCubeButton dcw = go.GetComponent<DepotCubeButton>();

        if (dcw != null)
        {
            dcw.type = cube;

            dcw.nameLabel.text = cubeType.name;

            // The count stays 0 for cubes the inventory does not report as unlocked.
            uint userOwns = 0;
            if (CubeOwnership.IsUnlocked(cube))
            {
                userOwns = CubeOwnership.GetCubeCount(cube);
            }
            dcw.numberOwnesLabel.text = userOwns.ToString();

            Balance cubeData = CubeDepotData.GetDepotData(cube);

            // Both prices show 0 when the cube is not in the depot, although cubeData is fetched
            // before that check either way.
            uint software = 0;
            if (CubeDepotData.IsCubeInDepot(cube))
            {
                software = cubeData.softCurrency;
            }

            dcw.softCurrencyLabel.text = software.ToString();

            uint hardware = 0;
            if (CubeDepotData.IsCubeInDepot(cube))
            {
                hardware = cubeData.hardCurrency;
            }

            dcw.hardCurrencyLabel.text = hardware.ToString();

            //SET ACTIVE OR INACTIVE DEPENDENT ON
            //IF IT IS A COSMETIC
            if (CubeDepotData.IsCubeInDepot(cube))
            {
                // Cosmetic cubes, and cubes whose soft price is uint.MaxValue, lose both the rp
                // and sell buttons.
                if (CubeCatalog.CubeTypeDataOf(cube).cubeData.category == CubeCategory.Cosmetic || IsItInfiniteHardCurrency(software))
                {
                    dcw.rpButton.SetActive(false);
                    dcw.sellButton.SetActive(false);
                    
                }

                // Non-cosmetic cubes not yet unlocked hide selling and show the new-cube marker
                // instead.
                if (CubeOwnership.IsUnlocked(cube) == false)
                {
                    if (CubeCatalog.CubeTypeDataOf(cube).cubeData.category != CubeCategory.Cosmetic)
                    {
                        dcw.sellButton.SetActive(false);
                        dcw.newCubeSpriteGobj.SetActive(true);
                    }
                }
                if(cubeData.nonPurchasableWithGC)
                {
                    dcw.gcButton.SetActive(false);
                }
            }

            string spriteName;
            // With localiseSprite set, spriteName is treated as a localisation key.
            if(cubeType.cubeData.localiseSprite)
            {
                spriteName = Localization.Get(cubeType.spriteName);
            }
            else
            {
                spriteName = cubeType.spriteName;
            }

            dcw.cubeSprite.spriteName = spriteName;
            dcw.cubeSprite.MakePixelPerfect();
        }
    }

    /// <summary>
    /// True only when the soft-currency price equals uint.MaxValue.
    /// </summary>
    bool IsItInfiniteHardCurrency(uint software)
    {
        return (software == uint.MaxValue);
    }

    void DestroyLayedoutCubes()
    {
        // The template is skipped, so it survives every rebuild if it sits under the panel.
        foreach (Transform child in panel.transform )
        {
            if (child.gameObject != cubeWidget)
                Destroy(child.gameObject);
        }
    }

    private void SetButtonActive()
    {
        // Buttons are looked up once and cached. The first one whose category matches the current
        // selection gets a simulated click, and the loop stops there.
        if (toggleButtons == null)
        {
            toggleButtons = toggleButtonGroup.GetComponentsInChildren<UICubeCategoryButton>();
        }
        for(int i = 0; i < toggleButtons.Length; ++i)
        {
            if(toggleButtons[i].cubeCategory == CategorySelection.currentCategory)
            {
                UIToggleButtonBroadcaster broadcaster = toggleButtons[i].GetComponent<UIToggleButtonBroadcaster>();
                broadcaster.OnClick();
                break;
            }
        }
    }

    // Check for window resize.
    void Update()
    {
        // lastScreenSize starts at zero and is written only at the end of UnlockedItemsLoaded, so
        // until a layout completes every frame issues the rebuild request again.
        if (lastScreenSize.x != Screen.width || lastScreenSize.y != Screen.height)
        {
            UpdateCubeLayout();
        }
    }

    private void CatalogLoaded()
    {
        // Second stage of the chain started in UpdateCubeLayout.
        UnlockedItemsData.RunWhenUnlockedItemsLoaded = UnlockedItemsLoaded;
    }

    // We've loaded the catalogue and we know what cubes the player has, so generate the inventory.
    private void UnlockedItemsLoaded()
    {
        float spcng;
        int perline = NumCubesOnLine();
        // section starts at -1 so the first accepted cube lands in column 0; rows run downward as
        // last_section grows more negative.
        int section = -1;
        int last_section = 0;
        // Example continuing NumCubesOnLine: 900 minus 7 * 100 leaves 200, split into 8 gaps of
        // 25. The border then takes 900 - 7 * 125 = 25, halved to 12.5, so columns sit at x =
        // 12.5, 137.5, 262.5 and so on.
        spcng = Screen.width - leftBorder - rightBorder - perline * cubeWidgetSize.x;
        spcng /= (perline + 1);

        float bord = (Screen.width - leftBorder - rightBorder - perline * (cubeWidgetSize.x + spcng));
        bord /= 2;
        foreach (CubeTypeID cube in CubeCatalog.cubeKeys)
        {
            // A cube is placed only if it is active, sold in the depot, in the selected category
            // and unlocked.
            if (CubeCatalog.CubeTypeDataOf(cube).active && CubeDepotData.IsCubeInDepot(cube) && CubeCatalog.CubeTypeDataOf(cube).cubeData.category == CategorySelection.currentCategory && UnlockedItemsData.IsCubeUnlocked(cube))
            {
                section++;
                // With 7 per line the eighth cube wraps to column 0 on row -1, so its y is
                // -(height + spacing). With 0 per line every cube gets a row of its own.
                if (section == perline)
                {
                    section = 0;
                    last_section--;
                }

                var pos = new Vector2(section * (cubeWidgetSize.x + spcng) + bord, last_section * (cubeWidgetSize.y + spcng));

                LayoutCube(pos, cube);
            }
        }

        // The panel resize runs through TaskRunner as a coroutine rather than immediately.
        TaskRunner.Instance.Run(ExpandPanelOnNextFrame(last_section, spcng), true);

        lastScreenSize.x = Screen.width;
        lastScreenSize.y = Screen.height;
    }
}

namespace CubeDepotMessage
{
    /// <summary>
    /// Empty marker type; its Type object, not an instance, is what Listen matches.
    /// </summary>
    public sealed class UpdateMe
    {
        public UpdateMe() { }
    }
} // end namespace
