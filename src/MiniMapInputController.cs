/*
 * The input of the minimap: each press of the show-map control switches between the full map and
 * the small one, through the map mode (which also changes the controls the input mapper reads)
 * and on the minimap view, where pings may be placed while the full map is shown. Whenever the
 * cursor locks (as when the lobby closes) the map mode is told again which map is shown, for the
 * input mapper leaves its controls to the map panel while the cursor is locked.
 */
using System;
using Svelto.ES.Legacy;
using Svelto.Ticker;

internal sealed class MiniMapInputController : IEngine, ITickable
{
    MapModeController _mapMode;
    MinimapView _view;
    bool _mapShown;
    bool _showMapHeld;

    [Svelto.IoC.Inject]
    public ICursorMode CursorMode
    {
        set { value.OnSwitch += OnCursorModeSwitched; }
    }

    public Type[] AcceptedComponents()
    {
        return new Type[] { typeof(IInputListener), typeof(MapModeController), typeof(MinimapView) };
    }

    public void Add(IComponent component)
    {
        if (component is IInputListener)
        {
            (component as IInputListener).AddCharacterInputHandler(OnInput);
        }
        else if (component is MapModeController)
        {
            _mapMode = component as MapModeController;
        }
        else if (component is MinimapView)
        {
            _view = component as MinimapView;
        }
    }

    public void Remove(IComponent component)
    {
        if (component is IInputListener)
        {
            (component as IInputListener).RemoveCharacterInputHandler(OnInput);
        }
        else if (component == _mapMode)
        {
            _mapMode = null;
        }
        else if (component == _view)
        {
            _view = null;
        }
    }

    public void Tick(float deltaSec)
    {
    }

    void OnCursorModeSwitched(Mode mode)
    {
        if (mode == Mode.Lock && _mapMode != null)
        {
            _mapMode.SwitchMode(_mapShown ? MMode.ShowMap : MMode.HideMap);
        }
    }

    void OnInput(InputCharacterData input)
    {
        bool held = input[CharacterInputAxis.SHOW_MAP] > 0f;
        if (held && !_showMapHeld)
        {
            _mapShown = !_mapShown;
            if (_mapMode != null)
            {
                _mapMode.SwitchMode(_mapShown ? MMode.ShowMap : MMode.HideMap);
            }
            if (_view != null)
            {
                _view.SetPingContextActive(_mapShown);
            }
        }
        _showMapHeld = held;
    }
}
