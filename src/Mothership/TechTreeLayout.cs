/*
 * Lays out tech tree items as a flat-topped hexagon grid inside a scrollable NGUI panel, and keeps
 * each item's button state in step with unlocks, player level and wallet balance. After injection,
 * three things are awaited in parallel: the tech tree data, the unlocked items and the first
 * player level event. Only then does BuildTree spread outward from the starting items, one node
 * per frame, and fill hexTechMap. ReviseState re-evaluates every built button and runs on level
 * changes, wallet changes and unlock refreshes. Wheel values and chained button signals drive a
 * three-step zoom, and RetrieveTechTreeItem maps a tap back to a grid cell.
 */
using UnityEngine;
using Svelto.ES.Legacy;
using System;
using Svelto.Tasks;
using System.Collections;
using System.Collections.Generic;
using Svelto.DataStructures;
using Svelto.IoC;
using Svelto.Factories;
using Svelto.SignalChain;

namespace Mothership
{   
    public sealed class TechTreeLayout : MonoBehaviour, ComponentBase2, IHandleMouseWheel, IInputComponent, IComponent, IChainListener
    {
        [Inject] internal ICubeCatalog CubeCatalog
        {
            private get { return _catalog; }
            set
            {
                _catalog = value;
            }
        }

        [Inject] internal CubeInventoryService TechTree
        {
            private get { return _techTreeDataService; }
            set
            {
                _techTreeDataService = value;
            }
        }

        [Inject] internal IUnlockedItemsData UnlockedItems
        {
            private get { return _unlockedItemsData; }
            set
            {
                _unlockedItemsData = value;
            }
        }

        [Inject] internal IGameObjectFactory GameObjectFactory
        {
            private get { return _gameObjectFactory; }
            set
            {
                _gameObjectFactory = value;
            }
        }

        [Inject] internal ItemNameLookup SpecialItems
        {
            private get
            {
                return _lootDataService;
            }
            set
            {
                _lootDataService = value;
            }
        }

        [Inject] internal IPlayerLevel PlayerLevel
        {
            private get
            {
                return _playerLevelData;
            }
            set
            {
                _playerLevelData = value;
            }
        }

        // What the player can afford to unlock follows the wallet.
        [Inject] internal IWallet Wallet { private get; set; }

        /// <summary>
        /// The same handler is registered for both level events, and OnDestroy removes both
        /// registrations. hexTechMap is created here, so a wallet event before the tree exists
        /// makes ReviseState walk an empty map.
        /// </summary>
        public void OnDependenciesInjected()
        {
            PlayerLevel.OnPlayerLevelChangedAfterLoading(OnPlayerLevelChanged);

            PlayerLevel.OnPlayerLevelChanged(OnPlayerLevelChanged);
            hexTechMap = new Dictionary<Int3, GameObject>();
            Wallet.AddWalletChangedListener((softCurrency, hardCurrency) => ReviseState());

            // The tree is built only after all three tasks finish: the two data loads and a wait
            // for the first player level event, which also seeds currentPlayerLevel.
            ParallelTaskCollection taskCollection = new ParallelTaskCollection();
            taskCollection.Add(TechTree.CreateLoadDataServiceRequest() as ITask);
            taskCollection.Add(UnlockedItems.CreateLoadDataServiceRequest() as ITask);
            taskCollection.Add(new PlayerLevelWaitTask(PlayerLevel, this));

            taskCollection.onComplete += PlayerProfileLoaded;

            TaskRunner.Instance.Run(taskCollection.GetEnumerator(), true);
        }

        /// <summary>
        /// Asks the unlocked-items data to reload. When that data calls back, RefreshMethod
        /// re-evaluates every button.
        /// </summary>
        internal void RefreshUnlockedItems()
        {
            UnlockedItems.Refresh(RefreshMethod);
        }

