/*
 * Drives the level-up screen. When nodes unlock or a screen event fires, it fetches the player's
 * level-up result, gathers the cosmetics granted at that level, and waits for the next shortcut
 * key to show the widget. Readiness (finishedRequest) gates display, and a key that arrives early
 * gets a loading screen and a polling task that waits up to 15 seconds. Once opened through the
 * IGuiScreen members, the widget starts on the last gathered entry and each back press pages
 * toward the first. It then plays a hide animation, and a later back press completes the close.
 */
using System.Collections;
using System.Collections.Generic;
using Svelto.IoC;
using Svelto.ServiceLayer;
using UnityEngine;

internal sealed class LevelUpPresenter : ComponentBase2, IGuiScreen, Svelto.Context.IWaitForFrameworkDestruction, Svelto.ES.Legacy.IComponent
{
    /// <summary>
    /// Last response from the server: its level selects which cubes become pages, and its haveData
    /// flag decides whether anything is shown.
    /// </summary>
    LevelUpResponse level_up_cosmetics_and_cpu_request_data;

    Mothership.LevelUpMothershipWidget levelUpMothershipWidget;

    GameObject loadingScreenGO;

    /// <summary>
    /// Pages for the widget, rebuilt on every successful response with data, and shown from the
    /// last entry back to index 0.
    /// </summary>
    List<PageEntry> levelUpCosmetics = new List<PageEntry>();

    /// <summary>
    /// Index of the page on screen; it is set to Count - 1 on open, so it is -1 when there are no
    /// pages.
    /// </summary>
    int pageNumber;

    /// <summary>
    /// False from OnWidgetShown until the last page closes; while it is true, back presses on a
    /// non-empty list only return false.
    /// </summary>
    bool firstPage = true;

    /// <summary>
    /// Set when the hide animation ends, so the next back press hides the widget and reports the
    /// screen as closable.
    /// </summary>
    bool hideCalled;

    bool finishedRequest;

    /// <summary>
    /// Set by the failure callback, so ShowLevelUp stays silent even though readiness is true.
    /// </summary>
    bool requestFailed;

    [Inject]
    public IServiceRequestFactory ServiceRequests { private get; set; }

    [Inject]
    public GuiScreenController GuiNavigator { private get; set; }

    [Inject]
    public IUnlockedItemsData UnlockedItems { private get; set; }

    [Inject]
    public Svelto.Factories.IGameObjectFactory GameObjectFactory { private get; set; }

    [Inject]
    public ICubeCatalog CubeCatalog { private get; set; }

    [Inject]
    public CubeInventoryService CubeInventory { private get; set; }

    [Inject]
    public ItemNameLookup ItemNames { private get; set; }

    [Inject]
    public InfoScreen Popups { private get; set; }

    [Inject]
    public LevelProgressService LevelProgress { private get; set; }

    [Inject]
    public ScreenEventSource ScreenEvents { private get; set; }

    public GuiScreens GetScreenType()
    {
        return GuiScreens.LevelUpScreen;
    }
    
    public TopBarStyle GetTopBarStyle()
    {
        return TopBarStyle.OffScreen;
    }
    
    public ShortCutMode GetShortCutMode()
    {
        return ShortCutMode.AnyKeyClear;
    }
    
    public bool IsDismissable()
    {
        return true;
    }

    public bool IsReady()
    {
        return finishedRequest;
    }

    void SetReady(bool value)
    {
        finishedRequest = value;
    }

    /// <summary>
    /// Undoes the subscriptions made in OnDependenciesInjected and the shortcut listener; with the
    /// widget set to null, IsWidgetActive reports false afterwards.
    /// </summary>
    public void OnFrameworkDestroyed()
    {
        levelUpMothershipWidget = null;
        UnlockedItems.OnNodesUnlocked -= OnNodesUnlocked;
        GuiNavigator.RemoveShortCutKeyListener(InputCalledOnShortcutKeyHandler);
        ScreenEvents.Unsubscribe(OnScreenEvent);
    }

    public void OnDependenciesInjected()
    {
        UnlockedItems.OnNodesUnlocked += OnNodesUnlocked;
        ScreenEvents.Subscribe(OnScreenEvent);
    }

