/*
 * The input plugin of the build mode's editing actions: each frame it reads the action named after
 * each EditingInputAxis into one InputEditingData, an action's axis on the frame its key goes down
 * (so a held key turns or moves once), and hands that data to the registered editing handlers.
 */
using System;

internal sealed class EditingInputMapper : IInputPlugin
{
    static readonly EditingInputAxis[] Axes = (EditingInputAxis[])Enum.GetValues(typeof(EditingInputAxis));

    readonly InputEditingData editingData = new InputEditingData();

    Action<InputEditingData> onInputCompleted = delegate { };

    public void RegisterComponent(IInputComponent inputComponent)
    {
        if (inputComponent is IInputEditingHandler)
        {
            onInputCompleted += (inputComponent as IInputEditingHandler).HandleEditingInput;
        }
    }

    public void UnregisterComponent(IInputComponent inputComponent)
    {
        if (inputComponent is IInputEditingHandler)
        {
            onInputCompleted -= (inputComponent as IInputEditingHandler).HandleEditingInput;
        }
    }

    public void Execute()
    {
        editingData.Reset();
        foreach (EditingInputAxis axis in Axes)
        {
            string action = axis.ToString();
            if (InputService.GetInstance().GetButtonDown(action))
            {
                editingData.Set(axis, InputService.GetInstance().GetAxis(action));
            }
        }
        onInputCompleted(editingData);
    }
}