        /// <summary>
        /// Stores the level used by the level check in TryToEnableTechTreeCubenButton, then
        /// re-evaluates all buttons.
        /// </summary>
        private void OnPlayerLevelChanged(uint level)
        {
            currentPlayerLevel = level;
            ReviseState();
        }

        /// <summary>
        /// A positive wheel value zooms in one step and a negative one zooms out; zero does
        /// nothing.
        /// </summary>
        public void HandleWheel(float wheelValue)
        {
            if(wheelValue > 0)
            {
                ZoomInCube();
            }
            else if(wheelValue < 0)
            {
                ZoomOutCube();
            }
        }

        /// <summary>
        /// Handles two kinds of signal: zoom buttons, and a tech tree cube button. For a cube
        /// button, its own state and the state of every item it links to are re-evaluated. Other
        /// values are ignored. The hexTechMap indexer needs each linked item's coordinate to have a
        /// built cube hex.
        /// </summary>
        public void Listen(object value)
        {
            if (value is ButtonType)
            {
                ButtonType buttonType = (ButtonType)(int)value;
                switch (buttonType)
                {
                    case ButtonType.ZoomInHexTechMap:
                        ZoomInCube();
                        break;
                    case ButtonType.ZoomOutHexTechMap:
                        ZoomOutCube();
                        break;
                }
            }
            else if (value is TechTreeCubeButton)
            {
                TechTreeCubeButton techTreeCubeButton = value as TechTreeCubeButton;
                TechTreeItem data = TechTree.GetTechTreeDataForCubeType(techTreeCubeButton.type);
                TryToEnableTechTreeCubenButton(data, techTreeCubeButton.gameObject);
                foreach (TechTreeItem linkedData in data.linkedItems)
                {
                    TryToEnableTechTreeCubenButton(linkedData, hexTechMap[linkedData.hexCoordinate]);
                }
            }
        }

        private void OnDestroy()
        {
            PlayerLevel.UnregisterOnPlayerLevelChangedAfterLoading(OnPlayerLevelChanged);
            PlayerLevel.UnregisterOnPlayerLevelChanged(OnPlayerLevelChanged);
        }

        /// <summary>
        /// Derives grid metrics from the template sprites. Half the sprite width is the corner
        /// radius R, columns sit 1.5R apart and rows √3·R apart. With a width of 100, R = 50,
        /// columns are 75 apart and rows about 86.6 apart. The zoom index starts at the last entry
        /// (1.0), matching zoomScale's starting value.
        /// </summary>
        private void Awake()
        {
            viewPort = panel.GetComponent<UIPanel>();
            hexLargRadius = hexagonRadiusSprite.width * 0.5f;
            hexWidth = 1.5f * hexLargRadius;
            hexHeight = HEIGHT_FACTOR * hexLargRadius;
            zoomScaleIndex = ZOOM_SCALE_FACTOR.Length - 1;
            hexSensibleArea = hexagonSensibleAreaSprite.width * 0.5f;
        }

        private void OnDisable()
        {
            currentUIFps = ORIGINAL_UI_FPS;

            if (loadingScreen)
            {
                loadingScreen.SetActive(false);
            }
        }

        private void Start()
        {
            // The widget is only a template for BuildCubes, which activates each clone it makes.
            cubeWidget.SetActive(false);
        }

        /// <summary>
        /// Before the tree is built, this shows a loading screen that is created once and reused;
        /// BuildTree hides it when it finishes. After that, it only refreshes the scroll view.
        /// </summary>
        public void ShowTechTree()
        {
            currentUIFps = ZOOM_UI_FPS;

            if (!treeBuilt)
            {
                if (loadingScreen == null)
                {
                    loadingScreen = GameObjectFactory.Build(StringResolver.ResolveString(85315268));
                    loadingScreen.name = "TechTreeLoading";
                    loadingScreen.GetComponent<GenericLoadingScreen>().text = LocalizedStringTable<LocalizationTable>.GetInstance().Localize("loading_tech_tree");
                }
                loadingScreen.SetActive(true);
            }
            else
            {
                ReviseTechTreePosition();
            }
        }