    public void RequestLevelUpData()
    {
        // Readiness is cleared first, so a shortcut press during the request takes the
        // loading-screen path.
        SetReady(false);
        requestFailed = false;
        ILoadPlayerLevelUpRequest answer = ServiceRequests.Create<ILoadPlayerLevelUpRequest>();
        answer.SetAnswer(new Svelto.ServiceLayer.ServiceAnswer<LevelUpResponse>(delegate(LevelUpResponse response)
        {
            level_up_cosmetics_and_cpu_request_data = response;
            if (level_up_cosmetics_and_cpu_request_data.haveData)
            {
                List<TechTreeItem> cubes = CubeInventory.GetAllCubes();
                levelUpCosmetics = new List<PageEntry>();
                // Only cubes unlocked at exactly the response level become pages. Catalog data is
                // preferred, the name lookup is the fallback, and a cube known to neither is
                // skipped.
                for (int i = 0; i < cubes.Count; i++)
                {
                    TechTreeItem cube = cubes[i];
                    if (cube.levelUpLevel == level_up_cosmetics_and_cpu_request_data.level)
                    {
                        if (CubeCatalog.IsCubeValid(cube.cubeType))
                        {
                            CubeTypeData cubeTypeData = CubeCatalog.CubeTypeDataOf(cube.cubeType);
                            PageEntry item;
                            item.Sprite = cubeTypeData.spriteName;
                            item.Title = cubeTypeData.name;
                            levelUpCosmetics.Add(item);
                        }
                        else if (ItemNames.ContainsItem(cube.cubeType.ID))
                        {
                            ItemNames.GetItemDisplayNames(cube.cubeType.ID, out var cosmeticName, out var spriteName);
                            PageEntry item;
                            item.Sprite = spriteName;
                            item.Title = cosmeticName;
                            levelUpCosmetics.Add(item);
                        }
                    }
                }
                // Readiness waits for LevelProgress to finish registering the level and
                // experience, not just for the response to arrive.
                LevelProgress.RegisterLevelUp(level_up_cosmetics_and_cpu_request_data.level, level_up_cosmetics_and_cpu_request_data.experience, delegate
                {
                    SetReady(true);
                });
            }
            else
            {
                SetReady(true);
            }
        }, delegate(Svelto.ServiceLayer.ServiceBehaviour behaviour)
        {
            // Failure still sets readiness so a waiting task stops polling, while requestFailed
            // keeps the widget from showing.
            requestFailed = true;
            SetReady(true);
            ErrorWindow.ShowStandardErrorWindow(behaviour);
        }));
        answer.Execute();
    }

    public void ShowLevelUp()
    {
        // Shows nothing when the request failed or the player did not level up. Otherwise it fills
        // the widget and asks the navigator to show this screen.
        if (!requestFailed && level_up_cosmetics_and_cpu_request_data.haveData)
        {
            levelUpMothershipWidget.SetLevelNumber(level_up_cosmetics_and_cpu_request_data.level);
            levelUpMothershipWidget.SetCpuIncrement(level_up_cosmetics_and_cpu_request_data.cpu);
            GuiNavigator.RequestGuiInputChange(GuiScreens.LevelUpScreen, GuiInputType.Show);
        }
    }

    public ScreenResult ShowWidget()
    {
        // Opening starts at the last entry: with three pages the widget opens on index 2, and back
        // presses show 1, then 0, then close.
        pageNumber = levelUpCosmetics.Count - 1;
        if (levelUpCosmetics.Count > 0)
        {
            // OnWidgetShown runs after the widget appears and clears firstPage, so paging can
            // begin.
            levelUpMothershipWidget.Show(levelUpCosmetics[levelUpCosmetics.Count - 1].Sprite, levelUpCosmetics[levelUpCosmetics.Count - 1].Title, OnWidgetShown);
        }
        else
        {
            levelUpMothershipWidget.Show();
        }
        return ScreenResult.None;
    }

    /// <summary>
    /// Returns true when the navigator may close the screen: whenever the widget is inactive, or on
    /// the press after the hide animation has finished.
    /// </summary>
    public bool HandleBackPressed()
    {
        if (IsWidgetActive())
        {
            if (hideCalled)
            {
                levelUpMothershipWidget.Hide();
                hideCalled = false;
                return true;
            }
            if (levelUpCosmetics.Count == 0)
            {
                // With no pages, the first back press starts the hide animation straight away.
                levelUpMothershipWidget.PlayHideAimation(OnHideAnimationFinished);
            }
            else if (!firstPage)
            {
                if (pageNumber > 0)
                {
                    pageNumber--;
                    PageEntry levelUpCosmetic = levelUpCosmetics[pageNumber];
                    levelUpMothershipWidget.ShowNextPage(levelUpCosmetic.Sprite, levelUpCosmetic.Title);
                }
                else
                {
                    // At index 0 the last page is closed first, and the hide animation starts only
                    // from its callback, and only if the page index is still 0.
                    levelUpMothershipWidget.CloseLastPage(delegate
                    {
                        if (pageNumber == 0)
                        {
                            firstPage = true;
                            levelUpMothershipWidget.PlayHideAimation(OnHideAnimationFinished);
                        }
                    });
                }
            }
            // False keeps the screen open while it is paging or animating.
            return false;
        }
        return true;
    }

