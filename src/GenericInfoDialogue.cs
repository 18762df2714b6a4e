/*
 * The info screen's dialogue: it hands itself to the InfoScreen once its dependencies are in and
 * starts hidden. Open shows the header, body and button texts of the data it is given; the OK and
 * cancel buttons (wired to OnOkClicked and OnCancelClicked) close the info screen and run that
 * data's action.
 */
using System;
using Svelto.IoC;
using UnityEngine;

internal sealed class GenericInfoDialogue : MonoBehaviour, ComponentBase2
{
    public UILabel headerLabel;
    public UILabel bodyLabel;
    public UILabel okButtonLabel;
    public UILabel cancelButtonLabel;
    public GameObject cancelButton;

    GenericErrorData _data;

    [Inject]
    internal InfoScreen Screen { private get; set; }

    [Inject]
    internal GuiScreenController ScreenController { private get; set; }

    public bool isOpen { get; private set; }

    public void OnDependenciesInjected()
    {
        Screen.SetDialogue(this);
        Close();
    }

    public void Open(GenericErrorData data)
    {
        _data = data;
        headerLabel.text = data.header;
        bodyLabel.text = data.body;
        okButtonLabel.text = data.okButtonText;
        cancelButtonLabel.text = data.cancelButtonText;
        cancelButton.SetActive(data.onCancelClicked != null);
        gameObject.SetActive(true);
        isOpen = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
        isOpen = false;
    }

    public void OnOkClicked()
    {
        Answer(_data.onOkClicked);
    }

    public void OnCancelClicked()
    {
        Answer(_data.onCancelClicked);
    }

    void Answer(Action action)
    {
        ScreenController.RequestGuiInputChange(GuiScreens.None, GuiInputType.Hide);
        if (action != null)
        {
            action();
        }
    }
}