        /// <summary>
        /// Hit-tests a tap against the grid and returns the cube button under it. It returns false
        /// if the point is outside the panel, on a cell with no cube, or in the gap around a
        /// hexagon.
        /// </summary>
        public bool RetrieveTechTreeItem(Vector3 localTapPosition, out TechTreeCubeButton cube)
        {
            cube = null;
            Vector3[] viewCorners = viewPort.worldCorners;

            //gets the line and coll from the touch position.
            Vector3 localCurrentPosition = transform.InverseTransformPoint(localTapPosition);
            // The bounds check compares the unconverted argument with the panel's world corners,
            // taking corners 0 and 2 as minimum and maximum.
            if (localTapPosition.x < viewCorners[0].x || localTapPosition.x > viewCorners[2].x ||
                localTapPosition.y < viewCorners[0].y || localTapPosition.y > viewCorners[2].y)
                return false;

            localCurrentPosition -= contentPanel.transform.localPosition;
            // First guess of the column. The cast truncates toward zero, so negative x has an
            // extra R·zoom subtracted to reach the lower column. With R = 50 and zoom 1, x = 100
            // gives (100 + 25) / 75 → column 1, and x = -30 gives (-30 - 50) / 75 → column -1.
            float cellWidth = 1.5f * hexLargRadius * zoomScale;
            float cellHeight = hexHeight * zoomScale;

            int scrollPositionCol = 0;
            if (localCurrentPosition.x < 0)
                scrollPositionCol = (int)((localCurrentPosition.x - 1.0f * hexLargRadius * zoomScale) / cellWidth);
            else
                scrollPositionCol = (int)((localCurrentPosition.x + 0.5f * hexLargRadius * zoomScale) / cellWidth);


            // Rows count downward while y grows upward, and odd columns sit half a row higher (see
            // GetScrollPosition). So the offset is half a row, flipped for negative y and raised
            // another half row for odd columns.
            float rowOffset = -cellHeight * 0.5f;
            if (localCurrentPosition.y < 0)
                rowOffset = cellHeight * 0.5f;
            if ((scrollPositionCol & 1) != 0)
                rowOffset += cellHeight * 0.5f;

            int scrollPositionRow = -(int)((localCurrentPosition.y - rowOffset) / cellHeight);

            // The guess can miss near the slanted edges, which reach into the next column. dist is
            // the offset from the guessed cell's centre at the current zoom.
            Vector3 dist = localCurrentPosition - GetScrollPosition(new Int3(scrollPositionCol, scrollPositionRow, 0)) * zoomScale;

            // The point lies below the lower-right edge, the line of slope √3 through (R, 0), so
            // it moves to the lower-right neighbour. That neighbour is one row down only for even
            // columns, matching GetAdjacentNodes.
            if (dist.y < dist.x * HEIGHT_FACTOR - HEIGHT_FACTOR * hexLargRadius * zoomScale)
            {
                if ((scrollPositionCol & 1) == 0)
                    scrollPositionRow++;

                scrollPositionCol++;

            }
            
            // The point lies above the upper-right edge, so it moves to the upper-right neighbour,
            // which is one row up only for odd columns. The parity test reads the column as left
            // by the previous check.
            if(dist.y > -dist.x * HEIGHT_FACTOR + HEIGHT_FACTOR * hexLargRadius * zoomScale)
            {
                if ((scrollPositionCol & 1) != 0)
                    scrollPositionRow--;

                scrollPositionCol++;
            }

            GameObject cubeGo = null;
            // hexTechMap holds only cube hexes, so starting and dead hexes are never returned.
            if (hexTechMap.TryGetValue(new Int3(scrollPositionCol, scrollPositionRow, 0), out cubeGo))
            {
                // Only a hit inside the smaller sensible hexagon counts. The point must lie
                // between its flat top and bottom at ±√3·s/2 and inside all four slanted edges,
                // where s is the sensible sprite's half-width at the current zoom.
                float sensibleSide = hexSensibleArea * zoomScale;
                float sensibleHeight = HEIGHT_FACTOR * hexSensibleArea * zoomScale;
                dist = localCurrentPosition - GetScrollPosition(new Int3(scrollPositionCol, scrollPositionRow, 0)) * zoomScale;
                if (dist.y <= sensibleHeight * 0.5f && dist.y >= -sensibleHeight * 0.5f && dist.y >= dist.x * HEIGHT_FACTOR - HEIGHT_FACTOR * sensibleSide &&
                    dist.y >= -dist.x * HEIGHT_FACTOR - HEIGHT_FACTOR * sensibleSide &&
                    dist.y <= -dist.x * HEIGHT_FACTOR + HEIGHT_FACTOR * sensibleSide &&
                    dist.y <= dist.x * HEIGHT_FACTOR + HEIGHT_FACTOR * sensibleSide)
                {
                    cube = cubeGo.GetComponent<TechTreeCubeButton>();
                }
            }

            return cube != null;
        }

