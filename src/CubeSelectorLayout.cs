/*
 * Builds the build screen's grid of part widgets for the selected category, cloning an inactive
 * template widget under a panel once for each active, unlocked part. FillLayout clears the old
 * clones, works out columns and spacing from the screen width and places each widget; a coroutine
 * then sizes the scrollable panel a frame later. Category signals store the new category and
 * refill the grid. Update also refills whenever the screen size differs from the size recorded at
 * the end of the last fill.
 */
using System;
using UnityEngine;
using System.Collections;
using Svelto.IoC;
using Svelto.Factories;
using Svelto.SignalChain;
using Svelto.Command;


public sealed class CubeSelectorLayout : MonoBehaviour, IChainListener
{
    public GameObject cubeWidget;
    public GameObject panel;
    public UISlider slider;
    public UIToggleButtonGroup toggleButtonGroup;
    public Vector2 cubeWidgetSize;
    public float rightBorder;
    public float leftBorder;
    public float spacing;
    public Vector3 spriteScale;

    private Vector2 _screenSize;
    private UISliderPanelMover _panelMover;
    private UIPanel _panel;
    private UICubeCategoryButton[] _cubeCategories;

    [Inject]
    internal ICubeCatalog CubeCatalog
    {
        private get { return _manualCatalog; }
        set { _manualCatalog = value; }
    }
    private ICubeCatalog _manualCatalog;

    [Inject]
    internal ICubeInventory Inventory
    {
        private get { return _manualInventory; }
        set { _manualInventory = value; }
    }
    private ICubeInventory _manualInventory;

    [Inject]
    internal IGameObjectFactory GameObjectFactory
    {
        private get { return _manualGameObjectFactory; }
        set { _manualGameObjectFactory = value; }
    }
    private IGameObjectFactory _manualGameObjectFactory;

    [Inject]
    internal IMonoBehaviourFactory MonoBehaviourFactory
    {
        private get { return _manualMonoBehaviourFactory; }
        set { _manualMonoBehaviourFactory = value; }
    }
    private IMonoBehaviourFactory _manualMonoBehaviourFactory;

    [Inject]
    internal ICubeCategorySelection CategoryState
    {
        private get { return _manualCategoryState; }
        set { _manualCategoryState = value; }
    }
    private ICubeCategorySelection _manualCategoryState;

    public void Listen( object value )
    {
        if ( value is CubeCategory )
        {
            // Stored in the shared selection before refilling, because FillLayout filters parts by
            // CategoryState.Category.
            CategoryState.Category = ( CubeCategory ) Convert.ToInt32( value );
            FillLayout();
        }
    }

    void Start()
    {
        cubeWidget.SetActive( false );//we clone this object to create the selectedor status display
        _panelMover = panel.GetComponent<UISliderPanelMover>();
        _panel = panel.GetComponent<UIPanel>();
    } 

    public void ShowCubeSelector()
    {
        FillLayout();
        SetCurrentCubeButton();
    }

    void FillLayout()
    {
        ClearContents();
        // Example: width 1000, borders of 100 each, widget width 150 and spacing 20 give col =
        // floor(800 / 170) = 4. Then hSpacing = (800 - 600) / 5 = 40 and centerOffset = (800 - 4 *
        // 190) / 2 = 20, so the columns sit at x = 20, 210, 400 and 590.
        int col = GetNumerOfCols();
        int row = 0;
        // Starts at -1 so the first matching part lands in column 0 of row 0.
        int nextCol = -1;
        // calculate the horizontal spacing to make the cubes evenly distributed on the horizontal axis
        float hSpacing = Screen.width - leftBorder - rightBorder - col * cubeWidgetSize.x;
        hSpacing = hSpacing / ( col + 1 );

        // calculate the center offset
        float centerOffset = Screen.width - leftBorder - rightBorder - col * ( cubeWidgetSize.x + hSpacing );
        centerOffset = centerOffset / 2;


        foreach ( var kvp in CubeCatalog.cubeKeys )
        {
            if ( CubeCatalog.CubeTypeDataOf(kvp).active
                 && Inventory.IsUnlocked( kvp )
                 && CubeCatalog.CubeTypeDataOf(kvp).cubeData.category == CategoryState.Category )
            {
                nextCol++;
                // Wrapping moves to the next row down. Rows are negative, so y steps downward by
                // the widget height plus hSpacing. If no column fits, col is 0 and every widget
                // starts its own row.
                if ( nextCol == col )
                {
                    nextCol = 0;
                    row--;
                }
                Vector2 offSet = new Vector2( ( nextCol ) * ( cubeWidgetSize.x + hSpacing ) + centerOffset, row * ( cubeWidgetSize.y + hSpacing ) );
                InstantiateCubeWidget( offSet, kvp );
            }
        }
        // Passes the last row index, which is zero or negative.
        TaskRunner.Instance.Run( AdjustClippingRect( row, hSpacing ), true );
        _screenSize.x = Screen.width;
        _screenSize.y = Screen.height;
    }

