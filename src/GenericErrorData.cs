/*
 * What an error or confirmation dialogue shows: a header, a body, the text of its OK button and,
 * for a two-button dialogue, the text of its cancel button, with the actions the two buttons run.
 */
using System;

public sealed class GenericErrorData
{
    public string header;

    public string body;

    public string okButtonText;

    public string cancelButtonText;

    public Action onOkClicked;

    public Action onCancelClicked;

    public GenericErrorData()
    {
    }

    public GenericErrorData(string header, string body, string okButtonText, Action onOkClicked)
    {
        this.header = header;
        this.body = body;
        this.okButtonText = okButtonText;
        this.onOkClicked = onOkClicked;
    }

    public GenericErrorData(string header, string body, string okButtonText, string cancelButtonText, Action onOkClicked, Action onCancelClicked)
        : this(header, body, okButtonText, onOkClicked)
    {
        this.cancelButtonText = cancelButtonText;
        this.onCancelClicked = onCancelClicked;
    }

    internal GenericErrorData(ServerOperationCode code, string okButtonText, Action onOkClicked)
        : this(LocalizedStringTable<LocalizationTable>.GetInstance().GetTitle(code), LocalizedStringTable<LocalizationTable>.GetInstance().GetBody(code), okButtonText, onOkClicked)
    {
    }
}