        /// <summary>
        /// Re-evaluates every built cube button against its tech tree data.
        /// </summary>
        private void ReviseState()
        {
            var enumerator = hexTechMap.GetEnumerator();
            while (enumerator.MoveNext())
            {
                GameObject techCube = enumerator.Current.Value;
                TechTreeCubeButton cube = techCube.GetComponent<TechTreeCubeButton>();
                TechTreeItem data = TechTree.GetTechTreeDataForCubeType(cube.type);
                TryToEnableTechTreeCubenButton(data, techCube);
            }
        }

        /// <summary>
        /// Runs when all three loading tasks have completed. The build runs as its own task, so it
        /// can yield between nodes.
        /// </summary>
        private void PlayerProfileLoaded()
        {
            TaskRunner.Instance.Run(BuildTree(), true);
        }

        /// <summary>
        /// Breadth-first walk outward from the starting items. placementMap records every
        /// coordinate already queued, so no item is queued twice. Starting items are queued first
        /// and also get a decoration hex at their coordinate, besides the cube built for them
        /// later.
        /// </summary>
        private IEnumerator BuildTree()
        {
            List<TechTreeItem> possibleBaseCubesToPlace = new List<TechTreeItem>(TechTree.GetPotentialStartingData());

            //build the skeleton for the traversal.
            Dictionary<Int3, TechTreeItem> placementMap = new Dictionary<Int3, TechTreeItem>();
            for (int i = 0; i < possibleBaseCubesToPlace.Count; i++)
            {
                placementMap.Add(possibleBaseCubesToPlace[i].hexCoordinate, possibleBaseCubesToPlace[i]);
            }

            //nodes are searched in FIFO order.
            List<TechTreeItem> skeletonToSearch = new List<TechTreeItem>();

            foreach (TechTreeItem data in possibleBaseCubesToPlace)
            {
                GameObject decoration = BuildStartingHex(data.hexCoordinate);
                skeletonToSearch.Add(data);
            }

            while (skeletonToSearch.Count != 0)
            {
                //take head from queue.
                TechTreeItem currentPosition = skeletonToSearch[0];
                skeletonToSearch.RemoveAt(0);
                //create cube from the current treeData item

                GameObject cubeObject = BuildHex(currentPosition);
                // BuildHex returns null for an id that is neither a catalog cube nor a special
                // item. Such a node gets no hex and stays out of hexTechMap.
                if (cubeObject != null)
                    hexTechMap[currentPosition.hexCoordinate] = cubeObject;

                // An item with no locks is a leaf, so its neighbours are not explored from it.
                if (currentPosition.locksCount == 0)
                    continue;

                // This is the shared static buffer; it is read in full here before the next call
                // overwrites it.
                FasterList<Int3> adjacentNodes = GetAdjacentNodes(currentPosition.hexCoordinate);

                //search for adjacent cells to be traversed for the cube.
                for (int i = 0; i < adjacentNodes.Count; i++)
                {
                    // For each unqueued neighbour: if the current item lies on one of the six
                    // cells around (0, 0), the neighbour's data is looked up and queued when it
                    // exists. Otherwise a dead hex is built there.
                    if (placementMap.ContainsKey(adjacentNodes[i]) == false)
                    {
                        if (IsAdjacent(currentPosition))
                        {
                            TechTreeItem nodeToBeAdded = TechTree.GetTechTreeDataForCoordinate(adjacentNodes[i]);
                            if (nodeToBeAdded != null)
                            {
                                placementMap.Add(adjacentNodes[i], nodeToBeAdded);
                                skeletonToSearch.Add(nodeToBeAdded);
                            }
                        }
                        else
                        {
                            //create dead node!                        
                            BuildDeadHex(new Int3(adjacentNodes[i].x, adjacentNodes[i].y, adjacentNodes[i].z));
                        }
                    }
                }

                // Yields once per processed node, so the build spreads across frames.
                yield return null;
            }
            // After the walk, all button states are set in one pass and the scroll view is
            // refreshed. Setting treeBuilt then turns on zooming.
            ReviseState();
            ReviseTechTreePosition();
            treeBuilt = true;

            if (loadingScreen)
            {
                loadingScreen.SetActive(false);
            }
        }