    IEnumerator AdjustClippingRect( int row, float spacing )
    {
        // Waits one frame, after which the Destroy calls from ClearContents have taken effect,
        // before reading the clip region.
        yield return null;
        // Example: last row -3, widget height 150 and spacing 40 give 570. With a clip height (w)
        // of 400, adding the widget height and subtracting the clip height makes it 570 + 150 -
        // 400 = 320.
        float panelHeight = Mathf.Abs( row ) * ( cubeWidgetSize.y + spacing );
        if ( panelHeight > _panel.finalClipRegion.w )
        {
            panelHeight += ( cubeWidgetSize.y - _panel.finalClipRegion.w );
        }
        _panelMover.panelSize.y = panelHeight;
        slider.ForceUpdate();
    }

    int GetNumerOfCols()
    {
        float width = Screen.width - leftBorder - rightBorder;
        // Uses the inspector spacing, not the computed hSpacing, to decide how many widgets fit.
        int col = ( int ) Mathf.Floor( width / ( cubeWidgetSize.x + spacing ) );
        return col;
    }

    void InstantiateCubeWidget( Vector2 position, CubeTypeID cubeType )
    {
        CubeTypeData selectedCubeMetaData = CubeCatalog.CubeTypeDataOf(cubeType);

        Vector3 pos = new Vector3( position.x, position.y, 0 );
        var buttonRoot = GameObjectFactory.Build( cubeWidget );
        buttonRoot.transform.parent = panel.transform;
        buttonRoot.transform.localScale = Vector3.one;
        buttonRoot.transform.localPosition = pos;
        buttonRoot.name = selectedCubeMetaData.name;
        buttonRoot.SetActive( true );

        var cubeButton = buttonRoot.GetComponent<SelectorCubeButton>();

        if ( cubeButton != null )
        {
            cubeButton.type = cubeType;
            cubeButton.nameLabel.text = selectedCubeMetaData.name;

            uint ownedInt = 0;

            // A part that is not unlocked shows a count of 0.
            if ( Inventory.IsUnlocked( cubeType ) )
            {
                ownedInt = Inventory.GetCubeCount( cubeType );
            }

            cubeButton.numberOwnesLabel.text = ownedInt.ToString();

            string spriteName = selectedCubeMetaData.cubeData.localiseSprite ? Localization.Get( selectedCubeMetaData.spriteName ) : selectedCubeMetaData.spriteName;
            cubeButton.cubeSprite.spriteName = spriteName;
            // spriteScale is applied after MakePixelPerfect, so it multiplies the sprite's
            // pixel-perfect scale in x and y.
            cubeButton.cubeSprite.MakePixelPerfect();
            Vector3 scale = cubeButton.cubeSprite.transform.localScale;
            scale.x *= spriteScale.x;
            scale.y *= spriteScale.y;
            cubeButton.cubeSprite.transform.localScale = scale;
            
            // The command component is added to the button's buttonRoot through the factory and is
            // then told which part type it selects.
            var setCurrentCubeCommand = MonoBehaviourFactory.Build<SetCurrentCubeTypeCommand>( () =>
                                                                                           cubeButton.buttonRoot.AddComponent<SetCurrentCubeTypeCommand>() );
            setCurrentCubeCommand.cube = cubeType;
        }
    }

    void ClearContents()
    {
        foreach ( Transform child in panel.transform )
        {
            // The template is kept because every widget is cloned from it. Destroying children
            // inside the loop works because Destroy takes effect at the end of the frame.
            if ( child.gameObject != cubeWidget )
            {
                Destroy( child.gameObject );
            }
        }
    }

    void SetCurrentCubeButton()
    {
        if ( _cubeCategories == null )
        {
            _cubeCategories = toggleButtonGroup.GetComponentsInChildren<UICubeCategoryButton>();
        }
        for ( int i = 0; i < _cubeCategories.Length; i++ )
        {
            // Only the first button that matches the stored category is clicked.
            if ( _cubeCategories[i].cubeCategory == CategoryState.Category )
            {
                var toggleBtn = _cubeCategories[i].GetComponent<UIToggleButtonBroadcaster>();
                toggleBtn.OnClick();
                break;
            }
        }
    }

    void Update()
    {
        //in case the user changes the size of the browser, we refill the layout to rearrange the cows
        if ( _screenSize.x != Screen.width || _screenSize.y != Screen.height )
        {
            FillLayout();
        }
    }
}
