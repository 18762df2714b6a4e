/*
 * The error dialogue view: Open shows the dialogue with the header, body and button texts of the
 * data it is given, and the OK and cancel buttons (wired to OnOkClicked and OnCancelClicked) run
 * that data's actions. Close hides it again.
 */
using UnityEngine;

public sealed class GenericErrorDialogue : MonoBehaviour
{
    public UILabel headerLabel;

    public UILabel bodyLabel;

    public UILabel okButtonLabel;

    public UILabel cancelButtonLabel;

    public GameObject cancelButton;

    private GenericErrorData _data;

    public bool isOpen { get; private set; }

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
        if (_data.onOkClicked != null)
        {
            _data.onOkClicked();
        }
    }

    public void OnCancelClicked()
    {
        if (_data.onCancelClicked != null)
        {
            _data.onCancelClicked();
        }
    }
}