        // Gets the 6 neighbours of a hexagon coordinate
        private FasterList<Int3> GetAdjacentNodes(Int3 coordinate)
        {
            // adjacentList is static and reused, so the returned list is overwritten by the next
            // call from any instance.
            adjacentList.Clear();

            adjacentList.Add(new Int3(coordinate.x, coordinate.y - 1, coordinate.z));
            adjacentList.Add(new Int3(coordinate.x, coordinate.y + 1, coordinate.z));

            // Odd columns sit half a row higher. So an even column's side neighbours are at rows y
            // and y + 1, and an odd column's at y - 1 and y. x & 1 is also 1 for negative odd x,
            // so column -1 counts as odd.
            if ((coordinate.x & 1) == 0)
            {
                adjacentList.Add(new Int3(coordinate.x - 1, coordinate.y, coordinate.z));
                adjacentList.Add(new Int3(coordinate.x + 1, coordinate.y, coordinate.z));
                adjacentList.Add(new Int3(coordinate.x - 1, coordinate.y + 1, coordinate.z));
                adjacentList.Add(new Int3(coordinate.x + 1, coordinate.y + 1, coordinate.z));
            }
            else
            {
                adjacentList.Add(new Int3(coordinate.x - 1, coordinate.y - 1, coordinate.z));
                adjacentList.Add(new Int3(coordinate.x + 1, coordinate.y - 1, coordinate.z));
                adjacentList.Add(new Int3(coordinate.x - 1, coordinate.y, coordinate.z));
                adjacentList.Add(new Int3(coordinate.x + 1, coordinate.y, coordinate.z));
            }

            return adjacentList;
        }

        private void ZoomInCube()
        {
            // Does nothing until the tree is built. The index steps up and clamps at the last
            // entry: from 1 (0.70) it goes to 2 (1.0). At 2 it stays, so ZoomCube gets the current
            // scale and nothing moves.
            if (treeBuilt == false)
                return;

            zoomScaleIndex++;
            if (zoomScaleIndex >= ZOOM_SCALE_FACTOR.Length)
            {
                zoomScaleIndex = ZOOM_SCALE_FACTOR.Length - 1;
            }

            ZoomCube(ZOOM_SCALE_FACTOR[zoomScaleIndex]);
        }

