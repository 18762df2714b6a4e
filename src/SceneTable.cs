/*
 * The scenes the engine plays, keyed by the names the code loads them by: each entry builds the
 * scene's root objects and just the components that the code looks up or is handed on them.
 * Starts maps the host's scene arguments to those names.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    public static readonly Dictionary<string, string> Starts = new Dictionary<string, string>();

    public static void Register()
    {
        RegisterLogin();
        RegisterMothership();
        RegisterBattles();
    }

    /* Each scene is written in a file of its own; one whose classes don't compile yet is left out
       of the build, and its registration with it. */
    static partial void RegisterLogin();

    static partial void RegisterMothership();

    static partial void RegisterBattles();

    /* The input manager of the scenes that read input, with the user data the game ships. */
    static void InputManager(GameObject root)
    {
        InputUserData.Load(Child(root, "Rewired Input Manager").AddComponent<Rewired.InputManager>().userData);
    }

    /* An Animation on the object with a blank clip under each of the names its script plays. */
    static void Clips(GameObject target, params string[] names)
    {
        Animation animation = target.AddComponent<Animation>();
        foreach (string name in names)
        {
            animation.AddClip(new AnimationClip(), name);
        }
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    static UIButton Button(GameObject parent, string name, EventDelegate.Callback onClick)
    {
        UIButton button = Child(parent, name).AddComponent<UIButton>();
        EventDelegate.Add(button.onClick, onClick);
        return button;
    }

    /* The error dialogue that the code builds by the given name (off until opened), with its
       header, body, OK and cancel buttons. */
    static GameObject ErrorDialogue(GameObject prefabs, string name)
    {
        GameObject errorDialog = Child(prefabs, name);
        GenericErrorDialogue errorDialogue = errorDialog.AddComponent<GenericErrorDialogue>();
        errorDialogue.headerLabel = Child(errorDialog, "Header").AddComponent<UILabel>();
        errorDialogue.bodyLabel = Child(errorDialog, "Body").AddComponent<UILabel>();
        errorDialogue.okButtonLabel = Child(Button(errorDialog, "OkButton", errorDialogue.OnOkClicked).gameObject, "Label").AddComponent<UILabel>();
        errorDialogue.cancelButton = Button(errorDialog, "CancelButton", errorDialogue.OnCancelClicked).gameObject;
        errorDialogue.cancelButtonLabel = Child(errorDialogue.cancelButton, "Label").AddComponent<UILabel>();
        errorDialog.SetActive(false);
        return errorDialog;
    }

    /* An input field of the given kind, with its label, that calls back on submit. */
    static T Field<T>(GameObject parent, string name, EventDelegate.Callback onSubmit) where T : UIInput
    {
        GameObject field = Child(parent, name);
        T input = field.AddComponent<T>();
        input.label = Child(field, "Label").AddComponent<UILabel>();
        EventDelegate.Add(input.onSubmit, onSubmit);
        return input;
    }
}
