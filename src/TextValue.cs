/// <summary>
/// Serializable component holding one text string and reporting its kind as Text.
/// </summary>
internal sealed class TextValue : SerializableBase
{
    private string _message;

    public string GetText()
    {
        return _message;
    }

    public void SetText(string value)
    {
        this._message = value;
    }

    public override ComponentKind GetKind()
    {
        return ComponentKind.Text;
    }
}
