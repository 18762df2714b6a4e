/*
 * Polls Unity's legacy Input on each Execute call and forwards mouse button states and wheel
 * movement to registered input components. RegisterComponent subscribes a component to each
 * private event whose handler interface it implements, IHandleMouse and/or IHandleMouseWheel, and
 * UnregisterComponent removes those subscriptions. A component that implements neither interface
 * is ignored.
 */
using Simulation;
using Svelto.ES.Legacy;
using UnityEngine;

sealed class MouseInputPlugin: IInputPlugin, IComponent
{
    public void RegisterComponent(IInputComponent component)
    {
        var handleMouse = component as IHandleMouse;

		if (handleMouse != null)
            OnMouseUpdate += handleMouse.OnMouseDetection;

        var handleMouseWheel = component as IHandleMouseWheel;

		if (handleMouseWheel != null)
            OnMouseWheelUpdate += handleMouseWheel.HandleWheel;
    }

    public void UnregisterComponent(IInputComponent component)
    {
        var handleMouse = component as IHandleMouse;

		if (handleMouse != null)
            OnMouseUpdate -= handleMouse.OnMouseDetection;

        var handleMouseWheel = component as IHandleMouseWheel;

		if (handleMouseWheel != null)
            OnMouseWheelUpdate -= handleMouseWheel.HandleWheel;
    }

    public void Execute()
    {
		// On the frame a button goes down, both CLICK and DOWN are sent, because GetMouseButton is
		// also true on that frame. DOWN then repeats on each call while the button is held.
		if (Input.GetMouseButtonDown(0))
            OnMouseUpdate(new InputMouseData(MouseButton.LEFT, MouseButtonState.CLICK, Input.mousePosition));
		if (Input.GetMouseButton(0))
            OnMouseUpdate(new InputMouseData(MouseButton.LEFT, MouseButtonState.DOWN, Input.mousePosition));
		if (Input.GetMouseButtonDown(1))
            OnMouseUpdate(new InputMouseData(MouseButton.RIGHT, MouseButtonState.CLICK, Input.mousePosition));
		if (Input.GetMouseButton(1))
            OnMouseUpdate(new InputMouseData(MouseButton.RIGHT, MouseButtonState.DOWN, Input.mousePosition));
		// Only the right button reports UP; releasing the left or middle button sends nothing.
		if (Input.GetMouseButtonUp(1))
            OnMouseUpdate(new InputMouseData(MouseButton.RIGHT, MouseButtonState.UP, Input.mousePosition));
		if (Input.GetMouseButtonDown(2))
            OnMouseUpdate(new InputMouseData(MouseButton.MIDDLE, MouseButtonState.CLICK, Input.mousePosition));
		if (Input.GetMouseButton(2))
            OnMouseUpdate(new InputMouseData(MouseButton.MIDDLE, MouseButtonState.DOWN, Input.mousePosition));
		// A wheel axis of zero means no scroll, so nothing is sent; otherwise the axis value is
		// passed on as it is.
		if (Input.GetAxis(InputButtons.MOUSE_WHEEL) != 0)
            OnMouseWheelUpdate(Input.GetAxis(InputButtons.MOUSE_WHEEL));
    }

    /// <summary>
    /// Both events start with empty delegates, so Execute can raise them when no component has
    /// subscribed.
    /// </summary>
    event System.Action<InputMouseData> OnMouseUpdate = delegate {};
    event System.Action<float> OnMouseWheelUpdate = delegate {};
}