        private void ZoomOutCube()
        {
            // Mirror of ZoomInCube, clamping at index 0 (0.5).
            if (treeBuilt == false)
                return;

            zoomScaleIndex--;
            if (zoomScaleIndex < 0)
            {
                zoomScaleIndex = 0;
            }

            ZoomCube(ZOOM_SCALE_FACTOR[zoomScaleIndex]);
        }

        private void ZoomCubeDelta(float value)
        {
            ZoomCube(zoomScale + value);
        }

        /// <summary>
        /// Rescales every child of this transform about the panel centre by newScale / zoomScale.
        /// Positions are taken relative to the centre, multiplied and shifted back, and local
        /// scales are multiplied. Going from 1.0 to 0.7, a hex 100 units right of centre ends 70
        /// units right at 0.7 of its size. A scale at or below float.Epsilon skips the resize, but
        /// the scroll view is refreshed either way.
        /// </summary>
        private void ZoomCube(float newScale)
        {
            if (newScale > float.Epsilon)
            {
                //save old scale.
                float oldScale = zoomScale;
                zoomScale = newScale;
                float scaleFactor = zoomScale / oldScale;

                //get center of screen
                Vector3[] viewCorners = viewPort.worldCorners;
                Vector3 screenCenter = Vector3.Lerp(viewCorners[0], viewCorners[2], 0.5f);
                Vector3 localMiddle = transform.InverseTransformPoint(screenCenter);

                for (int i = 0; i < transform.childCount; i++)
                {
                    Transform tr = transform.GetChild(i);

                    //get position realtive to viewport center.
                    Vector3 lPos = tr.localPosition - localMiddle;

                    //scale the new position.
                    lPos *= scaleFactor;

                    //move scaled position back to its original space.
                    lPos += localMiddle;

                    tr.localPosition = lPos;
                    tr.localScale *= scaleFactor;
                }
            }

            ReviseTechTreePosition();
        }

        /// <summary>
        /// Maps a grid coordinate to an unzoomed local position: x = col · 1.5R, y = -row · √3R,
        /// plus half a row for odd columns. With R = 50, (3, 2) gives (225, -129.9).
        /// </summary>
        private Vector3 GetScrollPosition(Int3 coordinate)
        {
            float x = coordinate.x * hexWidth;
            float y = -coordinate.y * hexHeight + ((coordinate.x & 1) * hexHeight * 0.5f);
            return new Vector3(x, y, 0);
        }

        /// <summary>
        /// True when the item's coordinate is one of the six neighbours of (0, 0) as
        /// GetAdjacentNodes lists them: (0, ±1), (±1, 0) and (±1, 1).
        /// </summary>
        private bool IsAdjacent(TechTreeItem data)
        {
            Int3 coord = data.hexCoordinate;
            bool atLargeDif = coord.x == 0 && Mathf.Abs(coord.y) == 1;
            return atLargeDif || Mathf.Abs(coord.x) == 1 && (coord.y == 0 || coord.y == 1);
        }

        //a node is unlocked when any of its linked cubes or special items is unlocked
        private bool IsTechTreeNodeUnlocked(TechTreeItem data)
        {
            // An item with no linked items returns false, which is why
            // TryToEnableTechTreeCubenButton tests for an empty list separately.
            foreach (TechTreeItem preReq in data.linkedItems)
            {
                if (IsItemUnlocked(preReq.cubeID))
                    return true;
            }

            return false;
        }

        private bool IsItemUnlocked(CubeTypeID type)
        {
            // Checks the id as a catalog cube first, then as a special item. An id that is neither
            // is never unlocked.
            if (CubeCatalog.IsCubeValid(type) && UnlockedItems.IsCubeUnlocked(type))
                return true;
            else if (SpecialItems.ContainsItem(type.ID) && UnlockedItems.IsSpecialItemUnlocked(type.ID))
                return true;

            return false;
        }

        private void ReviseTechTreePosition()
        {
            UIScrollView scrollView = GetComponent<UIScrollView>();
            scrollView.UpdatePosition();
            scrollView.UpdateScrollbars();
        }