    public bool IsWidgetActive()
    {
        if (levelUpMothershipWidget == null)
        {
            return false;
        }
        return levelUpMothershipWidget.IsActive();
    }

    public void SetWidget(Mothership.LevelUpMothershipWidget widget)
    {
        levelUpMothershipWidget = widget;
    }

    void InputCalledOnShortcutKeyHandler()
    {
        // The listener removes itself, so each request cycle reacts to one key press;
        // OnScreenEvent and OnNodesUnlocked add it again.
        GuiNavigator.RemoveShortCutKeyListener(InputCalledOnShortcutKeyHandler);
        if (!IsReady())
        {
            // Keyboard input is blocked while waiting, so further presses cannot act before the
            // data is ready.
            GuiNavigator.SetShortCutMode(ShortCutMode.NoKeyboardInputAllowed);
            ShowLoadingScreen();
            TaskRunner.Instance.CreateTask().Start(WaitForLevelUpData());
        }
        else
        {
            ShowLevelUp();
        }
    }
    
    IEnumerator WaitForLevelUpData()
    {
        // Uses real time, so the 15 second limit holds even when game time is scaled or paused.
        float startTime = Time.realtimeSinceStartup;
        float elapsed = 0f;
        bool timedOut = false;
        while (!IsReady() && !timedOut)
        {
            elapsed = Time.realtimeSinceStartup - startTime;
            // Yields one frame per check. A reply after 3 seconds ends the loop at about that
            // point, while no reply by 15 seconds sets timedOut.
            if (elapsed < 15f)
            {
                yield return null;
            }
            else
            {
                timedOut = true;
            }
        }
        // The loading screen is removed on both outcomes before the shortcut mode is restored.
        DestroyLoadingScreen();
        if (!timedOut)
        {
            // Success restores this screen's any-key mode, while a timeout enables all shortcuts
            // and shows a connection-timeout popup instead.
            GuiNavigator.SetShortCutMode(GetShortCutMode());
            ShowLevelUp();
        }
        else
        {
            GuiNavigator.SetShortCutMode(ShortCutMode.AllShortCuts);
            ShowErrorPopup(ServerOperationCode.CONNECTION_TIMEOUT);
        }
    }

    void ShowErrorPopup(ServerOperationCode ec)
    {
        InfoScreen genericErrorService = Popups;
        string title = LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(ec);
        string body = LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(ec);
        string ok = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092));
        // The OK callback is empty, so dismissing the popup only closes it.
        genericErrorService.ShowError(new GenericErrorData(title, body, ok, delegate
        {
        }));
    }
    
    void DestroyLoadingScreen()
    {
        UnityEngine.Object.Destroy(loadingScreenGO);
        loadingScreenGO = null;
    }

    void ShowLoadingScreen()
    {
        // Builds the loading-screen object from the factory, renames it, activates it and sets its
        // localized label; DestroyLoadingScreen removes it again.
        loadingScreenGO = GameObjectFactory.Build(StringResolver.ResolveString(85320435));
        loadingScreenGO.name = StringResolver.ResolveString(85277371);
        loadingScreenGO.SetActive(value: true);
        loadingScreenGO.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85320378));
    }

    void OnScreenEvent()
    {
        // Both triggers arm the shortcut listener before starting the request, so the key press
        // that follows can show the result.
        GuiNavigator.AddShortCutKeyListener(InputCalledOnShortcutKeyHandler);
        RequestLevelUpData();
    }

    void OnNodesUnlocked(uint[] nodes)
    {
        GuiNavigator.AddShortCutKeyListener(InputCalledOnShortcutKeyHandler);
        RequestLevelUpData();
    }

    void OnWidgetShown()
    {
        // Marks paging as started before the widget opens its first page.
        firstPage = false;
        levelUpMothershipWidget.OpenFirstPage();
    }

    void OnHideAnimationFinished()
    {
        // hideCalled makes the next HandleBackPressed call hide the widget and return true.
        hideCalled = true;
        GuiNavigator.RequestGuiInputChange(GuiScreens.None, GuiInputType.Hide);
    }

    struct PageEntry
    {
        public string Sprite;

        public string Title;
    }

    /// <summary>
    /// The explicit IGuiScreen members forward to the public methods, so opening runs ShowWidget
    /// and closing runs HandleBackPressed.
    /// </summary>
    GuiScreens IGuiScreen.GetScreen() { return GetScreenType(); }
    ScreenResult IGuiScreen.Open() { return ShowWidget(); }
    bool IGuiScreen.Close() { return HandleBackPressed(); }
    bool IGuiScreen.IsOpen() { return IsWidgetActive(); }
}
