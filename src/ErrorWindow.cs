/*
 * The error window of the scene up: each error opens the generic error dialogue (built from the
 * scene's prefab) with its texts; either button closes and destroys it and then runs the action
 * of the button. Errors come one at a time: one that may wait (queue) is shown when the one up is
 * answered, one that may not is dropped while another is up. Errors that come before the scene's
 * context hands the window its object factory (Init) wait for it. A standard error shows what a
 * failed service request says, with its retry (main) and alternative actions.
 */
using System;
using System.Collections.Generic;
using Svelto.Factories;
using Svelto.ServiceLayer;

internal static class ErrorWindow
{
    static IGameObjectFactory _factory;
    static GenericErrorDialogue _dialogue;
    static readonly Queue<GenericErrorData> _pending = new Queue<GenericErrorData>();

    public static void Init(IGameObjectFactory factory)
    {
        _factory = factory;
        _dialogue = null;
        ShowNext();
    }

    public static void ShowErrorWindow(GenericErrorData data, bool queue)
    {
        if (_dialogue != null && queue == false)
        {
            return;
        }

        _pending.Enqueue(data);
        ShowNext();
    }

    public static void ShowStandardErrorWindow(ServiceBehaviour behaviour)
    {
        string okText = behaviour.mainText;
        if (string.IsNullOrEmpty(okText))
        {
            okText = LocalizedStringTable<LocalizationTable>.GetInstance().Localize(StringResolver.ResolveString(85325092));
        }

        ShowErrorWindow(new GenericErrorData(behaviour.errorTitle, behaviour.errorBody, okText, behaviour.alternativeText, behaviour.MainBehaviour, behaviour.Alternative), true);
    }

    static void ShowNext()
    {
        if (_factory == null || _dialogue != null || _pending.Count == 0)
        {
            return;
        }

        GenericErrorData data = _pending.Dequeue();
        GenericErrorDialogue dialogue = _factory.Build(StringResolver.ResolveString(85312979)).GetComponent<GenericErrorDialogue>();
        _dialogue = dialogue;

        GenericErrorData shown = new GenericErrorData(data.header, data.body, data.okButtonText, data.cancelButtonText,
            () => Answer(dialogue, data.onOkClicked),
            data.onCancelClicked == null ? null : (Action)(() => Answer(dialogue, data.onCancelClicked)));
        dialogue.Open(shown);
    }

    static void Answer(GenericErrorDialogue dialogue, Action action)
    {
        dialogue.Close();
        UnityEngine.Object.Destroy(dialogue.gameObject);
        if (_dialogue == dialogue)
        {
            _dialogue = null;
        }

        if (action != null)
        {
            action();
        }

        ShowNext();
    }
}