        /// <summary>
        /// Start and dead hexes are placed like cubes but never enter hexTechMap, so they are
        /// neither hit-tested nor re-evaluated.
        /// </summary>
        private GameObject BuildStartingHex(Int3 coordinate)
        {
            GameObject hex = GameObjectFactory.Build(startHexTemplate);
            hex.name = "Origin_Of_Tech_Web";
            hex.SetActive(true);
            GameObjectDressing(coordinate, hex);

            return hex;
        }

        private void BuildDeadHex(Int3 coordinate)
        {
            GameObject hex = GameObjectFactory.Build(deadHexTemplate);
            hex.name = "Dead_Hexagon";
            hex.SetActive(true);
            GameObjectDressing(coordinate, hex);
        }

        private GameObject BuildHex(TechTreeItem item)
        {
            // Chooses the display name and sprite: catalog cubes use their type data, and special
            // items use their lookup entry.
            if (CubeCatalog.IsCubeValid(item.cubeID))
            {
                CubeTypeData cubeData = CubeCatalog.CubeTypeDataOf(item.cubeID);
                return BuildCubes(item, cubeData.name, cubeData.spriteName);
            }
            else if (SpecialItems.ContainsItem(item.cubeID.ID))
            {
                string name, sprite;
                SpecialItems.GetItemDisplayNames(item.cubeID.ID, out name, out sprite);
                return BuildCubes(item, name, sprite);
            }
            //data is not correct!
            return null;
        }

        private GameObject BuildCubes(TechTreeItem item, string widgetName, string spriteName)
        {
            // Clones the cube template, places it and fills the button from the item; the label
            // shows the item's unlocks value.
            GameObject hex = GameObjectFactory.Build(cubeWidget);
            hex.name = widgetName;
            hex.SetActive(true);

            GameObjectDressing(item.hexCoordinate, hex);

            TechTreeCubeButton cube = hex.GetComponent<TechTreeCubeButton>();
            if (cube != null)
            {
                cube.type = item.cubeID;
                cube.cubeName = widgetName;
                cube.cubeSpriteName = spriteName;
                cube.buttonLabelText = item.unlocks.ToString();
                cube.techPointsTier = RpStore.GetTierLocalizedName(item.tier);
                cube.playerLevelRequired = item.playerLevel;
            }

            return hex;
        }

        private void GameObjectDressing(Int3 dressingCoordinate, GameObject hex)
        {
            // Parents the hex under this transform at its unzoomed grid position, with unit scale.
            Vector3 hexPosition = GetScrollPosition(dressingCoordinate);
            hex.transform.parent = transform;
            hex.transform.localScale = Vector3.one;
            hex.transform.localPosition = hexPosition;
        }

        private void TryToEnableTechTreeCubenButton(TechTreeItem itemData, GameObject techTreeCubeButton)
        {
            // The checks run in order and the first match wins: unlocked, then below the item's
            // player level, then unlockable, else locked. At level 5, an item needing level 8 is
            // level-locked whatever the wallet holds. A link-less item costing 200 with 150 soft
            // currency is locked.
            TechTreeCubeButton button = techTreeCubeButton.GetComponent<TechTreeCubeButton>();
            if (IsItemUnlocked(itemData.cubeID))
            {
                button.SetStateUnlocked();
            }
            else if (currentPlayerLevel < itemData.playerLevel)
            {
                button.SetStatePlayerLevelLocked();
            }
            // a node the tree reaches (it needs no other node, or one it needs is unlocked) and
            // whose price the RP pays can be unlocked
            else if ((itemData.linkedItems.Count == 0 || IsTechTreeNodeUnlocked(itemData)) && Wallet.GetCurrentBalance().softCurrency >= itemData.unlocks)
            {
                button.SetStateUnlockable();
            }
            else
            {
                button.SetStateLocked();
            }
        }

        private void RefreshMethod()
        {
            ReviseState();
        }

        /// <summary>
        /// Task that finishes on the first OnPlayerLevelChanged event after it is built. Execute
        /// does nothing. The handler stores the level in the layout, unregisters itself, drops both
        /// references, marks the task done and invokes the completion callbacks with true.
        /// </summary>
        private sealed class PlayerLevelWaitTask : IAbstractTask, ITask
        {
            private IPlayerLevel _playerLevelData;
            private TechTreeLayout _techTreeLayout;

            bool _isDone;

            event System.Action<bool> _onComplete;

            public PlayerLevelWaitTask(IPlayerLevel data, TechTreeLayout layout)
            {
                _playerLevelData = data;
                _techTreeLayout = layout;
                _playerLevelData.OnPlayerLevelChanged(NecessaryTaskComplete);
            }

            public bool isDone
            {
                get
                {
                    return _isDone;
                }
            }

            public float progress
            {
                get
                {
                    return isDone ? 1f : 0f;
                }
            }

            public void Execute()
            {
                //completion is driven by the player level event only.
            }

            public IAbstractTask OnComplete(Action<bool> onComplete)
            {
                _onComplete += onComplete;

                return this;
            }

            private void NecessaryTaskComplete(uint level)
            {
                _techTreeLayout.currentPlayerLevel = level;
                _playerLevelData.UnregisterOnPlayerLevelChanged(NecessaryTaskComplete);
                _playerLevelData = null;
                _techTreeLayout = null;

                _isDone = true;

                if (_onComplete != null)
                    _onComplete(true);
            }
        }

        private const float HEIGHT_FACTOR = 1.7320508f;//Mathf.Sqrt(3.0f);

        public UnityEngine.GameObject cubeWidget;
        public UnityEngine.GameObject panel;
        public UnityEngine.GameObject deadHexTemplate;
        public UnityEngine.GameObject startHexTemplate;
        public UISprite hexagonRadiusSprite;
        public UISprite hexagonSensibleAreaSprite;

        UIPanel viewPort;
        /// <summary>
        /// Ordered from smallest to largest, so zooming in raises the index.
        /// </summary>
        readonly float[] ZOOM_SCALE_FACTOR = new float[] { 0.5f, 0.70f, 1f };
        float zoomScale = 1f;

        /// <summary>
        /// Replaced in Awake by the last index.
        /// </summary>
        int zoomScaleIndex = -1;

        /// <summary>
        /// Set in Awake from the template sprites: corner radius, column spacing, row spacing and
        /// sensible-area half-width, all unzoomed.
        /// </summary>
        float hexLargRadius, hexWidth, hexHeight, hexSensibleArea;

        GameObject contentPanel;

        GameObject loadingScreen;

        /// <summary>
        /// Holds only cube hexes from BuildTree, keyed by grid coordinate.
        /// </summary>
        Dictionary<Int3, GameObject> hexTechMap;

        /// <summary>
        /// Gates zooming and tells ShowTechTree whether to show the loading screen.
        /// </summary>
        bool treeBuilt = false;

        /// <summary>
        /// Stays 0 until the first level event reaches the wait task or OnPlayerLevelChanged.
        /// </summary>
        uint currentPlayerLevel = 0;

        #region Dependency Inject Members
        ICubeCatalog _catalog;
        CubeInventoryService _techTreeDataService;
        IUnlockedItemsData _unlockedItemsData;
        IGameObjectFactory _gameObjectFactory;
        ItemNameLookup _lootDataService;
        IPlayerLevel _playerLevelData;
        #endregion

        private static FasterList<Int3> adjacentList = new FasterList<Int3>();

        float currentUIFps = ORIGINAL_UI_FPS;
        const float ORIGINAL_UI_FPS = 0.015f;
        const float ZOOM_UI_FPS = 0.065f;
    }
}
